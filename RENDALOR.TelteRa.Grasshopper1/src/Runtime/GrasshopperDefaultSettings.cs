/*
 * Specializes the UI default settings for Grasshopper as a data contract, with a copy constructor
 * used by Clone and a typed Current that casts the shared default settings; the cast throws if
 * that instance is another settings type.
 */
using RENDALOR.Runtime;
using RENDALOR.UI.Runtime;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    [DataContract]
    public class
        GrasshopperDefaultSettings : UIDefaultSettings
    {
        public
            GrasshopperDefaultSettings()
            :
            base()
        { }

        protected
            GrasshopperDefaultSettings(GrasshopperDefaultSettings clonee)
            :
            base(clonee)
        { }

        /// <summary>
        /// The current set of default settings.
        /// </summary>
        public static
            new GrasshopperDefaultSettings
            Current => (GrasshopperDefaultSettings)RENDALOR.Runtime.DefaultSettings.Current;

        /// <inheritdoc/>
        public override
            SettingsBase
            Clone() =>
            new GrasshopperDefaultSettings(this);
    }
}
