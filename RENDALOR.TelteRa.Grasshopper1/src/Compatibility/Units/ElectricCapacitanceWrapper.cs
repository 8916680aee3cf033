/*
 * Goo wrapper holding ElectricCapacitance values, with F as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricCapacitanceWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricCapacitance, RENDALOR.Units.Electrical.F>
    { }
}
