/*
 * Wraps Temperature measurements in Kelvin; it adds nothing to MeasurementWrapper.
 */
using RENDALOR.Units.Temperature;
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class TemperatureWrapper : MeasurementWrapper<Temperature, Kelvin>
    { }
}
