/*
 * Goo wrapper holding Frequency values, with Hz as the unit type.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class FrequencyWrapper : MeasurementWrapper<RENDALOR.Units.Frequency.Frequency, RENDALOR.Units.Frequency.Hz>
    { }
}
