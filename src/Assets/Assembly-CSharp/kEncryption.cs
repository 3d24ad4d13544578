/*
 * Reversibly scrambles text. Encrypt adds the key to every character code, encodes the result as
 * UTF-8 and then Base64, and Decrypt undoes these steps in reverse with the same key. Example: "A"
 * with key 1 becomes "B", whose Base64 is "Qg==".
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class kEncryption {
    public static string Encrypt(string value, char key) {
        try {
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                chars[i] += key;
            }
            value = new string(chars);
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            value = Convert.ToBase64String(bytes);
            return value;
        } catch (Exception ex) {
            throw ex;
        }
    }

    public static string Decrypt(string value, char key) {
        try {
            byte[] bytes = Convert.FromBase64String(value);
            string decoded = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            char[] chars = decoded.ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                chars[i] -= key;
            }
            return new string(chars);
        } catch (Exception ex) {
            throw ex;
        }
    }
}
