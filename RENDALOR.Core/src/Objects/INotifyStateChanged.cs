using RENDALOR.Alerts;
using System;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Marks an entity which is able to notify others when the "state of being", 
    /// or processing transformation of relevance to the state of being, occurs-- 
    /// in terms of kinematic states, this is because in some environments it is at 
    /// this point that physical observations are acheivable (such as at the controller
    /// I/O level in real-world machines)
    /// </summary>
    public interface INotifyStateChanged : IIdentifiable, IEquatable<IIdentifiable>, IEquatable<Identifier>
    {
        /// <summary>
        /// Event sent when the state of being has changed
        /// </summary>
        event EventHandler StateChanged;
       
        /// <summary>
        /// Notify that the state of being has occurred or changed, which also causes
        /// the handlers to retrieve the represented state (and fire any associated
        /// alerts in the event it is not valid or has changed)
        /// </summary>
        void NotifyStateChanged();

        /// <summary>
        /// Forces removal of any subscriptions to the StateChanged event handler
        /// </summary>
        void ClearStateChangeSubscriptions();

        /// <summary>
        /// Returns an interface to the current representational state
        /// </summary>
        /// <returns></returns>
        IState GetCurrentState();
    }

    /// <summary>
    /// Marks an entity which is able to notify others when the "state of being", 
    /// or processing transformation of relevance to the state of being, occurs-- 
    /// in terms of kinematic states, this is because in some environments it is at 
    /// this point that physical observations are acheivable (such as at the controller
    /// I/O level in real-world machines)
    /// </summary>
    public interface INotifyStateChanged<T> : INotifyStateChanged where T : IState
    {
        /// <summary>
        /// Notify that the state of being has occurred or changed, which also causes
        /// the handlers to retrieve the represented state (and fire any associated
        /// alerts in the event it is not valid or has changed)
        /// </summary>
        void NotifyStateChanged(T state);

        /// <summary>
        /// Returns the current state reference
        /// </summary>
        /// <returns></returns>
        new T GetCurrentState();
    }
}
