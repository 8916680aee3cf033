namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    /// <summary>
    /// Binds LinearAcceleration to m_s2 through MeasurementWrapper, with no members of its own.
    /// </summary>
    public class LinearAccelerationWrapper : MeasurementWrapper<RENDALOR.Units.Acceleration.LinearAcceleration, RENDALOR.Units.Acceleration.m_s2>
    { }
}
