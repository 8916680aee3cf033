/*
 * Empty internal marker attribute; lacking AttributeUsage, it may annotate any target.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
