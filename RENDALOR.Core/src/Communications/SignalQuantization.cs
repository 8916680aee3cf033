using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Communications
{
    /// <summary>
    /// Defines whether a signal carries a continuous range of levels or only two binary levels.
    /// </summary>
    public enum SignalQuantization
    {
        /// <summary>
        /// The signal can have multiple levls between the ranges defined by the boards.
        /// </summary>
        [EnumDescription("analog")]
        Analog,
        /// <summary>
        /// The signal is of binary nature.
        /// </summary>
        [EnumDescription("digital")]
        Digital
    }
}
