using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace RENDALOR.Control.Subsystems.Procedures
{
    /// <summary>
    /// Capability marker for uploading exported procedures. Upload follows export, so the sources
    /// are normally results of the language export. When settings are null, the upload falls back
    /// to the default settings; the result is false on failure. Cancellation and progress are
    /// optional.
    /// </summary>
    [ControllerCapability(name: "Upload", description: "Enables procedure uploading.", group: "Programs", weight: 0x01)]
    public interface ILoadingCapableSubsystem : IRemoteControllerSubsystem
    {
        /// <summary>
        /// WHAT: The default settings for uploading a generated procedure.
        /// </summary>
        ProcedureLoadingSettings DefaultSettings { get; }

        /// <summary>
        /// WHAT: Loads a procedure source (example, <see cref="ProcedureExportResult"/>) on the Remote Controller.
        /// </summary>
        /// <param name="sources">The set of generated sources to upload.</param>
        /// <param name="settings">Any options used to upload, such as creating a project and/or uploading the source of the generated code.</param>
        /// <returns>Success/Failure status.</returns>
        Task<bool> TryLoadProcedureAsync(List<ProcedureExportResult> sources, ProcedureLoadingSettings settings = null, CancellationToken? cancel = null, BackgroundProgress progress = null);
    }
}
