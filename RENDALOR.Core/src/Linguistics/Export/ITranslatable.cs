using System.Collections.Generic;

namespace RENDALOR.Linguistics.Export
{
    /// <summary>
    /// WHAT: Defines an object that can be converted to native code.
    /// </summary>
    public interface ITranslatable
    {
        #region Properties

        /// <summary>
        /// WHAT: The code block of the object.
        /// </summary>
        CodeBlock CodeBlock { get; set; }

        /// <summary>
        /// Code blocks kept per property name, alongside the main code block of the object.
        /// </summary>
        Dictionary<string, RENDALOR_PropertyCodeBlockStore> PropertyCodeBlocks { get; set; }
        #endregion //Properties
    }
}
