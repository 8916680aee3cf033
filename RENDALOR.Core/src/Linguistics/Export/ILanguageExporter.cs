using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Extensibility;
using RENDALOR.Linguistics.Rendering;
using RENDALOR.Procedures;
using RENDALOR.Tasks;
using System.ComponentModel;
using System.Threading;

namespace RENDALOR.Linguistics.Export
{
    /// <summary>
    /// WHAT: Defines a generator object that can take a RENDALOR_SequenceBase object and produce a computer-executable input for the InstructionBase set it represents.
    /// </summary>
    public interface ILanguageExporter: IIdentifiable, INotifyPropertyChanged, IExtensible
    {
        #region Properties

        /// <summary>
        /// WHAT: A reference to the procedure to which this generator is attached to.
        /// </summary>
        Procedure Procedure { get; }

        /// <summary>
        /// WHAT: A generation parameters object holding options for the code-generation.
        /// </summary>
        ProcedureExportSettingsBase Settings { get; }

        /// <summary>
        /// Declaration mode used by this exporter, either inline or predeclared.
        /// </summary>
        DeclarationMode DeclarationMode { get; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// Fills the export before writing; skipInitialization leaves out the initial setup step.
        /// </summary>
        void Populate(CancellationToken cancel, BackgroundProgress progress, DeclarationMode mode = DeclarationMode.Inline, bool skipInitialization = false);

        /// <summary>
        /// Writes into the given result; the empty default path is passed on unchanged.
        /// </summary>
        void Write(CancellationToken cancel, BackgroundProgress progress, ProcedureExportResult result, string path = "");
        #endregion //Methods
    }
}
