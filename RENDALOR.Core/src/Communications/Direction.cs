using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Communications
{
    /// <summary>
    /// WHAT: Defines the accepted traffic direction for a socket.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// WHAT: The socket accepts inbound communications only.
        /// </summary>
        [EnumDescription("in")]
        In,
        /// <summary>
        /// WHAT: The socket accepts outbound communications only.
        /// </summary>
        [EnumDescription("out")]
        Out,
        /// <summary>
        /// WHAT: The socket accepts both inbound and outbound communications.
        /// </summary>
        [EnumDescription("duplex")]
        Duplex
    }
}
