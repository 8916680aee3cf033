namespace RENDALOR.Units.Absolute
{
    /// <summary>
    /// A unit of a dimensionless (absolute) quantity.
    /// </summary>
    public interface IAbsolute : IUnitizedValue
    {
    }
}
