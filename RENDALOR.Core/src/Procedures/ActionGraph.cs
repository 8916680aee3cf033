using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Procedures
{
    using Control;
    using Helpers;
    using Motion;
    using Objects;
    using Objects.Mechanisms;
    using Runtime;
    using RENDALOR.Motion.Planning;
    using RENDALOR.Motion.Settings;
    using RENDALOR.Procedures.Actions;
    using Resources = RENDALOR.Resources;

    /// <summary>
    /// Defines a <see cref="Procedure"/> that is built by a graph of <see cref="Actions.Action"/>s.
    /// </summary>
    public abstract class ActionGraph : Graphs.Graph<Actions.Action, ProcedureEdge, Procedure>
    {
        #region Fields

        private IControllableObject _actor;

        /// <summary>
        /// Gets whether the <see cref="ActionGraph"/> is solved or not.
        /// </summary>
        public abstract bool IsSolved { get; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionGraph"/> class.
        /// </summary>
        protected ActionGraph() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionGraph"/> class.
        /// </summary>
        /// <param name="root">The graph root representing the starting point of the structure to build.</param>
        /// <param name="identity">The <see cref="Identifier"/>.</param>
        protected ActionGraph(Action root, Identifier identity = null) : base(root)
        {
            // A missing root is replaced by an ActionSet named by the given identity, or by the
            // root alias when no identity is given.
            Root = root ?? new ActionSet(identity ?? new Identifier(Resources.Common.RootAlias), false);

            // backup, since "AddVertex" overwrites the default-value "Identity"
            IsContainmentCheckEnabled = false;
            // The containment check is turned off only while the root is inserted and then turned
            // back on, so later additions are checked again.
            AddVertex(Root);
            IsContainmentCheckEnabled = true;
            // Set after AddVertex so the graph takes the root's identity rather than the default
            // one that AddVertex writes.
            Identity = Root.Identity;
        }

        /// <summary>
        /// Gets or sets the robot that can be assigned to a graph.
        /// Entities of the <see cref="Actions.Command"/> type that are located in the graph will utilize the adapters of the robot.
        /// If no robot is assigned to the graph, the adapters that are located in the commands will have to be edited manually.
        /// </summary>
        public virtual IControllableObject Actor
        {
            get => _actor;
            protected set
            {
                // Raises PropertyChanged only on a real change, so setting the same actor again
                // notifies nobody.
                if (!Equals(_actor, value))
                {
                    _actor = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets whether parallel destinations, i.e. where <see cref="ProcedureEdge"/>s have the same source and target, with the same <see cref="ProcedureEdge.Condition"/> are allowed.
        /// </summary>
        protected override bool AllowsParallelDefaultEdges => true;

        /// <summary cref="Graph{TVertex, TEdge}.CreateDefaultEdge(TVertex, TVertex)"/>
        public override ProcedureEdge CreateDefaultEdge(Actions.Action source, Actions.Action target)
            => new ProcedureEdge(source, target, new Identifier(string.Empty));

        #region Overloads

        /// <summary>
        /// Clones the <see cref="ActionGraph"/>.
        /// </summary>
        /// <param name="cloneMotionSettings"><see cref="bool"/> that determines if motion-settings also should be cloned.<para/>
        /// If <see langword="false"/>, only one instance for each motion-settings will be used, even for commands that originally used another instance of the same. This can save a large amount of memory.</param>
        public ActionGraph Clone(bool cloneMotionSettings)
        {
            var clone = Clone();

            // assign unique settings for all motion-actions
            if (cloneMotionSettings)
                foreach (var motionAction in clone.Vertices.OfType<MotionAction>().ToList())
                    motionAction.MakeSettingsUnique(true);

            return clone;
        }

        /// <summary>
        /// Replaces <see cref="Reference"/>s of the <paramref name="motionActions"/> with the <paramref name="reference"/>.
        /// If the <paramref name="reference"/> is assigned to an <see cref="ActionGraph"/>, it must be either this instance or a <see cref="Parent"/> of it.
        /// </summary>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        /// <param name="motionActions">The <see cref="MotionAction"/>s whose references should be changed.</param>
        public void ReplaceReferences(Reference reference, IEnumerable<MotionAction> motionActions)
        {
            foreach (var ma in motionActions)
                ReplaceReferences(reference, ma);
        }

        /// <summary>
        /// Calls <see cref="ReplaceReferences(Reference, IEnumerable{MotionAction})"/> for all <see cref="MotionAction"/>s of this graph.
        /// </summary>
        /// <param name="parent">The <see cref="Actions.Action"/> on which <see cref="Parent"/> is based.</param>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        public void ReplaceReferences(Actions.Action parent, Reference reference) => ReplaceReferences(reference, GetAllVertexDescendants<MotionAction>(parent));

        /// <summary>
        /// Calls <see cref="ReplaceReferences(Reference, IEnumerable{MotionAction})"/> for all <see cref="MotionAction"/>s of this graph that meet the criteria.
        /// </summary>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        /// <param name="aliasIncludeWildCards">Enables the use of asterisk ("*") <paramref name="motionActionAlias"/> to include all indexed objects of another object in the comparison.<para/>
        /// E.g. if the alias "c*" is used, the <see cref="Alias"/> of a <see cref="Module"/> "c" with 2 <see cref="Unit"/>s having the <see cref="Alias"/>es "c.0" and "c.1" will be considered a match.</param>
        /// <param name="motionActionAlias">The <see cref="Alias"/>es of the <see cref="MotionAction"/>s to modify.</param>
        public void ReplaceReferences(Reference reference, bool aliasIncludeWildCards, params string[] motionActionAlias)
        {
            IEnumerable<MotionAction> motionActions;
            if (!aliasIncludeWildCards)
                motionActions = Vertices.OfType<MotionAction>().Where(x => motionActionAlias.Contains(x.Identity.Alias));
            else
                motionActions = Vertices.OfType<MotionAction>().Where(a => motionActionAlias.Any(e => a.Identity.Alias.Matches(e, true)));

            ReplaceReferences(reference, motionActions);
        }

        /// <summary>
        /// Calls <see cref="ReplaceReferences(Reference, IEnumerable{MotionAction})"/> for all <see cref="MotionAction"/>s of this graph that meet the criteria.
        /// </summary>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        /// <param name="motionActionAlias">The <see cref="Alias"/>es of the <see cref="MotionAction"/>s to modify.</param>
        public void ReplaceReferences(Reference reference, params string[] motionActionAlias)
        {
            var motionActions = Vertices.OfType<MotionAction>().Where(x => motionActionAlias.Contains(x.Identity.Alias));
            ReplaceReferences(reference, motionActions);
        }

        /// <summary>
        /// Calls <see cref="ReplaceReferences(Reference, IEnumerable{MotionAction})"/> for the <see cref="MotionAction"/> that meets the criteria.
        /// </summary>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        /// <param name="motionActionIdentity">The <see cref="Identity"/> of the <see cref="MotionAction"/> to modify.</param>
        public void ReplaceReferences(Reference reference, Identifier motionActionIdentity)
        {
            var motionActions = Vertices.OfType<MotionAction>().Where(x => x.Identity.Equals(motionActionIdentity));
            ReplaceReferences(reference, motionActions);
        }

        /// <summary>
        /// Calls <see cref="ReplaceReferences(Reference, IEnumerable{MotionAction})"/> for all <see cref="MotionAction"/>s of this graph that meet the criteria.
        /// </summary>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        /// <param name="existingReference">The current <see cref="Reference"/> that is replaced by the <paramref name="reference"/>.</param>
        public void ReplaceReferences(Reference reference, Reference existingReference)
        {
            // Matches only targets whose Cartesian host equals the given reference. Any null along
            // the chain counts as no match, so operation-space targets without a host are never
            // selected.
            var motionActions = Vertices.OfType<MotionAction>().Where(x => x.Settings?.Target?.Frame?.CartesianFrame?.Host?.Equals(existingReference) ?? false);
            ReplaceReferences(reference, motionActions);
        }

        /// <summary>
        /// Calls <see cref="ReplaceReferences(Reference, IEnumerable{MotionAction})"/> for all <see cref="MotionAction"/>s of this graph that meet the criteria.
        /// </summary>
        /// <param name="parent">The <see cref="Actions.Action"/> on which <see cref="Parent"/> is based.</param>
        /// <param name="reference">The new <see cref="Reference"/>.</param>
        /// <param name="existingReference">The current <see cref="Reference"/> that is replaced by the <paramref name="reference"/>.</param>
        public void ReplaceReferences(Actions.Action parent, Reference reference, Reference existingReference)
        {
            var motionActions = GetAllVertexDescendants<MotionAction>(parent).Where(x => x.Settings?.Target?.Frame?.CartesianFrame?.Host?.Equals(existingReference) ?? false);
            ReplaceReferences(reference, motionActions);
        }

        public void ReplaceReferences(Reference reference, MotionAction motionAction)
        {
            // Only the Cartesian part of the target frame is rebuilt. A target without a Cartesian
            // frame is left as it is, and the method returns without an error. Missing Settings or
            // Target are treated the same way.
            if (motionAction.Settings?.Target?.Frame?.CartesianFrame is null)
                return;

            var frame = motionAction.Settings.Target.Frame;

            // either a Host exists or ReferenceFrame is OperationSpace (and thus has no Host)
            // in the latter case, no Reference needed and thus the Target is only 'moved' to another Reference
            frame.CartesianFrame = new Spatial.ReferencedFrame(reference, frame.CartesianFrame.Frame, false);
        }

        #region AssignActor

        /// <summary>
        /// Assigns an <see cref="IControllableObject"/> to the <see cref="ActionGraph"/>. The <see cref="IControllableObject"/> is used by all <see cref="MotionAction"/>s that don't already have one.
        /// </summary>
        /// <param name="actor">The <see cref="IControllableObject"/> to assign.</param>
        /// <param name="overwrite">Determines if <see cref="IControllableObject"/> that are already assigned to commands should be overwritten or not.</param>
        /// <param name="fixSettings">Determines if missing properties of the <see cref="MotionSettings"/> should be completed to fit the <paramref name="actor"/>.</param>
        public void AssignActor(IControllableObject actor, bool overwrite = false, bool fixSettings = true)
        {
            Mechanism mechanism = null;
            if (actor is Mechanism m)
                mechanism = m;

            Actor = actor;
            // An actor that is not a Mechanism is still stored on the graph, but no motion action
            // is touched and no settings are completed.
            if (mechanism is null)
                return;

            // The filter is lazy and only runs in the loop below. With overwrite, every action
            // with settings is picked, even one already using this mechanism. Without overwrite,
            // only actions whose actor is null are picked, so existing actors are kept.
            var motionActions = Vertices.OfType<MotionAction>().Where(ma =>
            {
                // checks whether the ActionGraph.Mechanism should be overwritten
                if (overwrite)
                    return ma.Settings != null;

                // checks whether the MotionAction.Mechanism is null
                if (ma.Actor is null)
                    return true;

                // An action that already has an actor keeps it.
                return false;
            });

            foreach (var ma in motionActions)
            {
                ma.Actor = mechanism;

                if (!fixSettings || ma.Settings is null)
                    continue;

                // Missing speed and acceleration settings come from the global defaults before
                // their joint values are filled in, because the joint blocks below dereference
                // these objects.
                if (ma.Settings.SpeedSettings is null)
                    ma.Settings.SpeedSettings = DefaultSettings.Get<SpeedSettings>();

                if (ma.Settings.AccelerationSettings is null)
                    ma.Settings.AccelerationSettings = DefaultSettings.Get<AccelerationSettings>();

                // create JointSpeeds-object
                if (ma.Settings.SpeedSettings.JointSpeeds is null)
                {
                    // Sized from the newly assigned actor's active joints, then set to the maximum
                    // so that an unset speed means full joint speed.
                    ma.Settings.SpeedSettings.JointSpeeds = new JointSpeeds(ma.Actor.ActiveJoints, null, true);
                    ma.Settings.SpeedSettings.JointSpeeds.SetToMax();
                }

                // create JointAcceleration-object
                if (ma.Settings.AccelerationSettings.JointAccelerations is null)
                {
                    ma.Settings.AccelerationSettings.JointAccelerations = new JointAccelerations(ma.Actor.ActiveJoints, null, true);
                    ma.Settings.AccelerationSettings.JointAccelerations.SetToMax();
                }

                // set JointAccelerations from the default joint settings
                if (ma.Settings.AccelerationSettings.JointAccelerations.Maximum.All(v => v.AlmostEqual(0)))
                {
                    var jointSettings = DefaultSettings.Get<JointSettings>(false);
                    for (var i = 0; i < ma.Settings.AccelerationSettings.JointAccelerations.Count; i++)
                    {
                        Units.IJointAcceleration jointAcceleration;
                        // Any joint that is not revolute takes the prismatic default, so other
                        // joint types fall through to the prismatic range.
                        if (ma.Settings.AccelerationSettings.JointAccelerations.JointTypes[i] == Objects.JointType.Revolute)
                            jointAcceleration = jointSettings?.RevoluteJointAcceleration;
                        else
                            jointAcceleration = jointSettings?.PrismaticJointAcceleration;

                        // jointSettings comes from a null-conditional lookup, so a missing
                        // JointSettings default leaves jointAcceleration null and this line
                        // throws.
                        ma.Settings.AccelerationSettings.JointAccelerations.Maximum[i] = jointAcceleration.Range.Max.Value;
                        ma.Settings.AccelerationSettings.JointAccelerations.Minimum[i] = jointAcceleration.Range.Min.Value;
                    }

                    // Runs only after both Minimum and Maximum are filled for every joint, so the
                    // current value is set from the new limits and not from the zeros.
                    ma.Settings.AccelerationSettings.JointAccelerations.SetToMax();
                }

                // Speed or acceleration may have changed, so planning for this action is reset
                // back to PrimitiveGeometry; this and the ChangedItems entry happen even when
                // fixSettings is false.
                ma.ExpirePlanning(PlanningStep.PrimitiveGeometry);
                ChangedItems.Add(ma);
            }
        }

        #endregion

        /// <summary>
        /// Gets the <see cref="PlanningStep"/> of the actions of the <see cref="Vertices"/>.
        /// </summary>
        /// <param name="threshold">The lowest possible result.</param>
        internal PlanningStep GetCurrentPlanningStatus(PlanningStep threshold = PlanningStep.PrimitiveGeometry)
            => GetCurrentPlanningStatus(Vertices, threshold);

        /// <summary>
        /// Gets the <see cref="PlanningStep"/> of the specified <paramref name="actions"/>.
        /// </summary>
        /// <param name="actions">The <see cref="IEnumerable{T}"/> of <see cref="Actions.Action"/> to test.</param>
        /// <param name="threshold">The lowest possible result.</param>
        internal static PlanningStep GetCurrentPlanningStatus(IEnumerable<Actions.Action> actions, PlanningStep threshold = PlanningStep.PrimitiveGeometry)
        {
            // Starts at Complete and lowers to the least advanced status found. It returns early
            // once the result is at or below the threshold, because nothing lower matters to the
            // caller. With no actions, the result is Complete.
            var s = PlanningStep.Complete;
            foreach (var a in actions)
            {
                if (a.PlanningStatus < s)
                {
                    s = a.PlanningStatus;
                    if (s <= threshold)
                        return s;
                }
            }

            return s;
        }

        /// <summary>
        /// Gets the <see cref="PlanningStep"/> of the actions of the <see cref="Vertices"/>.
        /// </summary>
        /// <param name="maxChanges">The maximum percantage (between 0 and 1) of actions that can have the <see cref="PlanningStep.Unplanned"/> state.</param>
        internal PlanningStep GetCurrentPlanningStatus(double maxChanges)
            => GetCurrentPlanningStatus(Vertices, VertexCount, maxChanges);

        /// <summary>
        /// Gets the <see cref="PlanningStep"/> of the specified <paramref name="actions"/>.
        /// </summary>
        /// <param name="actions">The <see cref="IEnumerable{T}"/> of <see cref="Actions.Action"/> to test.</param>
        /// <param name="actionsCount">The count of <paramref name="actions"/>; prevents re-enumeration.</param>
        /// <param name="maxChanges">The maximum percantage (between 0 and 1) of actions that can have the <see cref="PlanningStep.Unplanned"/> state.</param>
        internal static PlanningStep GetCurrentPlanningStatus(IEnumerable<Actions.Action> actions, int actionsCount, double maxChanges)
        {
            var s = PlanningStep.Complete;
            var changes = 0;

            foreach (var a in actions)
            {
                if (a.PlanningStatus < s)
                    s = a.PlanningStatus;
                // Counts only actions below Unplanned; an action that is exactly Unplanned does
                // not count.
                if (a.PlanningStatus < PlanningStep.Unplanned) // meaning changes, that must be accounted for
                    changes++;
            }

            // With 10 actions, 3 counted and maxChanges 0.25, the ratio is 0.3, so the result is
            // forced to Unplanned. If actionsCount is 0, the ratio is NaN or infinity, so a zero
            // count never forces Unplanned when changes is also 0.
            if ((double)changes / actionsCount > maxChanges)
                s = PlanningStep.Unplanned;

            return s;
        }

        #endregion

        #region Overwrites

        ///<inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A second call while disposal is already under way returns at once, so the base
                // dispose is not entered twice. When disposing is false, nothing is released here,
                // not even the base.
                if (IsBeingDisposed)
                    return;

                // Clearing the actor through the property raises PropertyChanged before the base
                // dispose runs.
                Actor = null;
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
