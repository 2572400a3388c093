/*
 * Shuffles a list in place using a Fisher–Yates pass, which walks from the end and swaps each slot
 * with a random slot at or before it.
 */
using System;
using System.Collections.Generic;
using Random = System.Random;

public static class ListExtentions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1) {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    private static Random rng = new Random();
}
