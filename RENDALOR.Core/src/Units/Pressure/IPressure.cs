namespace RENDALOR.Units.Pressure
{
    /// <summary>
    /// A unit of pressure; the system unit is the pascal.
    /// </summary>
    public interface IPressure : IUnitizedValue
    {
    }
}
