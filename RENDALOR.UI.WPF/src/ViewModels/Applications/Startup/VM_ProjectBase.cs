using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.UI;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Interactivity.Confirmations;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.UI.WPF.Runtime;

using Microsoft.VisualBasic.FileIO;

using Newtonsoft.Json;


namespace RENDALOR.UI.WPF.ViewModels.Applications.Startup;

/// <summary>
/// Provides a base class for a project that is used at startup.
/// </summary>
[DataContract]
public abstract class VM_ProjectBase : VM_Base
{
    /// <summary>
    /// When overridden in a derived class, returns the extension used for the project file.
    /// </summary>
    protected virtual string Extension { get; } = "project";

    bool canBeDeleted = true;

    string? name;
    string? description;
    string? directoryPath;
    DateTime? editionDate;
    string? illustrationPath;
    string? projectFilePath;

    /// <summary>
    /// Initializes a new instance of the <see cref="VM_ProjectBase"/> class.
    /// </summary>
    /// <param name="path">The path to the project file.</param>
    [JsonConstructor]
    public VM_ProjectBase(string path)
    {
        // The name is set before UpdateDirectoryPath so ProjectFilePath is built with it. Derived
        // overrides also run before the derived constructor body.
        this.name = Path.GetFileNameWithoutExtension(path);
        UpdateDirectoryPath(path);

        // IllustrationPath is always null at this point in the constructor, so the default banner
        // is always "<DirectoryPath>\<Name>.png".
        if (IllustrationPath == null)
        {
            this.illustrationPath = Path.Combine(DirectoryPath, Name + ".png");
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VM_ProjectBase"/> class.
    /// </summary>
    /// <param name="creationSettings">The creation setting for the project.</param>
    public VM_ProjectBase(VM_ProjectCreationSettings creationSettings)
        : this(creationSettings.DirectoryPath)
    {
        // The creation settings override the name taken from the folder path, so the
        // directory-related properties are updated again with that name.
        this.name = creationSettings.Name;
        this.description = creationSettings.Description;
        UpdateDirectoryPath(creationSettings.DirectoryPath);
    }

    /// <summary>
    /// Gets the name of the project.
    /// </summary>
    [DataMember]
    public string? Name
    {
        get => this.name;
        private set
        {
            if (string.Equals(this.name, value, StringComparison.Ordinal)) return;

            this.name = value;

            OnPropertyChanged(nameof(this.Name));
        }
    }

    /// <summary>
    /// Gets the description of the project.
    /// </summary>
    [DataMember]
    public string? Description
    {
        get => this.description;
        private set
        {
            if (string.Equals(this.description, value, StringComparison.Ordinal)) return;

            this.description = value;

            OnPropertyChanged(nameof(this.Description));
        }
    }

    /// <summary>
    /// Gets the directory path in which the <see cref="ProjectNode"/> is located.
    /// </summary>
    [DataMember]
    public string? DirectoryPath
    {
        get => this.directoryPath;
        private set
        {
            if (string.Equals(this.directoryPath, value, StringComparison.Ordinal)) return;

            this.directoryPath = value;

            // IsAccessible is computed from DirectoryPath, so it is raised together with it.
            OnPropertyChanged(nameof(this.IsAccessible));
            OnPropertyChanged(nameof(this.DirectoryPath));
        }
    }

    /// <summary>
    /// Gets the edition date of the project.
    /// </summary>
    public DateTime? EditionDate
    {
        get => this.editionDate;
        private set
        {
            if (Nullable.Equals(this.editionDate, value)) return;

            this.editionDate = value;

            OnPropertyChanged(nameof(this.EditionDate));
        }
    }

    /// <summary>
    /// Gets the value that indicates whether the project has a valid directory.
    /// </summary>
    public bool IsAccessible => Directory.Exists(this.DirectoryPath);

    /// <summary>
    /// Gets the illustration path.
    /// </summary>
    public string? IllustrationPath
    {
        get => this.illustrationPath;
        protected set
        {
            if (string.Equals(this.illustrationPath, value, StringComparison.Ordinal)) return;

            this.illustrationPath = value;

            OnPropertyChanged(nameof(this.IllustrationPath));
        }
    }

    /// <summary>
    /// Gets the project file path.
    /// </summary>
    public string? ProjectFilePath
    {
        get => this.projectFilePath;
        private set
        {
            if (string.Equals(this.projectFilePath, value, StringComparison.Ordinal)) return;

            this.projectFilePath = value;

            OnPropertyChanged(nameof(this.ProjectFilePath));
        }
    }

    /// <summary>
    /// Gets the value indicating that the project can be deleted.
    /// </summary>
    public bool CanBeDeleted
    {
        get => this.canBeDeleted;
        protected set
        {
            if (this.canBeDeleted == value) return;

            this.canBeDeleted = value;

            OnPropertyChanged(nameof(this.CanBeDeleted));
        }
    }

    /// <summary>
    /// Updates the directory path and the directory-related properties of the current instance.
    /// </summary>
    /// <param name="directoryPath">The new directory path to update.</param>
    protected virtual void UpdateDirectoryPath(string directoryPath)
    {
        DirectoryPath = directoryPath;

        // Path.Combine throws when DirectoryPath is null, so a null path passed to the constructor
        // fails here.
        ProjectFilePath = Path.Combine(DirectoryPath, Name + "." + Extension);

        OnPropertyChanged(nameof(IsAccessible));

        // The project file's write time is preferred. If there is no file, the folder's write time
        // is used, and null is used when the folder is missing.
        EditionDate =
            !File.Exists(ProjectFilePath) ? IsAccessible ? Directory.GetLastWriteTime(DirectoryPath) : null :
            File.GetLastWriteTime(ProjectFilePath);
    }

    /// <summary>
    /// Writes the current state of the node to the associated file.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown if the data cannot be serialized.</exception>
    public virtual void Write()
    {
        // The file is written to the project's directory under Name and Extension, which matches
        // ProjectFilePath only while Name has not changed since UpdateDirectoryPath.
        SerializationHelpers.SerializeJson(Name, DirectoryPath, this, Extension);
    }

    /// <summary>
    /// Deletes the project and optionally removes it from the parent collection.
    /// </summary>
    /// <param name="parentShell">The parent shell associated with the project.</param>
    /// <param name="parent">The parent VM_StartupScreenBase object.</param>
    public virtual async Task DeleteAsync(IShell parentShell, VM_StartupScreenBase parent)
    {
        // The directory is captured before the dialogs, so the folder deleted is the one shown to
        // the user in the second confirmation.
        var directory = Path.GetDirectoryName(ProjectFilePath);
        // The illustration path is kept so it can be restored if deletion fails.
        var illustrationPath = IllustrationPath;

        UIClient.Confirm(
            new AlertConfirmation(new FileSystemAlert(AlertLevel.Warning, "Delete Project", $"This project will be deleted: {Name}.")),
            confirmation =>
            {
                // Deletion needs two confirmations. Cancelling either dialog leaves everything
                // untouched.
                if (confirmation.IsConfirmed)
                {
                    UIClient.Confirm(
                        new AlertConfirmation(new FileSystemAlert(AlertLevel.Warning, "Delete Project", "WARNING - This is your last chance to cancel this operation.\nAll files in the following directory will be deleted:\n" + directory)),
                        async lastConfirmation =>
                        {
                            if (lastConfirmation.IsConfirmed)
                            {
                                try
                                {
                                    // The pause gives the bound illustration time to be released
                                    // before the folder is touched; clearing IllustrationPath and
                                    // refreshing the view drops the image binding so the file
                                    // stops being held open.
                                    await Task.Delay(250);
                                    IllustrationPath = null;
                                    parent.ItemsView.Refresh();

                                    parent.Items.Remove(this);
                                    parent.ItemsView.Refresh();

                                    // Forcing a collection and waiting for finalizers releases any
                                    // handles still held by objects that are no longer reachable,
                                    // so the directory delete below is less likely to hit a file
                                    // in use.
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();

                                    await Task.Delay(250);

                                    // Read-only files are cleared to Normal first, because
                                    // FileSystem.DeleteDirectory can fail on them. Only the
                                    // top-level files returned by GetFiles are reset, not those in
                                    // subdirectories.
                                    foreach (var filePath in FileSystem.GetFiles(directory))
                                    {
                                        if (File.GetAttributes(filePath).HasFlag(FileAttributes.ReadOnly))
                                        {
                                            File.SetAttributes(filePath, FileAttributes.Normal);
                                        }
                                    }

                                    // The folder goes to the recycle bin rather than being removed
                                    // permanently. AllDialogs shows the shell's progress and error
                                    // dialogs, so the user may also cancel there, which surfaces
                                    // as an exception in the catch below.
                                    FileSystem.DeleteDirectory(directory, UIOption.AllDialogs, RecycleOption.SendToRecycleBin);

                                    UIClient.Notify(new AlertNotification(new FileSystemAlert(AlertLevel.Info, "Project Deleted", "The project folder was moved to recycle bin.")), null, parentShell, true);
                                }
                                catch (Exception e)
                                {
                                    // On failure every file still in the directory is probed for a
                                    // lock, so the error names which files blocked the delete
                                    // rather than showing only the raw exception.
                                    List<string> lockedFilePaths = new List<string>();

                                    foreach (var filePath in FileSystem.GetFiles(directory))
                                    {
                                        if (IsFileLocked(new FileInfo(filePath)))
                                        {
                                            lockedFilePaths.Add(filePath);
                                        }
                                    }

                                    if (lockedFilePaths.Count > 0)
                                    {
                                        // Picks the singular or plural wording, e.g. 1 gives "1
                                        // file is locked", 3 gives "3 files are locked".
                                        var failedFilesCopula = lockedFilePaths.Count > 1 ? "s are" : " is";
                                        e = new AggregateException(e, new IOException($"{lockedFilePaths.Count} file{failedFilesCopula} locked:\n{string.Join(Environment.NewLine, lockedFilePaths)}"));
                                    }

                                    // The illustration is restored because the project may still
                                    // exist on disk after a failed delete.
                                    IllustrationPath = illustrationPath;

                                    UIClient.Notify(new AlertNotification(new FileSystemAlert(AlertLevel.Error, "Project Deletion Failed", "The project was not deleted properly.", e)), null, parentShell, true);
                                }
                                finally
                                {
                                    // This runs on success and failure alike, so the startup list
                                    // matches the file system again after the entry was removed
                                    // from Items earlier.
                                    parent.UpdateCollection();

                                    var shell = parentShell;
                                    if (shell != null)
                                    {
                                        shell.Show();
                                    }
                                }
                            }
                        },
                        parentShell,
                        true);
                }
            },
            parentShell, true); // UIClient.Confirm
    }


    /// <summary>
    /// Determines whether the file identified by the specified file is currently locked by another process.
    /// </summary>
    /// <param name="file">The file to check for lock.</param>
    /// <returns><see langword="true"/> if the file is locked; otherwise, <see langword="false"/>. Note that this method will return <see langword="false"/> if the current process has access to the file.</returns>
    protected virtual bool IsFileLocked(FileInfo file)
    {
        FileStream? stream = null;

        try
        {
            // An exclusive read/write open fails with IOException whenever any handle is open on
            // the file. That includes handles held by this process, so files opened here also
            // count as locked. Other failures such as UnauthorizedAccessException are not caught
            // and propagate to the caller.
            stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }
        catch (IOException)
        {
            return true;
        }
        finally
        {
            stream?.Close();
        }

        return false;
    }

    /// <summary>
    /// Opens the project asynchronously in the specified shell.
    /// </summary>
    /// <param name="parentShell">The shell in which the project is opened.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public abstract Task OpenAsync(IShell parentShell);
}
