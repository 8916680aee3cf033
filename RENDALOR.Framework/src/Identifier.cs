using System;
using System.Runtime.Serialization;

namespace RENDALOR
{
    /// <summary>
    /// The identity of an object: a display alias and a GUID. Two identifiers are equal when their
    /// GUIDs are; the alias is only a name and may be changed freely.
    /// </summary>
    [DataContract]
    public class Identifier : IEquatable<Identifier>
    {
        public Identifier() : this(string.Empty) { }

        public Identifier(string alias) : this(alias, Guid.NewGuid()) { }

        public Identifier(string alias, Guid guid)
        {
            Alias = alias;
            GUID = guid;
        }

        [DataMember]
        public string Alias { get; set; }

        [DataMember]
        public Guid GUID { get; protected set; }

        /// <summary>
        /// The copy gets a fresh GUID.
        /// </summary>
        public virtual Identifier Clone() => Clone(false);

        public virtual Identifier Clone(bool retainGuid) => new Identifier(Alias, retainGuid ? GUID : Guid.NewGuid());

        public virtual bool Equals(Identifier other)
        {
            if (other is null) return false;
            return ReferenceEquals(this, other) || GUID == other.GUID;
        }

        public override bool Equals(object obj) => Equals(obj as Identifier);

        public override int GetHashCode() => GUID.GetHashCode();

        public override string ToString() => Alias;
    }
}
