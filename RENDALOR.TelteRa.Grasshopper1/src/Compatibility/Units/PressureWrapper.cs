/*
 * Wraps Pressure measurements in Pascal; it adds nothing to MeasurementWrapper.
 */
using RENDALOR.Units.Pressure;
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class PressureWrapper : MeasurementWrapper<Pressure, Pascal>
    { }
}
