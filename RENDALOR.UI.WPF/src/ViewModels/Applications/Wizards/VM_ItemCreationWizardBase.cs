using System;
using System.Runtime.Serialization;
using RENDALOR.UI.Shells;
using Newtonsoft.Json;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Wizards
{
    /// <summary>
    /// Represents a sane base class for view model objects which guide a user through a series of steps
    /// ending with creation of some item.
    /// </summary>
    [DataContract]
    public abstract class VM_ItemCreationWizardBase : VM_WizardWithProgressBase
    {
        /// <summary>
        /// Backing field for the <see cref="Settings"/> property.
        /// </summary>
        private VM_FolderCreationSettingsBase _settings;

        /// <summary>
        /// Backing field for the <see cref="Overwrite"/> property.
        /// </summary>
        private Boolean _overwrite = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="VM_ItemCreationWizardBase"/> class.
        /// </summary>
        [JsonConstructor]
        protected VM_ItemCreationWizardBase()
        {
        }

        /// <summary>
        /// Gets or sets the view model object which stores the settings required to create a new item.
        /// </summary>
        [DataMember]
        public VM_FolderCreationSettingsBase Settings
        {
            get => _settings;
            set
            {
                // Reference equality check unless the settings type overrides Equals; assigning
                // the same instance raises no change notification, so bound views are not
                // refreshed by re-setting it.
                if (!Equals(_settings, value))
                {
                    // The field is assigned before notifying so that handlers reading Settings
                    // during the notification see the new object.
                    _settings = value;
                    OnPropertyChanged(nameof(Settings));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether an existing item should be overwritten.
        /// </summary>
        public Boolean Overwrite
        {
            get => _overwrite;
            set
            {
                // Only a real change raises a notification, so toggling to the current value
                // causes no redundant UI update.
                if (_overwrite != value)
                {
                    _overwrite = value;
                    OnPropertyChanged(nameof(Overwrite));
                }
            }
        }

        /// <summary>
        /// Validates whether the existing item with the same name can be overwritten.
        /// </summary>
        /// <param name="parentShell">
        /// The shell that owns this view model instance.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// Gets thrown when the presence of the existing item with the same name stops the overwrite.
        /// </exception>
        protected abstract void ValidateOverwrite(IShell parentShell);
    }
}
