/*
 * Goo wrapper holding ElectricCharge values, with C as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricChargeWrapper : MeasurementWrapper<RENDALOR.Units.Electrical.ElectricCharge, RENDALOR.Units.Electrical.C>
    { }
}
