/*
 * Goo wrapper holding ElectricResistivity values, with ohm_m as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricResistivityWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricResistivity, RENDALOR.Units.Electrical.ohm_m>
    { }
}
