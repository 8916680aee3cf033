/*
 * Holds only constant version strings for Fody and the PropertyChanged, FilterDocumentation and
 * AutoProperties add-ins.
 */
namespace RENDALOR.UniversalRobots_Fody
{
#pragma warning disable 1591


    internal class ProcessedByFody
    {
        internal const string FodyVersion = "6.1.0.0";
        internal const string PropertyChanged = "3.2.6.0";
        internal const string FilterDocumentation = "3.1.1.0";
        internal const string AutoProperties = "1.23.0.0";
    }
}
