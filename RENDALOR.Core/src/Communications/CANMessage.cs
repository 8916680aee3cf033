namespace RENDALOR.Communications
{
    /// <summary>
    /// A message carried over a CAN bus, addressed to a board through its header.
    /// </summary>
    public class CANMessage
    {
        public IMessageHeader<Identifier> Header { get; set; }
    }
}
