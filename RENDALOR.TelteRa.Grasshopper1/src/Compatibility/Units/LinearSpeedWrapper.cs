namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    /// <summary>
    /// Goo wrapper holding LinearSpeed values, with m_s as the unit type.
    /// </summary>
    public class LinearSpeedWrapper : MeasurementWrapper<RENDALOR.Units.Speed.LinearSpeed, RENDALOR.Units.Speed.m_s>
    { }
}
