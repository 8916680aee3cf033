/*
 * ControlNet protocol marker deriving from CAN, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class ControlNet : CAN

    {
        protected ControlNet() { }
        public static readonly ControlNet Instance = new ControlNet();
    }
}
