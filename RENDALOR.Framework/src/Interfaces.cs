/*
 * Core contracts: identity through an Identifier that can be compared with other identifiables,
 * filterables that test an input, and nested objects that enumerate their children.
 */
using System;

namespace RENDALOR
{
    #region Interfaces
    public interface IFilterable<T> : IFilterable
    {
        bool Filter(T input);
    }
    /// <summary>
    /// An object that can be filtered.
    /// </summary>
    public interface IFilterable
    {
    }
    public interface IIdentifiable : IEquatable<IIdentifiable>, IEquatable<Identifier>
    {
        Identifier Identity { get; }
    }
    public interface IIdentifiable<out TIdentifier> : IIdentifiable
        where TIdentifier : Identifier
    {
        /// <summary>
        /// The new member hides the base Identity and exposes it as the derived identifier type.
        /// </summary>
        new TIdentifier Identity { get; }
    }
    public interface INested
    {
        System.Collections.IEnumerable GetNestedItems();
    }
    #endregion
}
