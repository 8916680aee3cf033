/*
 * Pairs an implementing type with the attribute that names its controller type, alias and
 * description. Two instances are equal when both the Type and the Attribute match, and the hash is
 * built from the same two values. This lets a capability's HashSet keep a single entry for each
 * pair.
 */
using System;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control.Subsystems
{
    public sealed class ControllerCapabilityImplementation : IEquatable<ControllerCapabilityImplementation>
    {
        public ControllerCapabilityImplementation(Type type, ControllerCapabilityImplementationAttribute attribute)
        {
            Type = type;
            Attribute = attribute;
        }

        public Type Type { get; }

        public ControllerCapabilityImplementationAttribute Attribute { get; }
        
        #region Overrides
        public override string ToString()
        {
            // The label begins with the name of the attribute's controller type in brackets,
            // followed by the alias and description.
            return $"[{Attribute.ControllerType.Name}] {Attribute.Alias} - {Attribute.Description}";
        }
        #endregion

        #region Equality and Hashing
        public override bool Equals(object other)
        {
            return Equals(other as ControllerCapabilityImplementation);
        }

        public bool Equals(ControllerCapabilityImplementation other)
        {
            return other is object
                && (ReferenceEquals(this, other)
                || (Type == other.Type && object.Equals(Attribute, other.Attribute)));
        }

        public override int GetHashCode()
        {
            // The same 397-multiply-and-XOR scheme as ControllerCapability keeps the hash
            // consistent with Equals.
            return (Type?.GetHashCode() ?? 0) * 397 ^ (Attribute is object ? Attribute.GetHashCode() : 0);
        }
        #endregion
    }
}
