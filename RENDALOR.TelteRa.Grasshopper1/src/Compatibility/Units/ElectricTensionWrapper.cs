/*
 * Goo wrapper holding ElectricTension values, with Voltage as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricTensionWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricTension, RENDALOR.Units.Electrical.Voltage>
    { }
}
