// Stand-in for the maker's CommonLang.CUtils and its array helper: clock, time formatting, chance rolls.
using System;
using System.Text;

namespace CommonLang
{
    public static class CUtils
    {
        /// <summary>Wall-clock time in milliseconds.</summary>
        public static long CurrentTimeMS { get { return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond; } }

        /// <summary>Formats by tokens YYYY, YY, MM (month), DD, hh (0-23), mm (minute), ss; other characters stay.
        /// "YYMMDD_hhmmss" gives e.g. 261214_193005.</summary>
        public static string FormatTime(DateTime t, string format)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < format.Length;)
            {
                string rest = format.Substring(i);
                if (rest.StartsWith("YYYY")) { sb.Append(t.Year.ToString("D4")); i += 4; continue; }
                string tok = rest.Length >= 2 ? rest.Substring(0, 2) : "";
                int v = tok == "YY" ? t.Year % 100 : tok == "MM" ? t.Month : tok == "DD" ? t.Day
                      : tok == "hh" ? t.Hour : tok == "mm" ? t.Minute : tok == "ss" ? t.Second : -1;
                if (v >= 0) { sb.Append(v.ToString("D2")); i += 2; }
                else sb.Append(format[i++]);
            }
            return sb.ToString();
        }

        /// <summary>True with the given chance in percent (0..100).</summary>
        public static bool RandomPercent(Random random, float percent) { return random.Next(100) < percent; }

        /// <summary>The element at index, the index clamped into the array.</summary>
        public static T GetMinOrMax<T>(this T[] array, int index)
        {
            return array[Math.Max(0, Math.Min(index, array.Length - 1))];
        }
    }
}
