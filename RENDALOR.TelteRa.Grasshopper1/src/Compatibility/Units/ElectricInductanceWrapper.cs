/*
 * Goo wrapper holding ElectricInductance values, with H as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricInductanceWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricInductance, RENDALOR.Units.Electrical.H>
    { }
}
