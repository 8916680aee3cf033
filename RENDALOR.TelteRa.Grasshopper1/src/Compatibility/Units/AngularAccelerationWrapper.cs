/*
 * Goo wrapper holding AngularAcceleration values, with rad_s2 as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AngularAccelerationWrapper : MeasurementWrapper<RENDALOR.Units.Acceleration.AngularAcceleration, RENDALOR.Units.Acceleration.rad_s2>
    { }
}
