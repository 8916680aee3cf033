/*
 * Goo wrapper holding Absolute values, with abs as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AbsoluteWrapper : MeasurementWrapper<RENDALOR.Units.Absolute.Absolute, RENDALOR.Units.Absolute.abs>
    { }
}
