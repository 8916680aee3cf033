/*
 * Goo wrapper holding Angle values, with rad as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AngleWrapper : MeasurementWrapper<RENDALOR.Units.Angle.Angle, RENDALOR.Units.Angle.rad>
    { }
}
