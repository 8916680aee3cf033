using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Communications;
using RENDALOR.Control.Subsystems;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using Microsoft.Win32;
using NuGet.Packaging;
using System;
using System.Drawing.Printing;
using Unity;

namespace RENDALOR.Control
{
    /// <summary>
    /// WHAT: Defines a generic controller object.
    /// </summary>
    public interface IRemoteController: IController
    {

        /// <summary>
        /// Non-generic entry point so callers can update the identity from a text hint without
        /// knowing the generic info type; returns false when not updated.
        /// </summary>
        bool UpdateNetworkIdentity(string hint);

    }

    /// <summary>
    /// WHAT: Defines a generic controller object.
    /// </summary>
    public interface IRemoteController<TInfo, TCredentials> : ICataloguable, IAlertEmitter, INotifyStateChanged, IDisposable, IController, IRemoteController
    {

        #region Properties

        /// <summary>
        /// WHAT: The network SocketAddress of the physical controller.
        /// </summary>
        TInfo NetworkIdentity { get; }

        /// <summary>
        /// WHAT: The network credentials of the physical controller.
        /// </summary>
        TCredentials User { get; }

        #endregion //Properties
    }
}
