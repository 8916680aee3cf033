using System;
using System.Runtime.Serialization;
using Unity;

namespace RENDALOR.Runtime
{
    /// <summary>
    /// Encapsulates the settings of one <see cref="Session"/>. Its defaults take precedence over
    /// the client's (see <see cref="DefaultSettings.Current"/>).
    /// </summary>
    [DataContract]
    public class SessionSettings : SettingsBase
    {
        private DefaultSettings _default;

        public override bool IsValid { get; } = true;

        /// <summary>
        /// The parameterless constructor takes its defaults from the running client's container,
        /// as <see cref="ClientSettings"/> does.
        /// </summary>
        public SessionSettings() : base()
        {
            this.Default = Client.Instance.Container.Resolve<DefaultSettings>();
        }

        protected SessionSettings(SessionSettings clonee) : base(clonee, false)
        {
            this.Default = (DefaultSettings)clonee.Default?.Clone();
        }

        [DataMember]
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

        public override SettingsBase Clone() { return new SessionSettings(this); }
    }
}
