/*
 * Empty internal sealed marker attribute; it carries no data or usage limits.
 */
using System;

namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : Attribute
{
}
