/*
 * Wraps an arbitrary payload object as a graph vertex with change notification from the Extensible
 * base, supporting cloning and an equality that requires both payload and identity to match.
 */
using RENDALOR.Extensibility;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Graphs
{
    [DataContract]
    public class GenericVertex : Extensible, IGraphItem<GenericVertex>, IEquatable<GenericVertex>
    {
        private object payload;

        [DataMember]
        public object Payload
        {
            get { return this.payload; }
            set
            {
                // Compared with object.Equals, so assigning an equal payload raises no
                // notification.
                if (!Equals(this.payload, value))
                {
                    this.payload = value;
                    this.OnPropertyChanged();
                }
            }
        }

        [JsonConstructor]
        protected GenericVertex() { }

        public GenericVertex(Identifier identifier, object payload)
            : base(identifier) => this.payload = payload;

        public GenericVertex(object payload)
            : this((Identifier)null, payload) { }

        /// <summary>
        /// The clone refers to the same payload object rather than a copy of it.
        /// </summary>
        protected GenericVertex(GenericVertex clonee, bool retainGuid = false)
            : base(clonee, retainGuid) => this.payload = clonee.Payload;

        /// <summary>
        /// Passes retainGuid as false, unlike CloneEdgeTo, whose default is true.
        /// </summary>
        public virtual GenericVertex Clone() => new GenericVertex(this);

        /// <summary>
        /// Distinct vertices are equal only when payloads and identities are both equal under
        /// object.Equals.
        /// </summary>
        public virtual bool Equals(GenericVertex other)
        {
            if (other != null)
            {
                if (ReferenceEquals(this, other))
                    return true;
                else
                    return Equals(this.Payload, other?.Payload) && Equals(this.Identity, other?.Identity);
            }
            else
                return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is GenericVertex other)
                return Equals(other);
            else
                return false;
        }
    }
}
