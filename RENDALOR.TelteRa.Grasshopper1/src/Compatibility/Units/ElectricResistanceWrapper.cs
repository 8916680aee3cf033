/*
 * Goo wrapper holding ElectricResistance values, with ohm as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricResistanceWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricResistance, RENDALOR.Units.Electrical.ohm>
    { }
}
