/*
 * UI defaults add a display-settings member whose value is resolved from the Unity container on
 * first read, announced through OnPropertyChanged on change, and included in copying, equality and
 * hashing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Runtime;
using RENDALOR.UI.Display;
using RENDALOR.UI.Primitives;
using Unity;

namespace RENDALOR.UI.Runtime
{
    [DataContract]
    public class UIDefaultSettings : DefaultSettings
    {
        public UIDefaultSettings()
        {
        }

        /// <summary>
        /// Reading clonee.Display goes through the getter, so copying a clonee whose display is
        /// unset resolves one from the container first.
        /// </summary>
        protected UIDefaultSettings(UIDefaultSettings clonee)
            : base(clonee)
        {
            Display              = clonee?.Display;
        }

        /// <summary>
        /// Prefers the session's defaults and falls back to the client's; the cast throws if those
        /// defaults are another DefaultSettings type.
        /// </summary>
        public static UIDefaultSettings Current => (UIDefaultSettings)(Session.Current?.Settings?.Default ?? Client.Instance?.Settings?.Default);

        [DataMember]
        public DisplaySettings Display
        {
            // Throws NullReferenceException when Client.Instance is null on this first read.
            get => _display ?? (_display = Client.Instance.Container.Resolve<DisplaySettings>());
            set
            {
                // Equal assignments return early, so no redundant change notification is raised.
                if (Equals(_display, value))
                    return;

                _display = value;
                OnPropertyChanged();
            }
        }

        public override SettingsBase Clone() => new UIDefaultSettings(this);

        public override bool Equals(DefaultSettings other)
            => other is UIDefaultSettings settings && base.Equals(other) && Equals(Display, settings.Display);

        public override int GetHashCode()
        {
            unchecked
            {
                // If Display is null, the lifted XOR gives null and the hash becomes 0; unchecked
                // lets the multiplication wrap.
                var hashCode = (base.GetHashCode() * 397) ^ Display?.GetHashCode();
                
                return hashCode.GetValueOrDefault();
            }
        }

        private DisplaySettings _display;
    }
}
