using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;

using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Communication {
    /// <summary>Describes a <see cref="IControllerSubsystem"/> that is designed to receive a state stream which might support regular pinging via <see cref="IGettableStateSubsystem.GetStateAsync"/>.</summary>
    [ControllerCapability("Receive State", "Receives a controller state without polling.", "Live Link")]
    public interface IStateReceivingSubsystem : IGettableStateSubsystem, IRemoteControllerSubsystem {

        /// <summary>Indicates whether the streaming subsystem is running.</summary>
        bool IsRunning { get; }

        /// <summary>An event raised when a new state is parsed from the data received.</summary>
        event StateChangedHandler StateChanged;

        /// <summary>Starts the <see cref="IStateReceivingSubsystem"/>.</summary>
        Task Start();

        /// <summary>Stops the <see cref="IStateReceivingSubsystem"/>.</summary>
        /// <param name="closeConnection">If <see langword="true"/>, then the subsystem's network connection will be asked to close. The network connection might exist for more than one <see cref="IControllerSubsystem"/>, so other facilities may override this configuration.</param>
        void Stop(bool closeConnection = false);

        /// <summary>Defines the manner in which a <see cref="StateChanged"/> event raised by a <see cref="IStateReceivingSubsystem"/> is to be dispatched to its consumers.</summary>
        /// <param name="current">The current <see cref="IState"/>.</param>
        /// <param name="previous">The previous <see cref="IState"/>.</param>
        delegate void StateChangedHandler(IState current, IState previous);
    }
}
