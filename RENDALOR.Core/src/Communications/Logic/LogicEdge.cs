namespace RENDALOR.Communications.Logic
{
    using RENDALOR.Extensibility;
    using RENDALOR.Graphs;
    using RENDALOR.Procedures;
    using Newtonsoft.Json;
    using QuikGraph;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    ///   An edge of a logic graph connecting a source logic node to a
    ///   target logic node, optionally guarded by evaluation settings.
    /// </summary>
    [DataContract]
    public class LogicEdge :
        Extensible,
        IGraphConnection<ILogicNode, LogicEdge>,
        IEquatable<LogicEdge>
    {
        /// <summary>
        /// Stays -1 until an ordinal is assigned.
        /// </summary>
        private Int32 orderingIndex = -1;

        private ILogicNode source;
        private ILogicNode target;
        private Boolean isDefaultRootEdge = false;
        private EvaluableEdgeSettings settings = null;
        private Boolean enabled = true;

        /// <summary>
        ///   Constructs a LogicEdge.
        /// </summary>
        ///
        [JsonConstructor]
        protected LogicEdge()
            : base()
        {
            // NO-op
        }

        /// <summary>
        ///   Constructs a LogicEdge.
        /// </summary>
        ///
        public LogicEdge(ILogicNode source, ILogicNode target,
            Identifier identifier)
            : base(identifier)
        {
            this.source = source;
            this.target = target;
        }

        /// <summary>
        ///   Constructs a LogicEdge.
        /// </summary>
        ///
        public LogicEdge(ILogicNode source, ILogicNode target,
            Identifier identifier, EvaluableEdgeSettings settings)
            : this(source, target, identifier)
        {
            this.source = source;
            this.target = target;
            // Non-null settings make this edge conditional.
            this.settings = settings;
        }

        /// <summary>
        ///   Copies a LogicEdge.
        /// </summary>
        ///
        protected LogicEdge(LogicEdge clonee)
            : base(clonee, false)
        {
            this.source = clonee.Source;
            this.target = clonee.Target;
            // Settings are cloned so the copy does not share a mutable condition with the
            // original; the nodes themselves are shared by reference.
            this.settings = clonee?.EvaluationSettings?.Clone()
                as EvaluableEdgeSettings;
        }

        /// <summary>
        ///   Gets or sets the edge's source node.
        /// </summary>
        ///
        [DataMember]
        public ILogicNode Source
        {
            get { return this.source; }
            private set
            {
                // Object.Equals handles null on either side, so clearing an already null node
                // raises no notification.
                if (Object.Equals(this.source, value))
                {
                    return;
                }

                this.source = value;
                this.OnPropertyChanged(nameof(this.Source));
            }
        }

        /// <summary>
        ///   Gets or sets the edge's target node.
        /// </summary>
        ///
        [DataMember]
        public ILogicNode Target
        {
            get { return this.target; }
            private set
            {
                if (Object.Equals(this.target, value))
                {
                    return;
                }

                this.target = value;
                this.OnPropertyChanged(nameof(this.Target));
            }
        }

        /// <summary>
        ///   Gets the edge's execution type.
        /// </summary>
        ///
        public ProcedureEdgeType EdgeType
        {
            get
            {
                // The edge type is not stored; it follows from whether settings are present, so
                // clearing the settings makes the edge unconditional.
                return this.EvaluationSettings == null ?
                    ProcedureEdgeType.Unconditional :
                    ProcedureEdgeType.Conditional;
            }
        }

        /// <summary>
        ///   Gets or sets the edge's evaluation method.
        /// </summary>
        ///
        [DataMember]
        public EvaluableEdgeSettings EvaluationSettings
        {
            get { return this.settings; }
            set
            {
                // Assigning the same settings again raises no notifications.
                if (this.settings == value)
                {
                    return;
                }

                this.settings = value;
                // EdgeType and IsExecutable are derived from the settings, so bindings on them are
                // notified along with the settings themselves.
                this.OnPropertyChanged(nameof(this.EdgeType));
                this.OnPropertyChanged(nameof(this.IsExecutable));
                this.OnPropertyChanged(nameof(this.EvaluationSettings));
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this <see cref="LogicEdge"/> is executable.
        /// </summary>
        /// <value><c>true</c> if this <see cref="LogicEdge"/> is executable; otherwise, <c>false</c>.</value>
        internal Boolean IsExecutable
        {
            get
            {
                // Evaluate runs on every read of this property, and only for an enabled
                // conditional edge; the short-circuit also means it is never reached with null
                // settings, since Conditional implies non-null settings.
                return this.Enabled &&
                    (this.EdgeType != ProcedureEdgeType.Conditional ||
                    this.EvaluationSettings.Evaluate());
            }
        }

        /// <summary>
        ///   Gets or sets the edge's ordering index.
        /// </summary>
        ///
        [DataMember]
        public Int32 Ordinal
        {
            get { return this.orderingIndex; }
            set
            {
                // The change event fires only when the value actually changes.
                if (this.orderingIndex == value)
                {
                    return;
                }

                this.orderingIndex = value;
                this.OnPropertyChanged(nameof(this.Ordinal));
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether this edge is the
        ///   procedure's default root edge.
        /// </summary>
        ///
        /// <value>
        ///   <c>true</c> if this instance is default root edge; otherwise,
        ///   <c>false</c>.
        /// </value>
        ///
        [DataMember]
        public Boolean IsDefaultRootConnection
        {
            get { return this.isDefaultRootEdge; }
            set
            {
                if (this.isDefaultRootEdge == value)
                {
                    return;
                }

                this.isDefaultRootEdge = value;
                this.OnPropertyChanged(nameof(this.IsDefaultRootConnection));
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether this <see cref="LogicEdge" />
        ///   is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        [DataMember]
        public Boolean Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled == value)
                {
                    return;
                }

                this.enabled = value;
                // IsExecutable depends on Enabled, so it is notified as well.
                this.OnPropertyChanged(nameof(this.IsExecutable));
                this.OnPropertyChanged(nameof(this.Enabled));
            }
        }

        /// <summary>
        ///   Executes this instance within the specified Logic Graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public void Execute(LogicGraph graph)
        {
            // A disabled edge, or one whose condition evaluates false, does nothing; the target is
            // not run.
            if (!this.IsExecutable)
            {
                return;
            }

            // Target must be set by now; the edge only forwards execution and adds no state of its
            // own.
            this.Target.Execute(graph);
        }

        /// <summary>
        ///   Clones this edge with its current source and target.
        /// </summary>
        /// <returns>The cloned edge.</returns>
        public LogicEdge CloneEdge()
        {
            // The identity keeps its GUID, because retainGuid defaults to true.
            return this.CloneEdgeTo(this.Source, this.Target);
        }

        /// <summary>
        ///   Clones this edge to the new source and target.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="retainGuid">If <c>true</c>, retain GUID; otherwise,
        /// <c>false</c> </param>
        /// <returns>The cloned edge.</returns>
        public LogicEdge CloneEdgeTo(ILogicNode source, ILogicNode target,
            Boolean retainGuid = true)
        {
            // Only identity and extension properties carry over: the clone starts with no
            // evaluation settings, enabled, Ordinal -1 and not the default root.
            LogicEdge clone = new LogicEdge(source, target,
                this.Identity.Clone(retainGuid));

            this.CloneExtensionPropertiesTo(clone);
            return clone;
        }

        /// <summary>
        ///   Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        ///   true if the current object is equal to the <paramref name="other" /> parameter;
        ///   otherwise, false.
        /// </returns>
        public override Boolean Equals(Object other)
        {
            // Any object that is not a LogicEdge becomes null here and is handled by the typed
            // overload.
            return this.Equals(other as LogicEdge);
        }

        /// <summary>
        ///   Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        ///   true if the current object is equal to the <paramref name="other" /> parameter;
        ///   otherwise, false.
        /// </returns>
        public Boolean Equals(LogicEdge other)
        {
            // Equality is left to the base type; source, target, settings and ordinal are not
            // compared here.
            return base.Equals(other);
        }
    }
}
