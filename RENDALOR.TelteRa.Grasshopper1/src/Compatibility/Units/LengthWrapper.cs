namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    /// <summary>
    /// Binds Length to m through MeasurementWrapper, with no members of its own.
    /// </summary>
    public class LengthWrapper : MeasurementWrapper<RENDALOR.Units.Length.Length, RENDALOR.Units.Length.m>
    { }
}
