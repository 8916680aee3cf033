using RENDALOR.Helpers;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace RENDALOR.Extensibility {
    /// <summary>Provides an extensible base object to allow for the dynamic creation of properties in RENDALOR API types.</summary>
    [DataContract]
    public abstract class Extensible : Identified, IExtensible {
        /// <summary>The extended properties of this class instance, if any.</summary>
        /// "Order" will be > than any other field for serializing purposes.
        [JsonProperty(Order = 666)] private PropertyManager _extensionProperties;

        /// <summary>Initializes a new instance of the <see cref="Extensible"/> class.</summary>
        protected Extensible() { }

        /// <summary>Initializes a new instance of the <see cref="Extensible"/> class.</summary>
        /// <param name="alias">An alias with which to identify and interact with this instance.</param>
        protected Extensible(string alias) : base(alias) { }

        /// <summary>Initializes a new instance of the <see cref="Extensible"/> class.</summary>
        /// <param name="identifier">An identifier by which to interact with this instance and retrieve information about it.</param>
        protected Extensible(Identifier identifier) : base(identifier) { }

        /// <summary>Initializes a new instance of the <see cref="Extensible"/> class.</summary>
        /// <param name="clonee">The base class to clone into this instance.</param>
        /// <param name="retainGuid">If true, the current GUID is retained, otherwise, a new one is generated.</param>
        protected Extensible(Extensible clonee, bool retainGuid = false) : base(clonee, retainGuid) {
                 if (clonee == null) return;

            // The manager is copied only when the clonee has at least one property. The copy is
            // bound to this instance, so later changes don't reach the clonee. Otherwise the field
            // stays null and is created lazily.
            if (clonee.IsExtended) _extensionProperties = new PropertyManager(clonee.ExtensionProperties, this);
        }

        /// <summary>Gets a value indicating whether this instance has extension properties or not.</summary>
        /// <value>A value indicating whether this instance has extension properties or not.</value>
        [Browsable(false)] public bool IsExtended => _extensionProperties?.Count > 0;

        /// <summary>Gets or sets the extension properties to apply to this instance.</summary>
        /// <value>The extension properties to apply to this instance, if any.</value>
        [Browsable(false)] public PropertyManager ExtensionProperties
        {
            // Reading this creates an empty manager. IsExtended stays false until the manager
            // holds at least one entry.
            get => _extensionProperties ?? (_extensionProperties = new PropertyManager(this));
            private set
            {
                // This is the static object.Equals, so assigning the same manager again raises no
                // change notifications.
                if (Equals(_extensionProperties, value)) return;

                _extensionProperties = value;
                OnPropertyChanged(nameof(IsExtended));
                OnPropertyChanged(nameof(ExtensionProperties));

                // Binds the manager back to this owner so that it refers to this instance.
                _extensionProperties.Extended = this;
            }
        }

        /// <summary>Called when this class instance is deserialized.</summary>
        /// <param name="context">Streaming context.</param>
        [OnDeserialized] private void OnDeserialized(StreamingContext context)
        {
            // Deserialization fills the field without an owner, so it has to be rebound here. Null
            // managers are skipped.
            if (_extensionProperties != null)
                _extensionProperties.Extended = this;
        }

        /// <summary>Clones the extension properties of this instance to the specified target.</summary>
        /// <param name="target">The target instance to clone this instances extensions to.</param>
        /// <remarks>This is primarily used for cloning from one sibling to another.</remarks>
        public void CloneExtensionPropertiesTo(Extensible target)
        {
            // This writes the target's field directly, so no property-changed events are raised.
            // When this instance has no properties, the target's existing extensions are left
            // unchanged.
            if (IsExtended) target._extensionProperties = new PropertyManager(ExtensionProperties, target);
        }
    }
}
