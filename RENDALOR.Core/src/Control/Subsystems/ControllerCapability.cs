/*
 * Describes one controller capability as a type paired with its attribute, and collects the
 * implementations registered for it. GetCompatibleImplementations picks from that collection those
 * whose attribute accepts a given controller type and version. Equality and hashing use the Type
 * and Attribute pair, so two instances built from the same pair count as one capability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Catalogs;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Control.Subsystems
{
    public sealed class ControllerCapability : IEquatable<ControllerCapability>
    {
        /// <summary>
        /// The set keeps one entry per implementation Type and Attribute pair, following
        /// ControllerCapabilityImplementation's equality.
        /// </summary>
        public HashSet<ControllerCapabilityImplementation> Implementations { get; } = new HashSet<ControllerCapabilityImplementation>();

        public ControllerCapability(Type type, ControllerCapabilityAttribute attribute)
        {
            Type = type;
            Attribute = attribute;
        }

        public Type Type { get; }

        public ControllerCapabilityAttribute Attribute { get; }

        /// <summary>
        /// True once at least one implementation has been added.
        /// </summary>
        public bool IsImplemented => Implementations?.Count > 0;
        
        #region Overrides
        public override string ToString()
        {
            // The category prefix is dropped when Category is null or empty; category "IO" gives
            // "[IO] alias - description".
            return $"{(string.IsNullOrEmpty(Attribute.Category) ? "" : $"[{Attribute.Category}] ")}{Attribute.Alias} - {Attribute.Description}";
        }
        #endregion

        public List<ControllerCapabilityImplementation> GetCompatibleImplementations(Type controllerType, RENDALOR.Catalogs.Version version)
		{
			// Each implementation's attribute decides compatibility, and every call builds a new
			// list.
			return Implementations.Where((implementation) => implementation.Attribute.Satisfies(controllerType, version))
                                  .ToList();
		}

        #region Equality and Hashing
        public override bool Equals(object other)
        {
            return Equals(other as ControllerCapability);
        }

        public bool Equals(ControllerCapability other)
        {
            return other is object
                && (ReferenceEquals(this, other)
                || (Type == other.Type && object.Equals(Attribute, other.Attribute)));
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so the Type hash times 397 is XORed with the
            // Attribute hash, and a null part counts as 0.
            return (Type?.GetHashCode() ?? 0) * 397 ^ (Attribute is object ? Attribute.GetHashCode() : 0);
        }
        #endregion
    }
}
