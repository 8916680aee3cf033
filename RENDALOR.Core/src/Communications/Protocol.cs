using System;
using System.Runtime.Serialization;

namespace RENDALOR.Communications
{
    [DataContract]
    public abstract class Protocol : Identified, IEquatable<Protocol>
    {
        private Type _type;

        /// <summary>
        /// Lazy, because deserialization skips constructors and field initializers.
        /// </summary>
        private Type Type => _type ?? (_type = GetType());

        /// <summary>
        /// Determines whether this protocol is compatible with the provided protocol.
        /// </summary>
        /// <param name="otherProtocol">The other protocol.</param>
        /// <returns>
        ///   <c>true</c> if this protocol is compatible with the provided protocol; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsCompatibleWith(Protocol otherProtocol)
        {
            // Derivation in either direction counts, and a null argument throws.
            return Type.IsAssignableFrom(otherProtocol.Type) ||
                   otherProtocol.Type.IsAssignableFrom(Type);
        }

        public bool Equals(Protocol other)
        {
            // Only the concrete type counts, so any two instances of one subclass are equal.
            return other != null && other.Type == Type;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Protocol);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
    }
}
