/*
 * Goo wrapper holding ElectricCurrent values, with A as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricCurrentWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricCurrent, RENDALOR.Units.Electrical.A>
    { }
}
