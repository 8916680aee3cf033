using System.Threading;
using System.Threading.Tasks;

using RENDALOR.Objects;
using RENDALOR.Tasks;

namespace RENDALOR.Control.Subsystems.Communication {

    /// <summary>Base class for a <see cref="IStateReceivingSubsystem"/> which stores the latest received <see cref="IState"/> and notifies consumers of changes.</summary>
    public abstract class StateReceivingSubsystem : IStateReceivingSubsystem {
        private IState _state;

        /// <summary>
        /// This lock serialises reads and writes of the latest state between the receiving thread
        /// and consumers.
        /// </summary>
        private readonly ReaderWriterLockSlim _stateAccess = new ReaderWriterLockSlim();

        /// <inheritdoc />
        public abstract bool IsRunning { get; }

        /// <inheritdoc />
        public abstract bool TrySetNetworkIdentity(string hint);

        /// <inheritdoc />
        public abstract Task<IControllerState> GetStateAsync(CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <inheritdoc />
        public abstract IControllerSubsystem Clone();

        /// <inheritdoc />
        public abstract Task Start();

        /// <inheritdoc />
        public abstract void Stop(bool closeConnection = false);

        /// <inheritdoc />
        public event IStateReceivingSubsystem.StateChangedHandler StateChanged;

        /// <summary>The <see cref="IController"/> to which the subsystem belongs.</summary>
        public virtual IController Controller { get; set; }

        /// <summary>The latest <see cref="IState"/> received.</summary>
        public IState State {
            get {
                try {
                    _stateAccess.EnterReadLock();
                    return _state;
                } finally {
                    _stateAccess.ExitReadLock();
                }
            }
            private set {
                try {
                    _stateAccess.EnterReadLock();
                    _state = value;
                } finally {
                    _stateAccess.ExitReadLock();
                }
            }
        }

        /// <summary>Stores a new <see cref="IState"/> and raises <see cref="StateChanged"/>.</summary>
        /// <param name="state">The newly received <see cref="IState"/>.</param>
        public virtual void UpdateState(IState state) {
            // The previous state is read before it is replaced so that listeners receive both the
            // old and new values.
            IState previous = State;
            State = state;
            // The event is raised after the store, so a handler reading State sees the new value.
            // With no subscribers nothing is raised.
            StateChanged?.Invoke(state, previous);
        }
    }
}
