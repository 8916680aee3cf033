/*
 * A directed edge between two distinct CodeBlock nodes in a language-export graph, with an
 * ordering number and a default-root flag whose setters raise change notifications. The
 * constructor rejects self-loops and, when the edge has no alias, builds one from the endpoint
 * aliases. CloneEdge and CloneEdgeTo copy the edge, with its ordinal, flag and any extension
 * properties, onto the same or new endpoints.
 */
using RENDALOR.Alerts;
using RENDALOR.Resources;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using QuikGraph;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Export
{
    /// <summary>
    /// Edge Class.
    /// </summary>
    [DataContract]
    public class LanguageExportGraphConnection : Extensible, IGraphConnection<CodeBlock, LanguageExportGraphConnection>
    {
        #region Constructor

        /// <summary>
        /// Constructor: Connect a source code block to a target code block.
        /// </summary>
        public LanguageExportGraphConnection(CodeBlock source, CodeBlock target, Identifier identifier) : base(identifier)
        {
            // Self-connections are rejected before any field is assigned, so a failed construction
            // never stores endpoints.
            if (source == target)
                throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error, "Connection made between node and itself.", "A graph node cannot be connected to itself.");

            // Endpoints go straight into the fields rather than through the private setters, so no
            // Source or Target change notification fires during construction.
            _source = source;
            _target = target;
            // An alias is derived only when the edge has none and both endpoints have one; for
            // example, endpoint aliases "Intro" and "Body" give "Intro to Body".
            if (string.IsNullOrEmpty(Identity.Alias) && !string.IsNullOrEmpty(Source.Identity.Alias) && !string.IsNullOrEmpty(Target.Identity.Alias))
                Identity.Alias = Source.Identity.Alias + " to " + Target.Identity.Alias;
        }

        #endregion // Constructor

        #region Properties

        [DataMember]
        public CodeBlock Source
        {
            get { return _source; }
            private set
            {
                // object.Equals skips the assignment and the notification when the value is
                // unchanged, including when both values are null.
                if (object.Equals(_source, value)) return;

                _source = value;
                OnPropertyChanged("Source");
            }
        }

        [DataMember]
        public CodeBlock Target
        {
            get { return _target; }
            private set
            {
                if (object.Equals(_target, value)) return;

                _target = value;
                OnPropertyChanged("Target");
            }
        }

        /// <summary>
        /// Sequential order of connections in a graph.
        /// </summary>
        [DataMember]
        public int Ordinal
        {
            get { return _ordinal; }
            set
            {
                if (_ordinal == value) return;

                _ordinal = value;
                OnPropertyChanged("Ordinal");
            }
        }

        [DataMember]
        public bool IsDefaultRootConnection
        {
            get { return _isDefaultRootConnection; }
            set
            {
                if (_isDefaultRootConnection == value) return;

                _isDefaultRootConnection = value;
                OnPropertyChanged("IsDefaultRootConnection");
            }
        }

        #endregion // Properties

        #region Methods

        public LanguageExportGraphConnection CloneEdge()
        {
            // Reuses the current endpoints and keeps the Guid, because retainGuid defaults to
            // true.
            return CloneEdgeTo(Source, Target);
        }

        public LanguageExportGraphConnection CloneEdgeTo(CodeBlock source, CodeBlock target, bool retainGuid = true)
        {
            var edgeClone = new LanguageExportGraphConnection(source, target, Identity.Clone(retainGuid))
            {
                Ordinal = Ordinal,
                IsDefaultRootConnection = IsDefaultRootConnection
            };

            // Extension properties are copied only when this edge has any.
            if (IsExtended)
                CloneExtensionPropertiesTo(edgeClone);

            return edgeClone;
        }

        #endregion // Methods

        #region Fields

        private CodeBlock _source;
        private CodeBlock _target;
        /// <summary>
        /// Ordinal starts at -1 until a value is assigned.
        /// </summary>
        private int _ordinal = -1;
        private bool _isDefaultRootConnection;

        #endregion // Fields
    }
}
