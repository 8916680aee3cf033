namespace RENDALOR.Resources
{
    /// <summary>
    /// Texts shown in messages and in the string form of objects.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Starts the message of a feature that is not available yet.
        /// </summary>
        public static string ComingSoon => "Coming soon.";

        /// <summary>
        /// Separates the name and the description in the string form of an action.
        /// </summary>
        public static string ActionStringSeparator => ": ";
    }
}
