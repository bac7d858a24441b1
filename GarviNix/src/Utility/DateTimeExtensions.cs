/*
 * Formats a DateTime as text, by default with a year-first 24-hour pattern and invariant culture,
 * and can append the local time zone's name.
 */
using System;
using System.Globalization;

namespace GarviNix.Utility
{
    public static class DateTimeExtensions
    {
        private static readonly string DefaultDateFormat = "yyyy-MM-dd HH:mm:ss";

        public static string ToFormattedString(this DateTime dateTime, string format = null, CultureInfo culture = null, bool includeTimeZone = false)
        {
            format = format ?? DefaultDateFormat;
            culture = culture ?? CultureInfo.InvariantCulture;

            var formatted = dateTime.ToString(format, culture);

            if (includeTimeZone)
            {
                // The zone named here is always the machine's local one, whatever the value's
                // Kind.
                formatted += " (" + TimeZoneInfo.Local.DisplayName + ")";
            }

            return formatted;
        }
    }
}
