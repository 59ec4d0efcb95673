namespace DalviVia.RegulaModule
{
    /// <summary>
    /// Character classes the result parser tells apart.
    /// </summary>
    internal static class Chars
    {
        /// <summary>
        /// True for a plain Latin letter (A to Z, a to z); false for digits, signs and letters of
        /// other scripts or with diacritics (e.g. 'Ж', 'É').
        /// </summary>
        public static bool IsBasicLetter(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }
    }
}
