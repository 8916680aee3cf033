/*
 * Goo wrapper holding Density values, with KilogramPerCubicMetre as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class DensityWrapper : MeasurementWrapper<global::Measurement.Units.Density2.Density, global::Measurement.Units.Density2.KilogramPerCubicMetre>
    { }
}
