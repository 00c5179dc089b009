/*
 * Parses a date string against four exact patterns under the invariant culture, so the result does
 * not depend on the machine locale.
 */
using System;
using System.Globalization;

namespace IS.DaldeNia.Platform.Common
{
    public static class StringExtension
    {
        /// <summary>
        /// Hours use the 24-hour clock; other separators, missing seconds or extra text fail the
        /// match.
        /// </summary>
        private static readonly string[] DateFormats = { "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" };

        /// <summary>
        /// Разбор даты в формате dd.MM.yyyy или ISO (yyyy-MM-dd)
        /// </summary>
        public static bool TryParseToDateTime(this string value, out DateTime result)
        {
            // A null or empty value returns false and leaves result at default.
            return DateTime.TryParseExact(value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }
    }
}
