/*
 * Wraps Time measurements in s; it adds nothing to MeasurementWrapper.
 */
using RENDALOR.Units.Time;
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class TimeWrapper : MeasurementWrapper<Time, s>
    { }
}
