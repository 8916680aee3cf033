using RENDALOR.Units;

namespace Measurement.Units.Density2
{
    /// <summary>
    /// A unit of density; the system unit is kg/m³.
    /// </summary>
    public interface IDensity : IUnitizedValue
    {
    }
}
