/*
 * Goo wrapper holding Force values, with N as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ForceWrapper : MeasurementWrapper<RENDALOR.Units.Force.Force, RENDALOR.Units.Force.N>
    { }
}
