using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using RENDALOR.Alerts;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion.Planning;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using System.Runtime.Serialization;
using RENDALOR.Units.Time;
using Time = RENDALOR.Units.Time;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Provides a base class for any executable action a <see cref="Procedure"/> might take.
    /// </summary>
    [DataContract]
    public abstract class Action : Extensible, IGraphItem<Action>, ICloneable<Action>, IEquatable<Action>, IExecutable, IProcedureEntity, IAction, ITranslatable
    {
        #region Instance Members

        private string _description;

        private PlanningStep _planningStatus;

        private List<Alert> _notifications;

        private bool _nonRenderable;

        private Time.s _startTime;

        private bool _isExecutionComplete;

        private CodeBlock _codeBlock;

        private Dictionary<string, RENDALOR_PropertyCodeBlockStore> _propertyCodeBlocks;

        private CodeBlock _preRenderContent;

        private ProcedureTemplate _renderContentOverride;

        private CodeBlock _postRenderContent;

        /// <summary>
        /// Provides a <see langword="string"/> propagated to all <see cref="RENDALOR_Action"/> serializations 
        /// indicating the properties <see cref="Type"/> of the allocated <see cref="Action"/>.
        /// </summary>
        /// <value>The type alias.</value>
        public abstract string TypeAlias { get; }

        /// <summary>
        /// Indicates whether or not the action has been planned.
        /// </summary>
        /// <value><c>true</c> if this instance is solved; otherwise, <c>false</c>.</value>
        public virtual bool IsSolved => PlanningStatus == PlanningStep.Complete;

        /// <summary>
        /// Gets a value indicating whether this instance has been executed.
        /// </summary>
        /// <value><c>true</c> if this instance is executed; otherwise, <c>false</c>.</value>
        public bool IsExecutionComplete
        {
            get => _isExecutionComplete;
            protected set
            {
                // Unchanged values return early, so listeners are notified only on real
                // transitions.
                if (_isExecutionComplete == value)
                    return;

                _isExecutionComplete = value;
                OnPropertyChanged(nameof(IsExecutionComplete));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="CodeBlock"/> generated during the 
        /// <see cref="Procedure"/> render phase.
        /// </summary>
        /// <value>The code block.</value>
        public CodeBlock CodeBlock
        {
            // Not a [DataMember], so it is not carried by DataContract serialization; it is filled
            // again in the render phase.
            get => _codeBlock;
            set
            {
                if (Equals(_codeBlock, value))
                    return;

                _codeBlock = value;
                OnPropertyChanged(nameof(CodeBlock));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="CodeBlock"/> dictionary generated during the 
        /// <see cref="Procedure"/> render phase.
        /// A complimentary <see cref="CodeBlock"/> is generated for every
        /// <see cref="Property"/> rendered on the <see cref="CodeBlock"/>
        /// </summary>
        /// <value>The property code blocks.</value>
        public Dictionary<string, RENDALOR_PropertyCodeBlockStore> PropertyCodeBlocks
        {
            get => _propertyCodeBlocks;
            set
            {
                // Equals on a Dictionary compares references, so filling the same instance in
                // place raises no notification.
                if (Equals(_propertyCodeBlocks, value))
                    return;

                _propertyCodeBlocks = value;
                OnPropertyChanged(nameof(PropertyCodeBlocks));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="CodeBlock"/> rendered before this <see cref="Action"/>.
        /// </summary>
        /// <value>The pre-render content.</value>
        [DataMember]
        public CodeBlock PreRenderContent
        {
            get => _preRenderContent;
            set
            {
                if (Equals(_preRenderContent, value))
                    return;

                _preRenderContent = value;
                OnPropertyChanged(nameof(PreRenderContent));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ProcedureTemplate"/> overriding the rendered content
        /// of this <see cref="Action"/>.
        /// </summary>
        /// <value>The render content override.</value>
        [DataMember]
        public ProcedureTemplate RenderContentOverride
        {
            get => _renderContentOverride;
            set
            {
                if (Equals(_renderContentOverride, value))
                    return;

                _renderContentOverride = value;
                OnPropertyChanged(nameof(RenderContentOverride));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="CodeBlock"/> rendered after this <see cref="Action"/>.
        /// </summary>
        /// <value>The post-render content.</value>
        [DataMember]
        public CodeBlock PostRenderContent
        {
            get => _postRenderContent;
            set
            {
                if (Equals(_postRenderContent, value))
                    return;

                _postRenderContent = value;
                OnPropertyChanged(nameof(PostRenderContent));
            }
        }

        #endregion

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>The copied <see cref="Action"/>.</returns>
        public abstract Action Clone();

        /// <summary>
        /// Invokes this instance.
        /// </summary>
        /// <returns>A value indicating if the <see cref="Action"/> succeeded.</returns>
        public abstract bool Execute(ProcedureExecutorBase executor);

        /// <summary>
        /// Defines a user extensible method that deriving classes can implement to provide
        /// information when constructing a graph representation of <see cref="Procedure"/>s. 
        /// <para>
        /// This method will construct default behavior if the value of a <see cref="Description"/> is 
        /// <see cref="string.Empty"/>.
        /// </para>
        /// </summary>
        public abstract string GetDescription();

        /// <summary>
        /// Initializes the planning for this instance.
        /// </summary>
        public abstract void InitializePlanning(ProcedureSolverBase solver);

        #region Constructors

        /// <summary>
        /// Parameterless constructor used by Newtonsoft.Json when deserializing; the [DataMember]
        /// properties are then assigned through their setters.
        /// </summary>
        [JsonConstructor]
        protected Action()
        {
        }

        protected Action(string alias) : base(alias) { }

        protected Action(Identifier identifier) : base(identifier) { }

        protected Action(Procedure procedure, Action parent, string alias = null) : this(alias)
        {
            // Registers the new action in the procedure graph under the given parent, so the
            // procedure must not be null.
            procedure.AddSubVertex(this, parent, false);
        }

        protected Action(Action clonee, bool keepIdentity = false) : base(clonee, keepIdentity)
        {
            // The three render-content members are cloned so the copy can be edited without
            // touching the source. Planning, execution state, start time and generated code blocks
            // are not set here and start at their defaults in the copy.
            _preRenderContent = clonee.PreRenderContent?.Clone();
            _renderContentOverride = clonee.RenderContentOverride?.Clone();
            _postRenderContent = clonee.PostRenderContent?.Clone();
            _description = clonee._description;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Provides a default implementation for Action descriptions.
        /// <para>
        /// Setting this value to null / empty uses GetDescription()
        /// </para>
        /// </summary>
        [DataMember]
        public virtual string Description
        {
            // A null field means no custom text is set, so the getter falls back to
            // GetDescription() and never returns null unless that override does.
            get => _description ?? GetDescription();
            set
            {
                // Ordinal comparison, so a value differing only in case or culture still counts as
                // a change and raises a notification.
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                _description = value;
                OnPropertyChanged(nameof(Description));

                // An empty string is normalized to null so the getter falls back to
                // GetDescription(). Setting "" while a custom text is held raises Description
                // twice: once for "", once for null.
                if (string.IsNullOrEmpty(_description))
                {
                    _description = null;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the state of planning.
        /// </summary>
        public PlanningStep PlanningStatus
        {
            get => _planningStatus;
            internal set
            {
                if (_planningStatus == value)
                    return;

                _planningStatus = value;
                // IsSolved is derived from PlanningStatus, so it is notified on every status
                // change.
                OnPropertyChanged(nameof(IsSolved));
                OnPropertyChanged(nameof(PlanningStatus));
            }
        }

        /// <summary>
        /// Observable populated by asynchronous runtime events to provide user feedback.
        /// <para>Note: <see cref="DataContainer"/>s are exempt from permeating notifications upwards</para>
        /// </summary>
        /// <value>The notifications.</value>
        public virtual List<Alert> Notifications
        {
            get => _notifications;
            set
            {
                if (Equals(_notifications, value))
                    return;

                _notifications = value;
                // NotificationLevel is derived from this list. Only replacing the list raises
                // these notifications; adding or removing alerts in place does not.
                OnPropertyChanged(nameof(NotificationLevel));
                OnPropertyChanged(nameof(Notifications));
            }
        }

        /// <summary>
        /// Provides the status of the <see cref="Action"/> supplementing 
        /// <see cref="IsSolved"/> and <see cref="PlanningStatus"/>.
        /// </summary>
        /// <value>The highest notification level.</value>
        public virtual AlertLevel NotificationLevel => Notifications?.GetHighestNotificationSeverity() ?? AlertLevel.None;

        internal bool NonRenderable
        {
            get => _nonRenderable;
            set
            {
                if (_nonRenderable == value)
                    return;

                _nonRenderable = value;
                OnPropertyChanged(nameof(NonRenderable));
            }
        }

        /// <summary>
        /// Provides the start time of the <see cref="Action"/> in seconds.
        /// </summary>
        /// <value>The start time.</value>
        public Time.s StartTime
        {
            get => _startTime;
            set
            {
                if (_startTime == value)
                    return;

                _startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets planning for this instance.
        /// </summary>
        public virtual void ResetPlanning()
        {
            PlanningStatus = PlanningStep.Unplanned;
        }

        /// <summary>
        /// Expires planning for this instance.
        /// </summary>
        public virtual void ExpirePlanning(PlanningStep step = PlanningStep.PrimitiveGeometry)
        {
            // Nothing to expire when the requested stage is above the current status, because
            // planning has not reached it yet.
            if (step > PlanningStatus)
                return;

            // Drops the status to the stage just before the expired one, so that stage and every
            // later one must be planned again. Unplanned is kept as is rather than stepping below
            // the lowest stage.
            PlanningStatus = step == PlanningStep.Unplanned
                ? PlanningStep.Unplanned
                : step - 1;
        }

        /// <summary>
        /// Initializes the execution.
        /// </summary>
        public virtual void InitializeExecution()
        {
            IsExecutionComplete = false;
        }

        /// <summary>
        /// Resets the execution.
        /// </summary>
        public virtual void ResetExecution()
        {
            // Goes through InitializeExecution so that any override of it also applies on reset.
            InitializeExecution();
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A non-Action argument becomes null here, and the comparison then goes to the typed
            // overload.
            return Equals(obj as Action);
        }

        /// <inheritdoc />
        public bool Equals(Action other)
        {
            // Identity comparison is left entirely to Extensible; no Action-specific state takes
            // part.
            return base.Equals(other);
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            // At most two parts, the alias name and the description. Either is left out when
            // empty, so no stray separator appears.
            List<string> strings = new List<string>(2);

            var name = this.ToStringFromAlias(TypeAlias, true);
            if (!string.IsNullOrEmpty(name))
                strings.Add(name);

            // Reads the property, so an action without a custom text shows GetDescription() here.
            var description = Description;
            if (!string.IsNullOrEmpty(description))
                strings.Add(description);

            // With both parts present the result is the name, then the separator resource, then
            // the description.
            return string.Join(Resources.Messages.ActionStringSeparator, strings);
        }

        #endregion
    }
}
