namespace RENDALOR.Units.Temperature
{
    /// <summary>
    /// A unit of temperature; the system unit is the kelvin.
    /// </summary>
    public interface ITemperature : IUnitizedValue
    {
    }
}
