/*
 * Internal attribute holding an array of nullability flag bytes, built either from one byte or
 * from a whole array.
 */
using System;

namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
internal sealed class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    public NullableAttribute(byte i)
    {
        // Wraps the single byte in a one-element array, so NullableFlags is always an array.
        NullableFlags = new byte[]
        {
            i
        };
    }

    public NullableAttribute(byte[] i)
    {
        // Keeps the caller's array reference as given, with no copy or null check.
        NullableFlags = i;
    }
}
