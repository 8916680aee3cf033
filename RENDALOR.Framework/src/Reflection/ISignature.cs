/*
 * Descriptive metadata for a named element: names, description, sort order, icon and an obsolete
 * flag, plus a Guid variant.
 */
using System;

namespace RENDALOR.Reflection
{
    public interface ISignature
    {
        string Name { get; }
        string CondensedName { get; }
        string Description { get; }
        int Order { get; }
        string Icon { get; }
        bool IsObsolete { get; }
    }

    public interface IIdentifiableSignature : ISignature
    {
        Guid Id { get; }
    }
}
