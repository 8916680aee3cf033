/*
 * Wraps Volume measurements in CubicMeter; it adds nothing to MeasurementWrapper.
 */
using RENDALOR.Units.Volume;
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class VolumeWrapper : MeasurementWrapper<Volume, CubicMeter>
    { }
}
