/*
 * Declares the Files capability that applies one file or directory operation per call on a
 * controller that exposes a root directory.
 */
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Planning;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using RENDALOR.Communications;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Storage
{
    [ControllerCapability(name: "File Manager", description: "Edits controller files and directories.", group: "Files", weight: 0x01)]
    public interface IFileSystemSubsystem : IControllerSubsystem
    {
        string RootDirectory { get; }

        /// <summary>
        /// targetPath is optional and defaults to null, and the Boolean result reports whether the
        /// edit succeeded.
        /// </summary>
        Task<bool> TryEditFileSystemAsync(FileSystemOperation operation, string sourcePath, string targetPath = null, CancellationToken? cancel = null, BackgroundProgress progress = null);

    }
}
