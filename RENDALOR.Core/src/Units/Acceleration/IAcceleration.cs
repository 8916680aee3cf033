namespace RENDALOR.Units.Acceleration
{
    /// <summary>
    /// A unit of linear acceleration; the system unit is m/s².
    /// </summary>
    public interface ILinearAcceleration : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of angular acceleration; the system unit is rad/s².
    /// </summary>
    public interface IAngularAcceleration : IUnitizedValue
    {
    }
}
