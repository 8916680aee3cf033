/*
 * Defines the edge and vertex types of a language graph and the per-language settings they sit
 * alongside. An edge joins two vertices, implements QuikGraph's edge interface, and derives a
 * readable alias from its endpoints. A vertex holds a syntax variable definition plus the
 * function, value and terminus flag it carries, and can be cloned or overwritten from another
 * vertex. Each property setter raises a change notification only when the value actually changes.
 */
using System.Runtime.Serialization;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using Newtonsoft.Json;
using QuikGraph;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class LanguageGraphEdge : Extensible, IGraphConnection<LanguageGraphVertex, LanguageGraphEdge>, IEdge<LanguageGraphVertex>
    {
        private LanguageGraphVertex _source;
        private LanguageGraphVertex _target;
        private LanguageGraph _languageGraph;
        /// <summary>
        /// Starts at -1 until a value is assigned; clones do not carry it over.
        /// </summary>
        private int _ordinal = -1;

        [DataMember]
        public int Ordinal
        {
            get => _ordinal;
            set
            {
                if (_ordinal != value)
                {
                    _ordinal = value;
                    OnPropertyChanged(nameof(Ordinal));
                }
            }
        }

        /// <summary>
        /// Used when deserializing from JSON: passes a null identifier, so the base class supplies
        /// the identity.
        /// </summary>
        [JsonConstructor]
        internal LanguageGraphEdge(LanguageGraphVertex source, LanguageGraphVertex target, uint depth = 0) : this(source, target, depth, null)
        {
        }

        /// <summary>
        /// Source must be non-null here, because RequiresMethodInvoke is read from it directly.
        /// </summary>
        internal LanguageGraphEdge(LanguageGraphVertex source, LanguageGraphVertex target, uint depth, Identifier identifier) : base(identifier)
        {
            Source = source;
            Target = target;
            RequiresMethodInvoke = Source.RequiresMethodInvoke;
            Depth = depth;

            // Builds an alias only when the identity has none and both endpoints have one, e.g.
            // "Start" and "Move" give "Start to Move"; otherwise the alias stays empty.
            if (string.IsNullOrEmpty(Identity.Alias))
            {
                if (!string.IsNullOrEmpty(Source?.Identity?.Alias))
                {
                    if (!string.IsNullOrEmpty(Target?.Identity?.Alias))
                    {
                        Identity.Alias = Source.Identity.Alias + " to " + Target.Identity.Alias;
                    }
                }
            }
        }

        [DataMember]
        public LanguageGraphVertex Source
        {
            get => _source;
            private set
            {
                if (!Equals(_source, value))
                {
                    _source = value;
                    OnPropertyChanged(nameof(Source));
                }
            }
        }

        [DataMember]
        public LanguageGraphVertex Target
        {
            get => _target;
            private set
            {
                if (!Equals(_target, value))
                {
                    _target = value;
                    OnPropertyChanged(nameof(Target));
                }
            }
        }

        /// <summary>
        /// Not a data member, so the owning graph must be reattached after deserialization.
        /// </summary>
        protected internal LanguageGraph LanguageGraph
        {
            get => _languageGraph;
            protected set
            {
                if (!Equals(_languageGraph, value))
                {
                    _languageGraph = value;
                    OnPropertyChanged(nameof(LanguageGraph));
                }
            }
        }

        [DataMember]
        internal uint Depth
        {
            get => _depth;
            set
            {
                if (_depth != value)
                {
                    _depth = value;
                    OnPropertyChanged(nameof(Depth));
                }
            }
        }

        private uint _depth;

        [DataMember]
        internal bool RequiresMethodInvoke
        {
            get => _requiresMethodInvoke;
            set
            {
                if (_requiresMethodInvoke != value)
                {
                    _requiresMethodInvoke = value;
                    OnPropertyChanged(nameof(RequiresMethodInvoke));
                }
            }
        }

        private bool _requiresMethodInvoke = false;

        /// <summary>
        /// Not a data member, so the flag is runtime-only and resets to false on deserialization.
        /// </summary>
        internal bool InUse
        {
            get => _inUse;
            set
            {
                if (_inUse != value)
                {
                    _inUse = value;
                    OnPropertyChanged(nameof(InUse));
                }
            }
        }

        private bool _inUse;

        [DataMember]
        public bool IsDefaultRootConnection
        {
            get => _isDefaultRootConnection;
            set
            {
                if (_isDefaultRootConnection != value)
                {
                    _isDefaultRootConnection = value;
                    OnPropertyChanged(nameof(IsDefaultRootConnection));
                }
            }
        }

        private bool _isDefaultRootConnection;

        /// <summary>
        /// Keeps the same endpoints and retains the identity's Guid.
        /// </summary>
        public LanguageGraphEdge CloneEdge()
        {
            return CloneEdgeTo(Source, Target, true);
        }

        /// <summary>
        /// The constructor first sets RequiresMethodInvoke from the new source, then the
        /// initializer overwrites it with this edge's value. Ordinal, InUse and LanguageGraph are
        /// not carried over, so the clone starts with Ordinal -1 and no graph.
        /// </summary>
        public LanguageGraphEdge CloneEdgeTo(LanguageGraphVertex source, LanguageGraphVertex target,
            bool retainGuid = true)
        {
            var clone = new LanguageGraphEdge(source, target, Depth, Identity.Clone(retainGuid))
            {
                IsDefaultRootConnection = IsDefaultRootConnection,
                RequiresMethodInvoke = RequiresMethodInvoke,
            };
            // Extension properties held by the Extensible base are passed to the clone separately
            // from the typed properties above.
            CloneExtensionPropertiesTo(clone);

            return clone;
        }
    }
}
