/*
 * Stores a duration as one serialized float of seconds, made from seconds or hours or parsed from
 * text, and read back as seconds or a System.TimeSpan. TryParse walks the text part by part with
 * an anchored pattern, adding each number times its unit's seconds to a running total.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// A span of time that Unity can serialize, kept in seconds. Text form: a number with an
    /// optional unit, "s", "m", "h", "d" or "w" (seconds when none), and parts may follow each other
    /// ("1d12h").
    /// </summary>
    [Serializable]
    public struct UnityTimeSpan
    {
        [SerializeField] private float seconds;

        /// <summary>
        /// \G pins each match to the index given to Match, so parts may be separated only by
        /// whitespace; any other character makes the match fail.
        /// </summary>
        private static readonly Regex PartPattern = new Regex(@"\G\s*(\d+(?:\.\d+)?)\s*([smhdw]?)\s*");

        public static readonly UnityTimeSpan Zero = new UnityTimeSpan();

        public float Value => seconds;

        public static UnityTimeSpan CreateFromTotalSeconds(float totalSeconds)
        {
            return new UnityTimeSpan { seconds = totalSeconds };
        }

        public static UnityTimeSpan CreateFromTotalHours(float totalHours)
        {
            return CreateFromTotalSeconds(totalHours * 3600f);
        }

        public static bool TryParse(string text, out UnityTimeSpan span)
        {
            // Every false return leaves span as Zero.
            span = Zero;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            float total = 0f;
            int index = 0;
            // Lowercasing lets "2H" parse as hours.
            text = text.Trim().ToLowerInvariant();
            while (index < text.Length)
            {
                var match = PartPattern.Match(text, index);
                // An unparsable leftover such as "5x" ends the parse here and discards the parts
                // already summed.
                if (!match.Success || match.Length == 0)
                {
                    return false;
                }
                // The invariant culture keeps "." as the decimal point in any locale. "1d12h"
                // gives 86400 + 12 × 3600 = 129600 seconds, and "1.5m" gives 90.
                total += float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * UnitSeconds(match.Groups[2].Value);
                index += match.Length;
            }
            span = CreateFromTotalSeconds(total);
            return true;
        }

        private static float UnitSeconds(string unit)
        {
            switch (unit)
            {
                case "m": return 60f;
                case "h": return 3600f;
                case "d": return 86400f;
                case "w": return 604800f;
                // An empty unit and "s" both land here, so they count as seconds.
                default: return 1f;
            }
        }

        public float ToTotalSeconds()
        {
            return seconds;
        }

        public TimeSpan ToTimeSpan()
        {
            return TimeSpan.FromSeconds(seconds);
        }

        public override string ToString()
        {
            // TimeSpan's own format, so 129600 seconds prints as "1.12:00:00".
            return ToTimeSpan().ToString();
        }
    }
}
