using System.Collections.Generic;

namespace RENDALOR.Linguistics.Grammar
{
    /// <summary>
    /// WHAT: Defines a class for storing constant in MetaSyntax arguments in a typed manner, so that the execution takes into account the constants and does not try to replace overall line/text.
    /// </summary>
    internal interface IHAL_MetaCompoundArgument : IHAL_MetaSyntaxArgument, IHAL_StateChangeMetaSyntaxArgument
    {
        #region Properties

        /// <summary>
        /// WHAT: The strongly-typed arguments to be plugged in the path where separators delimit.
        /// </summary>
        List<IHAL_MetaSyntaxArgument> Values { get; }

        /// <summary>
        /// Flattens nested compound values into the atomic arguments they contain, unlike Values,
        /// which holds only the direct children.
        /// </summary>
        List<IHAL_MetaSyntaxArgument> GetAtomicArguments();

        #endregion Properties
    }
}
