using System.Runtime.Serialization;

namespace RENDALOR
{
    /// <summary>
    /// Base of every settings object: an identified, change-notifying set of values that tells
    /// whether it can be used and copies itself.
    /// </summary>
    [DataContract]
    public abstract class SettingsBase : Identified
    {
        protected SettingsBase()
            : base()
        {
        }

        protected SettingsBase(string alias)
            : base(alias)
        {
        }

        protected SettingsBase(Identifier identity)
            : base(identity)
        {
        }

        protected SettingsBase(SettingsBase clonee, bool retainGuid = false)
            : base(clonee, retainGuid)
        {
        }

        /// <summary>
        /// Gets whether these settings can be used. Settings without their own rule are valid.
        /// </summary>
        public virtual bool IsValid => true;

        /// <summary>
        /// Returns a copy of these settings of the same runtime type.
        /// </summary>
        public abstract SettingsBase Clone();
    }
}
