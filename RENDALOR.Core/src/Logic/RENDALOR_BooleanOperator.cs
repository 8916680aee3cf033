/*
 * Lists boolean operators with EnumDescription text; Unset is pinned to -1, so And is 0 and is
 * what default(RENDALOR_BooleanOperator) yields.
 */
namespace RENDALOR.Logic
{
    #region Using Directives

    using System;

    using Ext = System.Linq.Enumerable;
    using RENDALOR.Reflection.Attributes;

    #endregion

    [Serializable]
    public enum RENDALOR_BooleanOperator
    {
        [EnumDescription("unset")] Unset = -1,
        [EnumDescription("and")]   And,
        [EnumDescription("or")]    Or,
        [EnumDescription("not")]   Not,
        [EnumDescription("nand")]  Nand,
        [EnumDescription("nor")]   Nor,
        [EnumDescription("xor")]   Xor
    }
}
