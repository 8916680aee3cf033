/*
 * Holds client settings whose one value, Default, is resolved from the running client's container
 * on construction and copied through its own Clone when the settings are cloned. Assigning Default
 * raises a change notification only when Object.Equals reports a different value.
 */
using Newtonsoft.Json;
using System;

using Unity;
using System.Runtime.Serialization;

namespace RENDALOR.Runtime
{
    /// <summary>
    /// Encapsulates settings for the RENDALOR Client.
    /// </summary>
    [DataContract]
    public class ClientSettings : SettingsBase
    {
        public override bool IsValid { get; } = true;



        public ClientSettings() : base()
        {
            // Client.Instance and its container must already exist, or construction cannot obtain
            // Default.
            this.Default = Client.Instance.Container.Resolve<DefaultSettings>();
        }

        protected ClientSettings(ClientSettings clonee) : base(clonee, false)
        {
            this.Default = (DefaultSettings)clonee.Default.Clone();
        }

        private DefaultSettings _default;

        public virtual DefaultSettings Default
        {
            get { return _default; }
            set
            {
                if (!Object.Equals(_default, value))
                {
                    _default = value;
                    OnPropertyChanged("Default");
                }
            }
        }

        public override SettingsBase Clone() { return new ClientSettings(this); }

    }
}
