/*
 * Constant view names, so every use shares one spelling instead of repeated string literals.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF
{
    public static class View
    {
        #region Names
        public const string ComponentBrowser = "ComponentBrowser";
        public const string MigrationAssistant = "MigrationAssistant";
        public const string DebuggingGHFrontend = "DebuggingGHFrontend";
        public const string ClusterProcedureBuilder = "ClusterProcedureBuilder";
        #endregion
    }
}
