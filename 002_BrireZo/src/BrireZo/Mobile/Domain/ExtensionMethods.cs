/*
 * Lenient string-to-number parsing, a readable byte-size label, and calendar-day checks of
 * DateTimeOffset values against the current local time.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public static class ExtensionMethods
    {
        public static long ToLong(this String data)
        {
            long value = 0;
            // On null, empty or non-numeric input TryParse leaves value at 0, so 0 is returned and
            // no error is raised.
            Int64.TryParse(data, out value);
            return value;
        }

        public static int ToInt(this String data)
        {
            int value = 0;
            Int32.TryParse(data, out value);
            return value;
        }

        /// <summary>
        /// The readable size label of a byte count, e.g. 1536 gives "1.5 KB".
        /// </summary>
        public static string ByteCountToStringFormat(this long byteCount)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = byteCount;
            int unit = 0;
            // The loop stops at TB, so larger sizes stay in TB; negative counts never enter the
            // loop and keep B.
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return size.ToString("0.#") + " " + units[unit];
        }

        public static bool IsTodayOrTomorrow(this DateTimeOffset date)
        {
            DateTimeOffset now = DateTimeOffset.Now;
            if (date.IsOnSameDay(now)) return true;
            DateTimeOffset tomorrow = now.AddDays(1);
            return date.IsOnSameDay(tomorrow);
        }

        public static bool IsToday(this DateTimeOffset date)
        {
            DateTimeOffset now = DateTimeOffset.Now;
            return date.IsOnSameDay(now);
        }

        public static bool IsOnSameDay(this DateTimeOffset date1, DateTimeOffset date2)
        {
            // Only Year, Month and Day are compared, each in its own offset, so one instant seen
            // in two offsets can fall on different days.
            return date1.Year == date2.Year &&
                date1.Month == date2.Month &&
                date1.Day == date2.Day;
        }
    }
}
