/*
 * Holds as string constants the version numbers of Fody and three add-ins.
 */
namespace RENDALOR.LANDALIA.WPF_Fody
{
    internal class ProcessedByFody
    {
        internal const string FodyVersion        = "6.1.0.0";
        internal const string PropertyChanged    = "3.2.6.0";
        internal const string FilterDocumentation= "3.1.1.0";
        internal const string AutoProperties     = "1.23.0.0";
    }
}
