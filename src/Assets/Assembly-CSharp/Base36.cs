/*
 * Converts between signed 64-bit integers and upper-case base-36 text (digits 0–9 then A–Z,
 * leading minus for negatives). Both directions swallow exceptions: Decode returns 0 and Encode
 * returns an empty string.
 */
using System;
using UnityEngine;

public static class Base36 {
    private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public static long Decode(string value) {
        try {
            if (string.IsNullOrEmpty(value)) {
                return 0L;
            }
            value = value.ToUpper();
            bool isNegative = false;
            if (value[0] == '-') {
                isNegative = true;
                value = value.Substring(1, value.Length - 1);
            }
            long result = 0L;
            for (int i = 0; i < value.Length; i++) {
                // Each digit is weighted by 36 raised to its distance from the right end, e.g.
                // "1Z" gives 1×36 + 35 = 71.
                result += Digits.IndexOf(value[i]) * (long)Math.Pow(Digits.Length, value.Length - i - 1);
            }
            return isNegative ? (result * -1) : result;
        } catch (Exception) {
            return 0L;
        }
    }

    public static string Encode(long value) {
        try {
            // Math.Abs overflows on long.MinValue, so that value returns a fixed literal instead.
            if (value == long.MinValue) {
                return "-1Y2P0IJ32E8E8";
            }
            bool isNegative = value < 0L;
            value = Math.Abs(value);
            string text = string.Empty;
            long quotient;
            // The do-while always emits at least one digit, so 0 encodes as "0".
            do {
                text = Digits[(int)(value % 36L)] + text;
                quotient = value / 36;
                value = quotient;
            } while (quotient != 0L);
            return isNegative ? ("-" + text) : text;
        } catch (Exception) {
            return string.Empty;
        }
    }
}
