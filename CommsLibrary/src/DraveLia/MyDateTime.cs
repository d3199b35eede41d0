using System;

namespace DraveLia
{
    public class MyDateTime
    {
        public static bool TryParse(string text, out DateTime result)
        {
            // Uses the current culture. On failure, result is DateTime.MinValue.
            return DateTime.TryParse(text, out result);
        }

        /// <summary>
        /// Reads ISO 8601 text such as "2024-03-05T14:30:00", "2024-03-05 14:30:00" or
        /// "2024-03-05T14:30:00Z" in the invariant culture. Text without a zone is taken to be in
        /// kind; text with one is converted to kind (Unspecified keeps the text's own time).
        /// </summary>
        public static bool TryParseISO(string text, DateTimeKind kind, out DateTime result)
        {
            System.Globalization.DateTimeStyles styles = System.Globalization.DateTimeStyles.None;
            if (kind == DateTimeKind.Local)
                styles = System.Globalization.DateTimeStyles.AssumeLocal;
            else if (kind == DateTimeKind.Utc)
                styles = System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal;
            return DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, styles, out result);
        }
    }
}
