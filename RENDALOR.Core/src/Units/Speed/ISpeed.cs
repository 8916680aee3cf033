namespace RENDALOR.Units.Speed
{
    /// <summary>
    /// A unit of linear speed; the system unit is m/s.
    /// </summary>
    public interface ILinearSpeed : IUnitizedValue
    {
    }

    /// <summary>
    /// A unit of angular speed; the system unit is rad/s.
    /// </summary>
    public interface IAngularSpeed : IUnitizedValue
    {
    }
}
