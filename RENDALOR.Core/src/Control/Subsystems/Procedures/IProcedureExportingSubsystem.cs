using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;
using Microsoft.Win32;
using NuGet.Packaging;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Control.Subsystems.Procedures
{
    /// <summary>
    /// Capability marker for exporting native code. Settings are kept per procedure, and Add
    /// replaces existing ones unless overwrite is false. Export takes an optional procedure array,
    /// an empty destination by default and inline declarations by default, and returns the results
    /// used for upload. The remove and add calls return a success flag. When
    /// SupportsMultipleProcedures is false, export one procedure per call.
    /// </summary>
    [ControllerCapability(name: "Language", description: "Machine language to export.", group: "Programs", weight: 0x00)]
    public interface IProcedureExportingSubsystem : IControllerSubsystem
    {
        /// <summary>
        /// WHAT: Gets the active language.
        /// </summary>
        LanguageIdentifier SelectedLanguage { get; }

        /// <summary>
        /// WHAT: Gets the languages supported by the generator.
        /// </summary>
        List<LanguageIdentifier> Languages { get; }

        /// <summary>
        /// WHAT: The flag that describes whether the generation method is running.
        /// </summary>
        bool IsTranslating { get; }

        /// <summary>
        /// WHAT: Flag describing whether multiple procedures can be generated at once.
        /// </summary>
        bool SupportsMultipleProcedures { get; }

        /// <summary>
        /// WHAT: The set of generation settings for each procedures, that define all parameters to export code for a certain procedure and controller.
        /// </summary>
        IReadOnlyDictionary<Procedure, ProcedureExportSettingsBase> ProcedureSettings { get; }


        /// <summary>
        /// WHAT: Exports a procedure to native code and puts it into the export directory for further upload and execution on the controller.
        /// </summary>
        Task<List<ProcedureExportResult>> TryExportProcedureAsync (Procedure[] procedures = null, string destination = "", DeclarationMode mode = DeclarationMode.Inline, CancellationToken? cancel = null, BackgroundProgress progress = null);

        /// <summary>
        /// WHAT: Adds the export settings of a procedure.
        /// </summary>
        bool AddSettings(Procedure procedure, ProcedureExportSettingsBase settings, bool overwrite = true);

        /// <summary>
        /// WHAT: Removes the export settings of a procedure.
        /// </summary>
        bool RemoveSettings(Procedure procedure);

    }
}
