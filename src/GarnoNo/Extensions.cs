using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GarnoNo
{
    public static class Extensions
    {
        public static Color ChangeAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        // A random element (UnityEngine.Random); default for an empty or missing list.
        public static T GetRandom<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0)
                return default(T);
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        private static readonly string[] NumberSuffixes = { "", "K", "M", "B", "T" };

        // Short form of a number: 950 -> "950", 1500 -> "1.5K", 2000000 -> "2M", 1250000000 ->
        // "1.2B". One decimal at most, cut off rather than rounded, so 999999 is "999.9K", never
        // "1000K".
        public static string AbbrivateNum(this double number)
        {
            double value = Math.Abs(number);
            int suffix = 0;
            while (value >= 1000 && suffix < NumberSuffixes.Length - 1)
            {
                value /= 1000;
                suffix++;
            }

            // The small margin keeps 2300 / 1000 = 2.2999... at 2.3.
            value = Math.Floor(value * 10 + 1e-6) / 10;
            string sign = number < 0 ? "-" : "";
            return sign + value.ToString("0.#", CultureInfo.InvariantCulture) + NumberSuffixes[suffix];
        }
    }
}
