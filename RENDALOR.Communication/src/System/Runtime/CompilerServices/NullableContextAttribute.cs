/*
 * Internal attribute storing one nullability flag byte, at most once per class, delegate,
 * interface, method or struct.
 */
using System;

namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class NullableContextAttribute : Attribute
{
    public readonly byte Flag;

    public NullableContextAttribute(byte i)
    {
        // The byte is stored unchanged; no range is checked.
        Flag = i;
    }
}
