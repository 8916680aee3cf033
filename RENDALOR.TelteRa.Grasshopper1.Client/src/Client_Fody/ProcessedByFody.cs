namespace RENDALOR.TelteRa.Grasshopper1.Client_Fody
{
    /// <summary>
    /// This class is for informational purposes only.
    /// 
    /// It contains the version information for
    /// each of the Fody add-ins that processed this assembly.
    /// 
    /// For more information about Fody, see http://github.com/Fody/Fody
    /// </summary>
    class ProcessedByFody
    {
        /// <summary>
        /// These literals only record which weaver versions processed the assembly. Editing them
        /// does not change the build.
        /// </summary>
        internal const string FodyVersion = "6.1.0.0";
        internal const string PropertyChanged = "3.2.6.0";
        internal const string FilterDocumentation = "3.1.1.0";
        internal const string AutoProperties = "1.23.0.0";
    }
}
