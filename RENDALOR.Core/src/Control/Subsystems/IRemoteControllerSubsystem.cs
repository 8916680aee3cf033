using RENDALOR.Communications;

namespace RENDALOR.Control.Subsystems
{
    /// <summary>
    /// WHAT: Defines a generic controller subsystem.
    /// </summary>
    public interface IRemoteControllerSubsystem : IControllerSubsystem
    {
        /// <summary>
        /// Text-based identity setter for callers that lack the generic info type; returns false
        /// when the hint is not accepted.
        /// </summary>
        bool TrySetNetworkIdentity(string hint);
    }

    /// <summary>
    /// WHAT: Defines a generic controller subsystem.
    /// </summary>
    public interface IRemoteControllerSubsystem<TInfo, TCredentials> : IControllerSubsystem, IRemoteControllerSubsystem
    {
        #region Properties

        /// <summary>
        /// WHAT: The information for connecting to the controller.
        /// </summary>
        TInfo NetworkIdentity { get; }

        /// <summary>
        /// WHAT: The information for validating credentials on the controller.
        /// </summary>
        TCredentials Credentials { get; }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Typed identity setter; returns false when the identity is not accepted.
        /// </summary>
        bool TrySetNetworkIdentity(TInfo identity);

        /// <summary>
        /// Typed credentials setter; returns false when the credentials are not accepted.
        /// </summary>
        bool TrySetCredentials(TCredentials credentials);

        #endregion //Methods

    }
}
