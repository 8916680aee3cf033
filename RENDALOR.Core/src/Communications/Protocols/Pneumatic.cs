/*
 * Pneumatic protocol marker deriving directly from Protocol, used through its shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class Pneumatic : Protocol
    {
        protected Pneumatic() { }
        public static readonly Pneumatic Instance = new Pneumatic();
    }
}
