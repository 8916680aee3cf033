/*
 * Models a directed link between two actions in a procedure graph, which fires either
 * unconditionally or only when its evaluable settings evaluate true. Each settable property raises
 * a change notification only when the value really changes, and edge type, settings and the
 * enabled flag also announce `IsExecutable` because it is computed from them. The constructors
 * chain: the evaluable overload wraps its arguments in `EvaluableEdgeSettings`, and the settings
 * overload runs the basic constructor first (unconditional type, optional derived alias) and then
 * picks the type from the settings. Cloning goes through `CloneEdgeTo`, which copies identity,
 * settings, ordinal, root flag and extension properties onto new endpoints.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Logic;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using Action = RENDALOR.Procedures.Actions.Action;
using RENDALOR.Linguistics.Export;
using RENDALOR.Linguistics.Import;
using QuikGraph;

namespace RENDALOR.Procedures
{
    /// <summary>
    /// Implementing QuikGraph's `IEdge&lt;Action&gt;` through `Source` and `Target` lets these
    /// edges be used directly in QuikGraph graphs and algorithms.
    /// </summary>
    [DataContract]
    public class ProcedureEdge : Extensible, IGraphConnection<Action, ProcedureEdge>, IProcedureEntity, ITranslatable, IEdge<Action>
    {
        /// <summary>
        /// Gets the tail and target of the specified connection.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <param name="source">The source action.</param>
        /// <param name="target">The target action.</param>
        public static void GetProperties(ProcedureEdge edge, out Action source, out Action target)
        {
            // Out parameters must be assigned on every path, so a null edge yields two null
            // actions instead of throwing.
            source = null;
            target = null;
            if (edge != null)
            {
                source = edge.Source;
                target = edge.Target;
            }
        }

        private Action _source;
        private Action _target;
        private ProcedureEdgeType _edgeType;
        private EvaluableEdgeSettings _evaluationSettings;
        private CodeBlock _codeBlock;
        private Dictionary<string, RENDALOR_PropertyCodeBlockStore> _propertyCodeBlocks;
        /// <summary>
        /// New edges start enabled, so `IsExecutable` depends only on the edge type and condition
        /// until `Enabled` is cleared.
        /// </summary>
        private bool _enabled = true;
        /// <summary>
        /// Starts at -1 until an ordinal is assigned, and `ToString` then shows it as "[-1]".
        /// </summary>
        private int _ordinal = -1;
        private bool _isDefaultRootConnection;

        private ProcedureEdge()
        {
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="ProcedureEdge"/> class with the specified source and target action.
        /// </summary>
        /// <param name="source">The connection source.</param>
        /// <param name="target">The connection target.</param>
        /// <param name="identifier">The identifier.</param>
        public ProcedureEdge(Action source, Action target, Identifier identifier) : base (identifier)
        {
            // The fields are written directly, so constructing an edge raises no property-changed
            // notifications.
            _source = source;
            _target = target;

            // Every edge starts unconditional; only the settings constructor can switch it to
            // conditional afterwards.
            _edgeType = ProcedureEdgeType.Unconditional;

            // An alias is derived only when the edge has none and both actions have non-empty
            // aliases, e.g. "Pick" and "Place" give "Pick to Place".
            if (string.IsNullOrEmpty(Identity.Alias) && !string.IsNullOrEmpty(source.Identity?.Alias) && !string.IsNullOrEmpty(target.Identity?.Alias))
            {
                Identity.Alias = source.Identity.Alias + " to " + target.Identity.Alias;
            }
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="ProcedureEdge"/> class with the specified source and target action.
        /// </summary>
        /// <param name="source">The connection source.</param>
        /// <param name="target">The connection target.</param>
        /// <param name="identifier">The identifier.</param>
        /// <param name="evaluable">The evaluable.</param>
        /// <param name="repeat">Whether the connection repeats.</param>
        public ProcedureEdge(Action source, Action target, Identifier identifier, IEvaluable evaluable, bool repeat = false) : this (source, target, identifier, new EvaluableEdgeSettings(evaluable, repeat))
        {
        }

        internal ProcedureEdge(Action source, Action target, Identifier identifier, EvaluableEdgeSettings settings) : this(source, target, identifier)
        {
            _evaluationSettings = settings;
            // Conditional only when the settings and their expression are both non-null; passing
            // null settings leaves the edge unconditional.
            _edgeType = EvaluationSettings?.EvaluableExpression == null ? ProcedureEdgeType.Unconditional : ProcedureEdgeType.Conditional;
        }

        /// <summary>
        /// Gets the source action.
        /// </summary>
        [DataMember]
        public Action Source
        {
            get => _source;
            private set
            {
                // The equality check suppresses the notification when the same action is assigned
                // again.
                if (object.Equals(_source, value))
                    return;

                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        /// <summary>
        /// Gets the target action.
        /// </summary>
        [DataMember]
        public Action Target
        {
            get => _target;
            private set
            {
                if (object.Equals(_target, value))
                    return;

                _target = value;
                OnPropertyChanged(nameof(Target));
            }
        }

        /// <summary>
        /// Gets the edge type.
        /// </summary>
        [DataMember]
        public ProcedureEdgeType EdgeType
        {
            get => _edgeType;
            set
            {
                if (_edgeType == value)
                    return;

                _edgeType = value;
                // `IsExecutable` is derived from the edge type, so its listeners are notified
                // along with the type change.
                OnPropertyChanged(nameof(IsExecutable));
                OnPropertyChanged(nameof(EdgeType));
            }
        }

        /// <summary>
        /// Gets the conditional property settings.
        /// </summary>
        /// <value>A <see cref="EvaluableEdgeSettings"/> instance.</value>
        [DataMember]
        public EvaluableEdgeSettings EvaluationSettings
        {
            get => _evaluationSettings;
            set
            {
                if (_evaluationSettings == value)
                    return;

                _evaluationSettings = value;
                OnPropertyChanged(nameof(IsExecutable));
                OnPropertyChanged(nameof(EvaluationSettings));
                // `Repeat` and `IsExecutable` both read through the settings object, so replacing
                // it notifies both.
                OnPropertyChanged(nameof(Repeat));
            }
        }

        /// <summary>
        /// Without settings the edge never repeats.
        /// </summary>
        public bool Repeat => EvaluationSettings?.Repeat ?? false;

        [DataMember]
        internal bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;

                _enabled = value;
                OnPropertyChanged(nameof(IsExecutable));
                OnPropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// A disabled edge is never executable. For an unconditional edge the `||` short-circuits,
        /// so `Evaluate` is not called. A conditional edge re-evaluates its settings on every read,
        /// so the result can differ between reads.
        /// </summary>
        internal bool IsExecutable => Enabled && (EdgeType == ProcedureEdgeType.Unconditional || EvaluationSettings.Evaluate());

        #region TranslatableEntity Properties

        public CodeBlock CodeBlock
        {
            get => _codeBlock;
            set
            {
                if (object.Equals(_codeBlock, value))
                    return;

                _codeBlock = value;
                OnPropertyChanged(nameof(CodeBlock));
            }
        }

        public Dictionary<string, RENDALOR_PropertyCodeBlockStore> PropertyCodeBlocks
        {
            get => _propertyCodeBlocks;
            set
            {
                // `object.Equals` compares the dictionary reference, so changing entries inside
                // the same dictionary raises no notification.
                if (object.Equals(_propertyCodeBlocks, value))
                    return;

                _propertyCodeBlocks = value;
                OnPropertyChanged(nameof(PropertyCodeBlocks));
            }
        }

        #endregion

        /// <summary>
        /// Gets the ordinal.
        /// </summary>
        /// <value>An <see cref="Int32"/> value defining the edge order.</value>
        [DataMember]
        public int Ordinal
        {
            get => _ordinal;
            set
            {
                if (_ordinal == value)
                    return;

                _ordinal = value;
                OnPropertyChanged(nameof(Ordinal));
            }
        }

        [DataMember]
        public bool IsDefaultRootConnection
        {
            get => _isDefaultRootConnection;
            set
            {
                if (_isDefaultRootConnection == value)
                    return;

                _isDefaultRootConnection = value;
                OnPropertyChanged(nameof(IsDefaultRootConnection));
            }
        }

        public override string ToString()
        {
            // For example, ordinal 2 on a conditional edge gives "[2] if <settings> ", and on an
            // unconditional edge "[2] ", always with a trailing space.
            string ordinal = $@"[{Ordinal}]";
            string e = EdgeType == ProcedureEdgeType.Conditional ? $@" if {EvaluationSettings}" : "";
            return $@"{ordinal}{e} ";
        }

        public ProcedureEdge CloneEdge()
        {
            // Keeps both endpoints and, by the default of `CloneEdgeTo`, the identity's guid.
            return CloneEdgeTo(Source, Target);
        }

        public ProcedureEdge CloneEdgeTo(Action source, Action target, bool retainGuid = true)
        {
            // The clone receives the same settings instance, and the settings constructor
            // recomputes `EdgeType` from it, so a manually set type is not carried over.
            // `Enabled`, `CodeBlock` and `PropertyCodeBlocks` are not copied, so the clone starts
            // enabled and without code blocks.
            ProcedureEdge edge = new ProcedureEdge(source, target, Identity.Clone(retainGuid), EvaluationSettings)
            {
                IsDefaultRootConnection = IsDefaultRootConnection,
                Ordinal = Ordinal
            };

            // Extension properties are copied only when this edge actually carries any.
            if (IsExtended)
                CloneExtensionPropertiesTo(edge);

            return edge;
        }
    }
}
