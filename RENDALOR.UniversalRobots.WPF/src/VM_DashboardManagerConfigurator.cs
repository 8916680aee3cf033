/*
 * Builds or reuses a dashboard subsystem for a controller from the endpoint and credentials
 * entered in this view model. On its first call, CreateSubsystemInstance adopts a matching
 * subsystem already registered on the controller, or else constructs ImplementationType. Each call
 * then reapplies the IP and credentials to that instance.
 */
using RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;
using System.Linq;
using System.Security;
using System.Net;
using System;
using System.Runtime.Serialization;
using RENDALOR.UI.WPF.ViewModels.Net;
using RENDALOR.UniversalRobots.Control.Subsystems.Dashboard;

namespace RENDALOR.UniversalRobots.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_DashboardManagerConfigurator : VM_RemoteControllerSubsystemConfigurator
    {
        private DashboardManager instance;
        private DashboardManager Instance
        {
            get => instance;
            set
            {
                // Raises the change notification only when a different object is assigned.
                if (!Equals(instance, value))
                {
                    instance = value;
                    OnPropertyChanged(nameof(Instance));
                }
            }
        }

        protected override string GetDefaultUserName() => DashboardManager.DefaultUser.UserName;
        protected override object GetDefaultPassword() => DashboardManager.DefaultUser.SecurePassword;
        protected override VM_EndPointInfo GetDefaultEndpoint() => new VM_IPEndPointInfo();

        /// <summary>
        /// Subclasses override this to target a derived manager; the lookup below accepts this type
        /// or any subclass of it.
        /// </summary>
        protected virtual Type ImplementationType { get; } = typeof(DashboardManager);

        public override RENDALOR.Control.Subsystems.IControllerSubsystem CreateSubsystemInstance()
        {
            // The cast expects the VM_IPEndPointInfo that GetDefaultEndpoint supplies; any other
            // endpoint type throws InvalidCastException here.
            var endpoint = (VM_IPEndPointInfo)Endpoint;
            NetworkCredential credential = new NetworkCredential(Username, Password);
            var instanceCandidate = Controller.SubsystemManager.Subsystems.FirstOrDefault(s => ImplementationType.IsAssignableFrom(s.GetType()));
            // Once Instance is set, later calls reuse it, so the candidate found above only
            // matters on the first call.
            if (Instance == null)
            {
                Instance = (DashboardManager)(instanceCandidate ?? RENDALOR.Helpers.New.Instance(ImplementationType));                
            }
            Instance.TrySetNetworkIdentity(endpoint.IP);
            Instance.TrySetCredentials(credential);
            return Instance;
        }
    }
}
