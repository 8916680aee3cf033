using System;
using System.ComponentModel;
using System.IO;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Wizards
{
    /// <summary>
    /// Represents an object for storing the required settings for a wizard which ultimately creates a new
    /// file system directory for storage.
    /// </summary>
    public abstract class VM_FolderCreationSettingsBase : VM_Base
    {
        /// <summary>
        /// Gets the path of the directory to the enclosing directory.
        /// </summary>
        [Browsable(false)]
        public abstract String DirectoryPath { get; }

        /// <summary>
        /// Gets whether the view model object is in a valid state.
        /// </summary>
        [Browsable(false)]
        public virtual Boolean IsValid => !HasErrors;

        /// <summary>
        /// Gets whether the directory to create already exists.
        /// </summary>
        [Browsable(false)]
        public virtual Boolean DirectoryExists => Directory.Exists(DirectoryPath);

        /// <summary>
        /// Gets a message that indicates the directory or item that would conflict with the folder to create
        /// already exists.
        /// </summary>
        [Browsable(false)]
        public virtual String DirectoryExistsMessage => "An item already exists at this location!";
    }
}
