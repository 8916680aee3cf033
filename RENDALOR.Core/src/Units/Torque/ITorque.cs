namespace RENDALOR.Units.Torque
{
    /// <summary>
    /// A unit of torque; the system unit is the newton metre.
    /// </summary>
    public interface ITorque : IUnitizedValue
    {
    }
}
