/*
 * Holds the settings of a wait action that waits on a synchronization descriptor, and takes its
 * validity from that descriptor. Changing the descriptor raises change notifications, and copying
 * and equality work on the descriptor plus the identity from the base settings.
 */
using System;
using RENDALOR.Motion.Settings;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Settings for waiting for sync to external signal
    /// </summary>
    [DataContract]
    public class WaitSyncSettings : WaitActionSettings, IEquatable<WaitSyncSettings>
    {
        /// <summary>
        /// Internal synchronization parameters.
        /// </summary>
        private SyncSettings _sync;

        /// <summary>
        /// The cast sends null to the SyncSettings overload rather than the copy constructor, so
        /// Sync starts null and IsValid stays false until a descriptor is set.
        /// </summary>
        public WaitSyncSettings() : this((SyncSettings)null)
        {
        }

        public WaitSyncSettings(SyncSettings sync)
        {
            _sync = sync;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="clonee"></param>
        public WaitSyncSettings(WaitSyncSettings clonee) : base(clonee)
        {
             _sync = clonee.Sync;
        }

        /// <summary>
        /// Descriptor for synchronizing.
        /// </summary>
        [DataMember]
        public SyncSettings Sync
        {
            get { return _sync; }
            set
            {
                //	No update? No-go!
                if (Equals(_sync, value)) return;
                else _sync = value;

                // IsValid is computed from Sync and has no setter, so its notification is raised
                // here too.
                OnPropertyChanged("IsValid");
                OnPropertyChanged("Sync");
            }
        }

        public override bool IsValid
        {
            get { return Sync != null && Sync.IsValid; }
        }

        public override string ToString()
        {
            // Alias is read only when IsValid holds, so a null Sync gets the fallback text.
            return IsValid ? @"synchronization identity " + Sync.Identity.Alias : "invalid synchronization";
        }

        public override SettingsBase Clone()
        {
            return new WaitSyncSettings(this);
        }

        public override bool Equals(object other)
        {
            return Equals(other as WaitSyncSettings);
        }

        public bool Equals(WaitSyncSettings other)
        {
            if (other == null) return false;
            if (this == other) return true;
            // A null Sync counts as equal only to another null Sync.
            return (Sync?.Equals(other.Sync) ?? other.Sync == null)
                && this.Identity.Equals(other.Identity);
        }
    }
}
