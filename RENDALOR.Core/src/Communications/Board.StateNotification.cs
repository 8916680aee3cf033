using RENDALOR.Objects;
using System;

namespace RENDALOR.Communications
{
	public abstract partial class Board : INotifyStateChanged<IBoardState>
	{
        #region Events
        /// <summary>
        /// Hides the inherited event, so subscribers on the base type are not raised by these
        /// methods.
        /// </summary>
        public new event EventHandler StateChanged;
        #endregion

        #region Event Methods
        /// <summary>
        /// Signals that the state of this has been changed. The event will contain the current state.
        /// </summary>
        public new void NotifyStateChanged()
        {
            NotifyStateChanged(null);
        }

        /// <summary>
        /// Signals that the <paramref name="state"/> of this has been changed.
        /// </summary>
        public new void NotifyStateChanged(IBoardState state)
        {
            // Without a given state, a new snapshot of the board is built and sent with the event.
            StateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState()));
        }

        public void ClearStateChangeSubscriptions()
        {
            // Removes every subscriber at once, including ones registered by other objects.
            StateChanged = null;
        }
        #endregion

        #region INotifyStateChanged<Board> Members

        IState INotifyStateChanged.GetCurrentState()
        {
            return GetCurrentState();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Builds a new snapshot on every call, querying the session's communication graph.
        /// </summary>
        public virtual IBoardState GetCurrentState()
        {
            return new BoardState(this);
        }
        #endregion

    }
}
