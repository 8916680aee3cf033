/*
 * Configures a remote controller connection from an endpoint plus optional credentials. IsComplete
 * turns true once the endpoint validates and, where credentials are required, a username and
 * password are present. The deserializing constructor takes stored values directly. The
 * parameterless one asks the derived class for defaults through FinalizeConstruction and
 * subscribes to the endpoint, so edits inside it are re-raised as an Endpoint change. Dispose
 * detaches that subscription.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;

using RENDALOR.UI.WPF.ViewModels.Net;

using Newtonsoft.Json;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

#endregion

namespace RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers
{
    [DataContract]
    public abstract class VM_RemoteControllerSubsystemConfigurator
        : VM_ControllerSubsystemConfigurator,
          IDisposable
    {
        #region Fields

        private VM_EndPointInfo _endpoint;

        private String _username;
        private SecureString _password;

        private readonly PropertyChangedEventHandler _endpointPropertyChangedHandler;

        #endregion

        #region Constructor

        /// <summary>
        /// Assigns the endpoint without attaching the change handler; only FinalizeConstruction
        /// attaches it.
        /// </summary>
        [JsonConstructor]
        protected VM_RemoteControllerSubsystemConfigurator(VM_EndPointInfo endpoint,
            String username, SecureString password)
        {
            Endpoint = endpoint;
            Username = username;
            Password = password;

            _endpointPropertyChangedHandler = (s, e) => OnPropertyChanged("Endpoint");
        }

        /// <summary>
        /// FinalizeConstruction runs from this base constructor, so the derived default getters run
        /// before the derived constructor body and must not rely on state it sets. The handler must
        /// be created first because FinalizeConstruction uses it.
        /// </summary>
        protected VM_RemoteControllerSubsystemConfigurator()
            : base()
        {
            _endpointPropertyChangedHandler = (s, e) => OnPropertyChanged("Endpoint");
            FinalizeConstruction();
        }

        #endregion

        #region Properties

        [DataMember]
        [Browsable(false)]
        public virtual VM_EndPointInfo Endpoint
        {
            get => _endpoint;
            protected set
            {
                if (!Equals(_endpoint, value))
                {
                    _endpoint = value;
                    OnPropertyChanged("Endpoint");

                    // Endpoint, Username and Password all feed IsComplete, so each setter also
                    // refreshes it.
                    OnPropertyChanged("IsComplete");
                }
            }
        }

        protected virtual Boolean RequiresCredentials { get; } = true;

        [Browsable(false)]
        public virtual Boolean ShowCredentialsEditor => RequiresCredentials;

        [DataMember]
        [PropertyOrder(1)]
        public virtual String Username
        {
            get => _username;
            set
            {
                if (!String.Equals(_username, value, StringComparison.Ordinal))
                {
                    _username = value;
                    OnPropertyChanged("Username");

                    OnPropertyChanged("IsComplete");
                }
            }
        }

        [DataMember]
        [PropertyOrder(2)]
        public virtual SecureString Password
        {
            get => _password;
            set
            {
                if (!Equals(_password, value))
                {
                    _password = value;
                    OnPropertyChanged("Password");

                    OnPropertyChanged("IsComplete");
                }
            }
        }

        /// <summary>
        /// An empty SecureString still counts as a password here; only null fails the check.
        /// </summary>
        [Browsable(false)]
        public override Boolean IsComplete =>
            Endpoint.Validate() &&
            (RequiresCredentials ?
                (!String.IsNullOrEmpty(Username) && !(Password is null)) : true);

        #endregion

        #region Methods

        /// <summary>
        /// A SecureString default is used as it is. A string is copied into a new SecureString one
        /// character at a time, so "abc" gives length 3. Any other value, or null, leaves an empty
        /// one, so Password is never null after this runs.
        /// </summary>
        protected virtual void FinalizeConstruction()
        {
            var securePassword = new SecureString();
            Object defaultPassword = default;
            Username = GetDefaultUserName();
            defaultPassword = GetDefaultPassword();
            {
                var password = defaultPassword as SecureString;
                if (!(password is null))
                    securePassword = password;
                else
                {
                    var str = defaultPassword as String;
                    if (!(str is null))
                    {
                        for (Int32 index = default; index < str.Length; index++)
                        {
                            var item = str[index];
                            securePassword.AppendChar(item);
                        }
                    }
                }
            }

            Password = securePassword;

            Endpoint = GetDefaultEndpoint();
            // Removing before adding keeps the handler attached only once even if this runs again
            // on the same endpoint. Using the same readonly delegate makes the removal match.
            Endpoint.PropertyChanged -= _endpointPropertyChangedHandler;
            Endpoint.PropertyChanged += _endpointPropertyChangedHandler;
        }

        protected abstract String GetDefaultUserName();

        /// <summary>
        /// Typed as Object so a derived class may return either a string or a SecureString.
        /// </summary>
        protected abstract Object GetDefaultPassword();

        protected virtual VM_EndPointInfo GetDefaultEndpoint() => new VM_IPEndPointInfo();

        public void Dispose()
        {
            Endpoint.PropertyChanged -= _endpointPropertyChangedHandler;
        }
        #endregion
    }
}
