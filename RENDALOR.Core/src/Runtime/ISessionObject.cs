/*
 * An identifiable object that removes itself from a session; both graph arguments are optional and
 * default to null.
 */
using RENDALOR;
using RENDALOR.Communications;

namespace RENDALOR.Runtime
{
    public interface ISessionObject : IIdentifiable
    {
        void RemoveFromSession(Objects.ObjectGraph objectGraph = null, CommunicationGraph communicationGraph = null);
    }
}
