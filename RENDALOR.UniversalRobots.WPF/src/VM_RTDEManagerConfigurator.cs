/*
 * Builds or reuses an RTDE subsystem for a controller from the entered IP endpoint, without
 * credentials. On its first call, CreateSubsystemInstance adopts an RTDEManager already registered
 * on the controller, or else constructs one with no address. Every call then applies the
 * endpoint's IP, as a string, to that instance.
 */
using RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;
using System.Security;
using System.Net;
using System.Runtime.Serialization;
using RENDALOR.UI.WPF.ViewModels.Net;
using RENDALOR.UniversalRobots.Control.Subsystems.Dashboard;
using System.Linq;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE;
using RENDALOR.Helpers;

namespace RENDALOR.UniversalRobots.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_RTDEManagerConfigurator : VM_RemoteControllerSubsystemConfigurator
    {
        private RTDEManager instance;
        private RTDEManager Instance
        {
            get => instance;
            set
            {
                if (!Equals(instance, value))
                {
                    instance = value;
                    OnPropertyChanged(nameof(Instance));
                }
            }
        }

        /// <summary>
        /// Credentials are reported as not required, which matches the null user name and password
        /// defaults below.
        /// </summary>
        protected override bool RequiresCredentials { get => false; }

        protected override string GetDefaultUserName() => null;
        protected override object GetDefaultPassword() => null;
        protected override VM_EndPointInfo GetDefaultEndpoint() => new VM_IPEndPointInfo();


        public override RENDALOR.Control.Subsystems.IControllerSubsystem CreateSubsystemInstance()
        {
            var endpoint = (VM_IPEndPointInfo)Endpoint;
            // The filter only yields an RTDEManager or a subclass of it, or null, so this cast
            // cannot fail.
            var instanceCandidate = (RTDEManager)Controller.SubsystemManager.Subsystems.FirstOrDefault(s => s is RTDEManager );
            if (Instance == null)
            {
                // A newly constructed manager starts with a null address and null second argument;
                // TrySetNetworkIdentity below supplies the IP.
                Instance = instanceCandidate ?? new RTDEManager((IPAddress)null, null);
            }
            Instance.TrySetNetworkIdentity(endpoint.IP.ToString());
            return Instance;
        }
    }
}
