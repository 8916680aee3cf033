namespace RENDALOR.Units.Angle
{
    /// <summary>
    /// A unit of angle; the system unit is the radian.
    /// </summary>
    public interface IAngle : IUnitizedValue
    {
    }
}
