namespace RENDALOR.Units.Volume
{
    /// <summary>
    /// A unit of volume; the system unit is the cubic metre.
    /// </summary>
    public interface IVolume : IUnitizedValue
    {
    }
}
