namespace RENDALOR.Units.Time
{
    /// <summary>
    /// A unit of time; the system unit is the second.
    /// </summary>
    public interface ITime : IUnitizedValue
    {
    }
}
