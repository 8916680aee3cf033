using System;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Wizards
{
    /// <summary>
    /// Represents an object for storing the required settings for a wizard which ultimately creates a new
    /// file system directory for storage and which has a name.
    /// </summary>
    public abstract class VM_NamedItemCreationSettingsBase : VM_FolderCreationSettingsBase
    {
        /// <summary>
        /// Backing field for the <see cref="Name"/> property.
        /// </summary>
        private String _name;

        /// <summary>
        /// Backing field for the <see cref="Description"/> property.
        /// </summary>
        private String _description;

        /// <summary>
        /// Gets or sets the name of the item to create.
        /// </summary>
        [PropertyOrder(1)]
        public virtual String Name
        {
            get => _name;
            set
            {
                // Ordinal comparison; a change in letter case counts as a new name and triggers
                // validation and the dependent notifications.
                if (!String.Equals(_name, value))
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                    // Validation runs after the value is stored and announced, so HasErrors
                    // reflects the new name by the time OnNameChanged re-raises IsValid.
                    ValidateNotEmptyString(nameof(Name), _name);
                    // Must follow validation: overrides and bindings reading IsValid here rely on
                    // the error state already being updated.
                    OnNameChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets an arbitrary description text for the item.
        /// </summary>
        [PropertyOrder(2)]
        public virtual String Description
        {
            get => _description;
            set
            {
                if (!String.Equals(_description, value))
                {
                    _description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// Gets whether the view model object is in a valid state.
        /// </summary>
        [Browsable(false)]
        public override Boolean IsValid => base.IsValid;

        /// <summary>
        /// Gets called when the value of the <see cref="Name"/> property has been changed.
        /// </summary>
        protected virtual void OnNameChanged()
        {
            // IsValid depends on HasErrors, which the name validation just changed, so bound
            // controls must re-read it.
            OnPropertyChanged(nameof(IsValid));
            // DirectoryPath and DirectoryExists are computed, not stored, and typically depend on
            // the name; without these notifications the view would keep showing the old path and
            // existence check.
            OnPropertyChanged(nameof(DirectoryPath));
            OnPropertyChanged(nameof(DirectoryExists));
        }
    }
}
