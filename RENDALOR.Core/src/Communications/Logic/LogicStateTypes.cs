using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Communications.Logic
{
    /// <summary>
    /// Binary state of a logic node; Low is the default value of the enum.
    /// </summary>
    public enum LogicStateTypes
    {
        /// <summary>
        /// The node is in a low state.
        /// </summary>
        [EnumDescription("low")]
        Low,

        /// <summary>
        /// The node is in a high state.
        /// </summary>
        [EnumDescription("high")]
        High
    }
}
