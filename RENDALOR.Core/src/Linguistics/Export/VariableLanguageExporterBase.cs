/*
 * Abstract base for exporters that declare variables: it hands the procedure and settings to
 * LanguageExporterBase and leaves declaration to subclasses.
 */
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Linguistics.Rendering;
using RENDALOR.Procedures;

namespace RENDALOR.Linguistics.Export
{
    public abstract class VariableLanguageExporterBase : LanguageExporterBase, IVariableLanguageExporter
    {
        public VariableLanguageExporterBase(Procedure procedure, ProcedureExportSettingsBase settings)
            : base(procedure, settings)
        {

        }

        /// <summary>
        /// The generic return type matches the argument's Variable subtype, so callers get the
        /// declared variable back without casting.
        /// </summary>
        public abstract TDataType DeclareVariable<TDataType>(TDataType variable, out bool existing)
            where TDataType : Variable;
    }
}
