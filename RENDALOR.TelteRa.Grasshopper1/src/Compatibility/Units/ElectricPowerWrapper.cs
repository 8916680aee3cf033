/*
 * Goo wrapper holding ElectricPower values, with W as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricPowerWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricPower, RENDALOR.Units.Electrical.W>
    { }
}
