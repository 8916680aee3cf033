/*
 * Builds motion actions that carry force control settings along with their motion settings. The
 * static Create spreads lists of motion, force and sync settings over a list of targets, where
 * each list holds either one shared entry or one entry per target. It clones the settings for each
 * target. It then reuses a matching force control action that already sits under the given
 * procedure's root, or makes a new one. The actions become root-linked children of a new
 * Procedure, which replaces the passed-in instance through the ref parameter.
 */
using RENDALOR.Alerts;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Units;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class ForceControlMotionAction : MotionAction
    {
        private const string ForceMoveSet = "12AFA3C3-BE9F-4382-9DA0-1DADF2F0C829";

        #region Constructors

        // Create & Build
        public new static void Create
        (
            [Cached(true), Hidden] ref Procedure instance,
            [Default(null)] string alias,
            List<Target> target,
            [Default(null)] List<MotionSettings> motionSettings,
            List<ForceControlSettings> forceSettings,
            [Default(null)] List<SyncSettings> sync,
            [Rendered] out Procedure action
        )
        {
            // Number of targets.
            var numTargets = target.Count;
            // A null sync list becomes one shared null entry, so every target gets null sync
            // settings and passes the count check below.
            if (sync is null) sync = new List<SyncSettings>() { null };
            var numSync = sync.Count;

            // Retrieve and fill missing arguments.
            if (motionSettings == null) motionSettings = new List<MotionSettings>() { RENDALOR.Runtime.DefaultSettings.Get<MotionSettings>(true) ?? throw new CorruptedApiAlert(AlertLevel.Error, "Default motion settings retrieval failed.", "The default value is null.")};

            var numMotions = motionSettings.Count;
            // With 3 targets, 1 or 3 motion settings pass and 2 throws; the sync check below uses
            // the same rule.
            if (numTargets != numMotions && numMotions != 1) throw new ArgumentInvalidAlert("Motion settings synchronization failed. Motion settings count must be 1 or match the number of targets.", "motion settings");
            if (numTargets != numSync && numSync != 1) throw new ArgumentInvalidAlert("Synchronization settings synchronization failed. Sync settings count must be 1 or match the number of targets.", "sync settings");

            var numForces = forceSettings.Count;
            // A force settings list with more than one entry must match the target count.
            if (numForces > 1 && numTargets != numForces) throw new ArgumentInvalidAlert("Force control settings synchronization failed. Force control settings count must be 1 or match the number of targets.", "force settings");

            // Find if a Force Control Sequence already exists
            List<ForceControlMotionAction> actions =
                instance?.OutVertices(instance.Root)
                    .OfType<ForceControlMotionAction>()
                    .ToList();
            // This list is null only when no instance was passed; every action is then built new.
            List<MotionSettings> sequenceMotionSettings = actions?.Select(a => a.Settings).ToList();
            bool hasSet = sequenceMotionSettings != null;
            // Holds the indices of existing actions already handed to a target, so no existing
            // action is reused twice.
            var used = new HashSet<int>();

            // Synchronize settings with targets and create actions.
            var actionsArray = new ForceControlMotionAction[numTargets];
            object o = new object();
            bool lockTaken = false;
            try
            {
                if (numMotions <= 1) Monitor.Enter(o, ref lockTaken);
                for (int i = 0; i < numTargets; i++)
                {
                    // Synchronise settings.
                    var mSettings = (i < numMotions) ? motionSettings[i] : motionSettings[numMotions - 1];
                    // An index past the end of a list falls back to its last entry. With one force
                    // setting, target 2 reads forceSettings[0].
                    var fSettings = (i < numForces) ? forceSettings[i] : forceSettings[numForces - 1];
                    var sSettings = (i < numSync) ? sync[i] : sync[numSync - 1];
                    var tTarget = target[i];

                    // The settings are cloned before the target, sync and identity are written, so
                    // shared entries are not changed and each target gets its own copy.
                    mSettings = (MotionSettings)mSettings.Clone();
                    mSettings.Target = tTarget;
                    mSettings.Sync = sSettings;
                    mSettings.Identity = new Identifier(string.IsNullOrEmpty(alias) ? tTarget.Identity.Alias : alias);
                    fSettings = (ForceControlSettings)fSettings.Clone();

                    if (hasSet)
                    {
                        // Find compatible force control action
                        int index = -1;
                        // When the counts line up, the existing action at the same position is
                        // tried first.
                        if (numTargets == sequenceMotionSettings.Count && !used.Contains(i) && mSettings.Equals(sequenceMotionSettings[i]))
                        {
                            index = i;
                        }
                        else
                        {
                            bool found = false;
                            while (!found)
                            {
                                // The search resumes just after the last candidate and skips
                                // indices already used; a negative result ends the search with no
                                // match.
                                index = MotionAction.TryFindMatch(numTargets, i, sequenceMotionSettings, mSettings, numSync, index + 1);
                                if (index < 0) break;

                                if (!used.Contains(index))
                                {
                                    found = true;
                                }
                            }
                        }

                        // A reused action keeps its own existing settings, and the clones made
                        // above for this target are dropped.
                        if (index > -1)
                        {
                            actionsArray[i] = actions[index];
                            used.Add(index);
                        }
                        else
                        {
                            actionsArray[i] = new ForceControlMotionAction(mSettings, fSettings, string.IsNullOrEmpty(alias) ? tTarget.Identity.Alias : alias);
                        }
                    }
                    else actionsArray[i] = new ForceControlMotionAction(mSettings, fSettings, string.IsNullOrEmpty(alias) ? tTarget.Identity.Alias : alias);
                }
            }
            catch (NullReferenceException) { throw new ArgumentNullException("Force control action creation failed: some targets or settings are null."); }
            finally
            {
                // The lock is released only if it was actually taken.
                if (numMotions <= 1 && lockTaken) Monitor.Exit(o);
            }

            // Create parent action.
            action = new Procedure((ActionSet)null, instance?.Identity) { Identity = { Alias = string.IsNullOrEmpty(alias) ? "Force Move" : alias }, IsContainmentCheckEnabled = false };
            // Actions are linked to the new procedure's root in target order.
            for (int a = 0; a < actionsArray.Length; a++)
            { 
                action.AddRootLinkedVertex(actionsArray[a], false);
            }
            // The containment check stays off while the children are linked and is turned back on
            // only after all of them are added.
            action.IsContainmentCheckEnabled = true;
            // The graph is updated against the previous instance before that instance is
            // overwritten.
            action.UpdateSimulationGraph(false, instance);
            // Handing the new procedure back through the ref parameter lets the next call look
            // under its root for actions to reuse.
            instance = action;
        }

        /// <summary>
        /// Internal JSON constructor. Do not use.
        /// </summary>
        [JsonConstructor]
        public ForceControlMotionAction(MotionSettings settings, ForceControlSettings forceSettings, string alias = default) : base(settings, alias)
        {
            _ForceSettings = forceSettings;
        }

        /// <summary>
        /// Simple constructor
        /// </summary>
        public ForceControlMotionAction(Procedure procedure, Action parent, MotionSettings settings, ForceControlSettings forceSettings, string alias = default) : base(procedure, parent, settings, alias)
        {
            _ForceSettings = forceSettings;
        }

        /// <summary>
        /// The motion settings are cloned and no mechanism is given; only the target is set.
        /// </summary>
        public ForceControlMotionAction(Target target, MotionSettings settings, ForceControlSettings forceSettings, string alias = default) : this((Mechanism)null, target, settings.Clone(false), forceSettings, alias) { }

        public ForceControlMotionAction(Mechanism actor, Target target, MotionSettings settings, ForceControlSettings forceSettings, string alias = default) : base(actor, target, settings, alias)
        {
            _ForceSettings = forceSettings;
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="clonee"></param>
        /// <param name="keepIdentity"></param>
        protected internal ForceControlMotionAction(ForceControlMotionAction clonee, bool keepIdentity = default) : base(clonee, keepIdentity)
        {
            // The clone takes the same force settings object as its source; it is not copied here.
            _ForceSettings = clonee.ForceSettings;
        }

        #endregion

        /// <summary>
        /// The base type name is extended, so every motion kind reports the added force control.
        /// </summary>
        public override string TypeAlias => base.TypeAlias + " with Force Control";

        #region Properties

        private ForceControlSettings _ForceSettings;

        /// <summary>
        /// Force control settings applied during the motion.
        /// </summary>
        [DataMember]
        public ForceControlSettings ForceSettings
        {
            get => _ForceSettings;
            set
            {
                // Equal values return early, so no change notification fires without a real
                // change.
                if (Equals(_ForceSettings, value)) return;
                _ForceSettings = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Methods & Algorithms

        /// <inheritdoc />
        public override Action Clone() => new ForceControlMotionAction(this);

        #endregion
    }
}
