using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Provides a base class for actions whose behaviour is described by a settings object.
    /// </summary>
    /// <typeparam name="TSettings">The type of the settings.</typeparam>
    [DataContract]
    public abstract class Action<TSettings> : Action, IAction<TSettings> where TSettings : SettingsBase
    {
        private TSettings _settings;

        protected Action(TSettings settings, string alias = null) : base(alias)
        {
            _settings = settings;
        }

        protected Action(Procedure procedure, Action parent, TSettings settings, string alias = null) : this(settings, alias)
        {
            // The settings are assigned before the action joins the procedure graph.
            procedure.AddSubVertex(this, parent, false);
        }

        protected Action(Action<TSettings> clonee, bool keepIdentity = false) : base(clonee, keepIdentity)
        {
            // The settings object is shared with the clonee, as actions share their settings.
            _settings = clonee.Settings;
        }

        /// <summary>
        /// The settings describing this action.
        /// </summary>
        [DataMember]
        public TSettings Settings
        {
            get => _settings;
            set
            {
                if (Equals(_settings, value))
                    return;

                _settings = value;
                OnPropertyChanged(nameof(Settings));
            }
        }
    }
}
