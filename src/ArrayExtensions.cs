/*
 * Extension helpers: a copy-and-swap array shuffle driven by Unity's random generator, and a
 * linear remap of a float between ranges.
 */
using UnityEngine;

public static class ArrayExtensions
{
    public static T[] FisherYatesShuffle<T>(this T[] array, int iterations)
    {
        T[] newArray = array.Clone() as T[];

        for (int i = 0; i < iterations; i++)
        {

            int a = Random.Range(0, array.Length);
            int b = Random.Range(0, array.Length);
            T temp = newArray[a];
            newArray[a] = newArray[b];
            newArray[b] = temp;
        }

        return newArray;
    }

   public static float Map(this float x, float x1, float x2, float y1, float y2)
    {
        // The line through (x1,y1) and (x2,y2) is not clamped; for example, Map(20, 0, 40, 0, 6)
        // gives m = 0.15, c = 0, result 3.
        float m = (y2 - y1) / (x2 - x1);
        float c = y1 - m * x1;
        return (m * x) + c;
    }
}
