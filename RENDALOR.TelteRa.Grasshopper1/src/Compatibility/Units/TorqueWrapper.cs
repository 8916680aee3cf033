/*
 * Wraps Torque measurements in NewtonMeter; it adds nothing to MeasurementWrapper.
 */
using RENDALOR.Units.Torque;
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class TorqueWrapper : MeasurementWrapper<Torque, NewtonMeter>
    { }
}
