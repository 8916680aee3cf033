using System;

namespace RENDALOR.Linguistics.Definition
{
    /// <summary>
    /// Bit flags, so capabilities combine. For example, SingleLine | MultiLine | MultiLineClose
    /// gives 11.
    /// </summary>
    [Flags]
    internal enum RENDALOR_LanguageCommentCapability
    {
        /// <summary>
        /// Zero means that no comment form is supported.
        /// </summary>
        None = 0,

        /// <summary>
        /// WHAT: The language supports closure for single-line comment closure.
        /// </summary>
        SingleLine = 1,

        /// <summary>
        /// WHAT: The language supports closure for multi-line comment.
        /// </summary>
        MultiLine = 2,

        /// <summary>
        /// WHAT: The language supports closure for single-line comment closure.
        /// </summary>
        SingleLineClose = 4,

        /// <summary>
        /// WHAT: The language supports closure for multi-line comment closure.
        /// </summary>
        MultiLineClose = 8
    }
}
