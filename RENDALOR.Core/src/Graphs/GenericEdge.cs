/*
 * Models a directed connection between two GenericVertex endpoints, raising change notifications
 * through the Extensible base only when the endpoints, ordinal or root flag actually change. The
 * constructor derives an alias from the endpoint aliases. CloneEdgeTo rebuilds an edge on the
 * given endpoints, copying alias, identity and extension properties. Equals rests on identity
 * alone.
 */
using RENDALOR.Extensibility;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Graphs
{
    [DataContract]
    public class GenericEdge : Extensible, IGraphConnection<GenericVertex, GenericEdge>, IEquatable<GenericEdge>
    {
        private GenericVertex source;
        private GenericVertex target;
        private int ordinal = -1;
        private bool isDefaultRootConnection = false;

        [DataMember]
        public GenericVertex Source
        {
            get { return this.source; }
            // Private, so outside code cannot repoint an edge; notification fires only when the
            // new value differs.
            private set
            {
                if (!Equals(this.source, value))
                {
                    this.source = value;
                    this.OnPropertyChanged();
                }
            }
        }

        [DataMember]
        public GenericVertex Target
        {
            get { return this.target; }
            private set
            {
                if (!Equals(this.target, value))
                {
                    this.target = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public int Ordinal
        {
            get { return this.ordinal; }
            set
            {
                if (this.ordinal != value)
                {
                    this.ordinal = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public bool IsDefaultRootConnection
        {
            get { return this.isDefaultRootConnection; }
            set
            {
                if (this.isDefaultRootConnection != value)
                {
                    this.isDefaultRootConnection = value;
                    this.OnPropertyChanged();
                }
            }
        }

        [JsonConstructor]
        protected GenericEdge() { }

        public GenericEdge(GenericVertex source, GenericVertex target)
        {
            // Fields are assigned directly, so constructing an edge raises no change
            // notifications.
            this.source = source;
            this.target = target;
            // An alias is derived only when the edge has none and both endpoints have one, e.g.
            // endpoint aliases "A" and "B" give "A to B"; Source must be non-null here, while
            // Target is read only once Source has an alias.
            if (string.IsNullOrEmpty(this.Identity.Alias))
            {
                if (!string.IsNullOrEmpty(this.Source.Identity?.Alias))
                {
                    if (!string.IsNullOrEmpty(this.Target.Identity?.Alias))
                        this.Identity.Alias = this.Source.Identity.Alias + " to " + this.Target.Identity.Alias;
                }
            }
        }

        public virtual GenericEdge CloneEdge() => CloneEdgeTo(this.Source, this.Target);

        public virtual GenericEdge CloneEdgeTo(GenericVertex source, GenericVertex target, bool retainGuid = true)
        {
            var clone = new GenericEdge(source, target);

            // The alias lands on the clone's own identity, which is kept when retainGuid is false;
            // when it is true, this edge's identity replaces it, so the clone compares equal to
            // this edge.
            clone.Identity.Alias = this.Identity.Alias;
            if (retainGuid)
                clone.Identity = this.Identity;

            this.CloneExtensionPropertiesTo(clone);

            return clone;
        }

        /// <summary>
        /// Distinct edges are equal only when their identities are equal; endpoints, ordinal and
        /// root flag are ignored.
        /// </summary>
        public virtual bool Equals(GenericEdge other)
        {
            if (other != null)
            {
                if (ReferenceEquals(this, other))
                    return true;
                else
                    return Equals(this.Identity, other?.Identity);
            }
            else
                return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is GenericEdge other)
                return Equals(other);
            else
                return false;
        }
    }
}
