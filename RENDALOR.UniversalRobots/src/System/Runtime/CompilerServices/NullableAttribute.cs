// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
#pragma warning disable CA1019 // Define accessors for attribute arguments (we generally make internal fields public so accessors not needed).
    // ReSharper disable once ClassCanBeSealed.Global
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Holds one flag per type position. The single-byte constructor stores a one-element
        /// array.
        /// </summary>
        public readonly byte[] NullableFlags;
#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// Attribute used to annotate a type or member's reference type nullability, such as `ref string?`.
        /// </summary>
        /// <param name="value">Specifies whether a type or member is reference type nullable and if so will get that bool flag.</param>
        public NullableAttribute(byte value) => NullableFlags = new[] { value };
        
        
        /// <summary>
        /// Not embedded type transformers pass a byte[] instead of a byte.
        /// </summary>
        /// <param name="values"></param>
        public NullableAttribute(byte[] values) => NullableFlags = values;
    }
    
    
    
    
    /// <summary>
    /// Attribute used to specify the nullability of types and members inside a method. This is because methods don't track the nullability of local variables as part of the IL metadata.
    /// </summary>
    // ReSharper disable once ClassCanBeSealed.Global
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Holds the default nullability flag for members inside the annotated type or method.
        /// </summary>
        public readonly byte Flag;
        
        /// <summary>
        /// Attribute used to enable nullable-aware APIs for the type. If applied to methods, constructors and properties enables nullability checks inside that member.
        /// </summary>
        /// <param name="flag"></param>
        public NullableContextAttribute(byte flag) => Flag = flag;
    }
}
