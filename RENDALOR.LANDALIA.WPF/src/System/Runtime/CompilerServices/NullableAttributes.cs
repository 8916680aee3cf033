// The fields of the nullable attributes declared in Microsoft/CodeAnalysis/NullableAttributes.cs,
// which their constructors fill.
namespace System.Runtime.CompilerServices
{
    internal sealed partial class NullableAttribute
    {
        public readonly byte[] NullableFlags;
    }

    internal sealed partial class NullableContextAttribute
    {
        public readonly byte Flag;
    }
}
