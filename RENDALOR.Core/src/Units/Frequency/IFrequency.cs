namespace RENDALOR.Units.Frequency
{
    /// <summary>
    /// A unit of frequency; the system unit is the hertz.
    /// </summary>
    public interface IFrequency : IUnitizedValue
    {
    }
}
