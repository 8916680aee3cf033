namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    /// <summary>
    /// Binds Density to kg_m3 through MeasurementWrapper, with no members of its own.
    /// </summary>
    public class DensityWrapper : MeasurementWrapper<RENDALOR.Units.Density.Density, RENDALOR.Units.Density.kg_m3>
    { }
}
