namespace RENDALOR.Communication
{
    /// <summary>
    /// A reader whose every ReadAsync returns one whole message (a datagram, a request body, a
    /// web socket message), so it needs no framing strategy.
    /// </summary>
    public interface IFrameReader : IReader
    {
    }
}
