/*
 * Builds the date and count text for history tree nodes from localized templates, choosing day,
 * month or year precision from which parts are non-zero.
 */
using System;
using System.Globalization;

namespace AIChatViewer
{
    /// <summary>Date/count labels for History tree nodes.</summary>
    internal static class TreeLabelFormatter
    {
        public static string FormatDateLabel(int year, int month, int day)
        {
            // Day wins over month: 0 for day gives a month label, and 0 for both gives a year
            // label.
            if (day > 0)
                return FormatDay(year, month, day);
            if (month > 0)
                return FormatMonth(year, month);
            return Localizer.Format("tree.date.year", year);
        }

        public static string FormatNodeLabel(int year, int month, int day, int count)
        {
            return Localizer.Format("tree.node.items", FormatDateLabel(year, month, day), count);
        }

        /// <summary>Gemini search patterns per day (slash, ISO, current-locale label and compact form).</summary>
        public static string[] GetGeminiTreeDateSearchPatterns(DateTime date)
        {
            // Only the third pattern depends on the active locale; the other three use invariant
            // culture, giving slash, dash and compact forms of the same day.
            return new[]
            {
                date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
                date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                FormatDateLabel(date.Year, date.Month, date.Day),
                date.ToString("yyyyMMdd", CultureInfo.InvariantCulture)
            };
        }

        private static string FormatMonth(int year, int month)
        {
            if (IsJapaneseLocale())
                return Localizer.Format("tree.date.month", year, month);
            // Outside Japanese, month and day are passed as two-digit strings, so month 3 fills
            // the template with 03, while Japanese gets the plain number 3.
            return Localizer.Format("tree.date.month", year, month.ToString("D2"));
        }

        private static string FormatDay(int year, int month, int day)
        {
            if (IsJapaneseLocale())
                return Localizer.Format("tree.date.day", year, month, day);
            return Localizer.Format("tree.date.day", year, month.ToString("D2"), day.ToString("D2"));
        }

        private static bool IsJapaneseLocale() =>
            string.Equals(Localizer.CurrentLocale, "ja", StringComparison.OrdinalIgnoreCase);
    }
}
