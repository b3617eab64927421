/*
 * Turns a DateTime into a DateTimeOffset that carries the device's local UTC offset. UtcToLocal
 * and UtcAsOffset read the input as UTC and shift it forward by that offset, while LocalAsOffset
 * keeps its wall-clock fields.
 */
using System;

namespace BrireZo.Mobile.Domain
{
    public static class DateTimeExtensions
    {
        public static DateTimeOffset UtcToLocal(this DateTime dateTime)
        {
            var utcDateTime = new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
            // With an offset of +02:00, 10:00 becomes 12:00+02:00.
            var newDateTime = utcDateTime.Add(TimeZoneInfo.Local.GetUtcOffset(dateTime));
            return new DateTimeOffset(newDateTime, TimeZoneInfo.Local.GetUtcOffset(dateTime));
        }

        public static DateTimeOffset LocalAsOffset(this DateTime dt)
        {
            // Rebuilding from the fields drops milliseconds, and the Unspecified kind lets the
            // DateTimeOffset constructor accept any offset.
            DateTime dateTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, DateTimeKind.Unspecified);

            System.TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
            return new DateTimeOffset(dateTime, offset);
        }

        public static DateTimeOffset UtcAsOffset(this DateTime dt)
        {
            DateTime dateTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, DateTimeKind.Unspecified);

            System.TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
            return new DateTimeOffset(dateTime.Add(offset), offset);
        }
    }
}
