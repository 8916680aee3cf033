namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// Fixed names of the extension installer.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The end of the name of the assembly in an extension package that holds its
        /// installation modifiers.
        /// </summary>
        internal const string InstallationModifierFileNamePart = "InstallationModifier.dll";
    }
}
