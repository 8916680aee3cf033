namespace RENDALOR.Units.Force
{
    /// <summary>
    /// A unit of force; the system unit is the newton.
    /// </summary>
    public interface IForce : IUnitizedValue
    {
    }
}
