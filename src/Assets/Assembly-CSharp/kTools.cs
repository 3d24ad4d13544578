/*
 * Random returns an integer with both bounds inclusive, seeding Unity's generator from the clock
 * on first use unless RandomSeed ran. RGBA builds a Color from 0–255 channels.
 */
using UnityEngine;

public static class kTools {
    private static bool randomSeedSet;

    public static int Random(int minInclusive, int maxInclusive) {
        if (!randomSeedSet) {
            RandomSeed((int)System.DateTime.Now.Ticks);
        }
        // Unity's int Range excludes its maximum, hence the +1: Random(1, 6) calls Range(1, 7).
        return UnityEngine.Random.Range(minInclusive, maxInclusive + 1);
    }

    public static void RandomSeed(int seed) {
        UnityEngine.Random.InitState(seed);
        randomSeedSet = true;
    }

    public static Color RGBA(float r, float g, float b, float a = 255f) {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
