/*
 * Event arguments that carry the state that changed; unlike the other argument types here, the
 * state can be reassigned.
 */
using RENDALOR.Events;

namespace RENDALOR.Objects
{
    public class StateChangedEventArguments : Arguments
    {
        public StateChangedEventArguments(IState state)
        {
            State = state;
        }

        public IState State { get; set; }
    }
}
