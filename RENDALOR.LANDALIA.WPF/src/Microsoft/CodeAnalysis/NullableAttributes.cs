/*
 * Declares internal attribute classes in the Microsoft.CodeAnalysis and
 * System.Runtime.CompilerServices namespaces. The nullable attributes keep their annotations as
 * byte flags on types and members. The marker attribute carries no data.
 */
using System;
using System.Runtime.CompilerServices;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// A marker attribute with no fields and no constructor arguments.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute()
        { }
    }
}
namespace System.Runtime.CompilerServices
{
    // own backport of NullableAttribute

    // This attribute indicates whether a type has been annotated. https://github.com/dotnet/roslyn/blob/master/docs/features/nullable-metadata.md#attribute-on-types
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Property |
        AttributeTargets.Field |
        AttributeTargets.Event |
        AttributeTargets.Parameter |
        AttributeTargets.ReturnValue |
        AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// Single-flag form: wraps the one byte in a one-element array, so either constructor
        /// leaves NullableFlags holding an array.
        /// </summary>
        public NullableAttribute(byte b)
        {          
            NullableFlags = new byte[] { b };
        }

        /// <summary>
        /// Per-position form: stores the caller's array reference as given, so later changes to
        /// that array show through NullableFlags, and a null argument is stored as null.
        /// </summary>
        public NullableAttribute(byte[] b)
        {        
            NullableFlags = b;
        }
    }

	[AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Keeps one byte in Flag. It has no array form, and its usage list targets containers such
        /// as classes, structs and methods rather than fields or parameters.
        /// </summary>
        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
    }
}
