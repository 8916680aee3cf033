/*
 * Goo wrapper holding Mass values, with kg as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class MassWrapper : MeasurementWrapper<RENDALOR.Units.Mass.Mass, RENDALOR.Units.Mass.kg>
    { }
}
