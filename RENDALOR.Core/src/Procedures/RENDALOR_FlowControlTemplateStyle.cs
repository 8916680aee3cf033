/*
 * Internal bit flags that describe flow control template styles.
 */
using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Procedures;
using System;

namespace RENDALOR.Procedures
{
    /// <summary>
    /// The values are powers of two so they can combine; for example Conditional | LinkedAtEnd is
    /// 5, and None, 0, means no flag is set.
    /// </summary>
    [Flags]
    internal enum RENDALOR_FlowControlTemplateStyle
    {
        [EnumDescription("none")]
        None = 0,
        [EnumDescription("conditional")]
        Conditional = 1,
        [EnumDescription("linked at start")]
        LinkedAtStart = 2,
        [EnumDescription("linked at end")]
        LinkedAtEnd = 4,
    }
}
