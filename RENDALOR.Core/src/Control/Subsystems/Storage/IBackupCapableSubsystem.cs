using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Storage
{
    /// <summary>
    /// Capability marker for backup and restore. Backup pulls from the remote backup directory into
    /// the destination, with an optional alias. Restore needs a local path whose layout mirrors the
    /// remote content. Both return false on failure.
    /// </summary>
    [ControllerCapability(name: "Backup", description: "Controller content backup utility.", group: "Files", weight: 0x00)]
    public interface IBackupCapableSubsystem : IRemoteControllerSubsystem
    {
        /// <summary>
        /// WHAT: The path to which the content of this controller gets backed up.
        /// </summary>
        string LocalBackupDirectory { get; set; }

        /// <summary>
        /// WHAT: The remote path to pull the back-up content from.
        /// </summary>
        string RemoteBackupDirectory { get; }

        /// <summary>
        /// WHAT: Backs up the controller content to the specified directory.
        /// </summary>
        Task<bool> TryBackupAsync(string destination, string alias = null, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Restores the content of a controller from the path.
        /// </summary>
        /// <param name="path">The local as well as remote path of the content: specified path must mirror remote controller content.</param>
        Task<bool> TryRestoreAsync(string path, CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
