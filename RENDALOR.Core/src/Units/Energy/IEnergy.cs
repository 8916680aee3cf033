namespace RENDALOR.Units.Energy
{
    /// <summary>
    /// A unit of energy; the system unit is the joule.
    /// </summary>
    public interface IEnergy : IUnitizedValue
    {
    }
}
