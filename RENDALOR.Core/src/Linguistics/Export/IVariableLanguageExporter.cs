/*
 * Adds typed variable declaration to a language exporter, returning the variable plus an existing
 * flag.
 */
using RENDALOR.Linguistics.Rendering;

namespace RENDALOR.Linguistics.Export
{
    public interface IVariableLanguageExporter : ILanguageExporter
    {
        #region Methods

        TDataType DeclareVariable<TDataType>(TDataType variable, out bool existing) where TDataType : Variable;
        #endregion //Methods
    }
}
