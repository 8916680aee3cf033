/*
 * Goo wrapper holding AngularSpeed values, with rad_s as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AngularSpeedWrapper : MeasurementWrapper<RENDALOR.Units.Speed.AngularSpeed, RENDALOR.Units.Speed.rad_s>
    { }
}
