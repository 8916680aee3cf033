/*
 * Goo wrapper holding ElectricField values, with V_m as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricFieldWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricField, RENDALOR.Units.Electrical.V_m>
    { }
}
