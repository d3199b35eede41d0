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
    }
}
