namespace RENDALOR.Units.Mass
{
    /// <summary>
    /// A unit of mass; the system unit is the kilogram.
    /// </summary>
    public interface IMass : IUnitizedValue
    {
    }
}
