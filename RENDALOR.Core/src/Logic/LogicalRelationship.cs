/*
 * Names six comparison relations between two values, each with EnumDescription text; numbering
 * follows declaration order from 0, so Equal is 0.
 */
namespace RENDALOR.Logic {

    #region Using Directives

    using System;

    using Ext = System.Linq.Enumerable;
    using RENDALOR.Reflection.Attributes;

    #endregion

    /// <summary>
    /// This enumerator helps establish the relationship between two values.
    /// </summary>
    [Serializable]
    public enum LogicalRelationship {
        [EnumDescription("equal")]                  Equal,
        [EnumDescription("not equal")]              NotEqual,
        [EnumDescription("less than")]              LessThan,
        [EnumDescription("less than or equal")]     LessThanOrEqual,
        /// <summary>
        /// Declared before GreaterThan, so GreaterThanOrEqual is 4 and GreaterThan is 5.
        /// </summary>
        [EnumDescription("greater than or equal")]  GreaterThanOrEqual,
        [EnumDescription("greater than")]           GreaterThan
    }
}
