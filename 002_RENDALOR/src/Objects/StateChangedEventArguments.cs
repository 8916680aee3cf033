using RENDALOR.Events;
using RENDALOR.Primitives;

namespace RENDALOR.Objects
{
    public class StateChangedEventArguments : Arguments
    {
        /// <summary>
        /// Settable after construction, so handlers may see it replaced or null.
        /// </summary>
        public IState State { get; set; }
    }
}
