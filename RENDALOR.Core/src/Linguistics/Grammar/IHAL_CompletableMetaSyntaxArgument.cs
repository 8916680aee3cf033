using RENDALOR.Linguistics.Export;

namespace RENDALOR.Linguistics.Grammar
{
    /// <summary>
    /// WHAT: Defines a class for storing constant in MetaSyntax arguments in a typed manner, so that the execution takes into account the constants and does not try to replace overall line/text.
    /// </summary>
    internal interface IHAL_CompletableMetaSyntaxArgument : IHAL_MetaSyntaxArgument, IHAL_StateChangeMetaSyntaxArgument
    {
        #region Properties

        /// <summary>
        /// Name of the argument.
        /// </summary>
        string Name { get; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// Appends plain text to the argument.
        /// </summary>
        void Add(string text);

        /// <summary>
        /// Appends a code block, resolved through the export graph.
        /// </summary>
        void Add(CodeBlock codeBlock, LanguageExportGraph exportGraph);

        #endregion Methods
    }
}
