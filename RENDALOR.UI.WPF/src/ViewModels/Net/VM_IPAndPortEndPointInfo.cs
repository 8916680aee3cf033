/*
 * Two endpoint view models: one holding an IP address, and a subclass adding a port to it. Setters
 * raise PropertyChanged only when the new value differs from the stored one. Validate chains, so
 * the port check runs only after the base address check passes.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Net
{
    [DataContract]
    public class VM_IPAndPortEndPointInfo : VM_IPEndPointInfo
    {
        private int _port;

        [DataMember, PropertyOrder(1)]
        public int Port
        {
            get => _port;
            set
            {
                if (_port != value)
                {
                    _port = value;
                    OnPropertyChanged();
                }
            }
        }

        public override bool Validate()
        {
            if (base.Validate())
            {
                // Zero counts as valid and only negative ports fail, so 0 passes while -1 is
                // rejected.
                return Port > -1;
            }
            return false;
        }
    }

    [DataContract]
    public class VM_IPEndPointInfo : VM_EndPointInfo
    {
        private static readonly IPAddress DefaultIP = IPAddress.Loopback;

        private IPAddress _ip = DefaultIP;

        [DataMember, PropertyOrder(0)]
        public IPAddress IP
        {
            get => _ip;
            set
            {
                if (!object.Equals(_ip, value))
                {
                    // A null assignment stores loopback instead, so this setter never leaves IP
                    // null.
                    _ip = value ?? DefaultIP;
                    OnPropertyChanged();
                }
            }
        }

        public override bool Validate()
        {
            return IP != null;
        }
    }
}
