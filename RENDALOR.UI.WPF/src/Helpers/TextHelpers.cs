namespace RENDALOR.UI.WPF
{
    internal static class TextHelpers
    {
        /// <summary>
        /// The text with its first character in lower case, e.g. "Connection lost" gives "connection lost".
        /// </summary>
        public static string FirstCharToLower(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToLowerInvariant(text[0]) + text.Substring(1);
        }
    }
}
