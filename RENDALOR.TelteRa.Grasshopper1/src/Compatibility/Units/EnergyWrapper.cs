/*
 * Goo wrapper holding Energy values, with J as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class EnergyWrapper : MeasurementWrapper<RENDALOR.Units.Energy.Energy, RENDALOR.Units.Energy.J>
    { }
}
