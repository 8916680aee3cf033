namespace RENDALOR.Units.Length
{
    /// <summary>
    /// A unit of length; the system unit is the metre.
    /// </summary>
    public interface ILength : IUnitizedValue
    {
    }
}
