using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures.Actions.Processes;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using static RENDALOR.Runtime.DefaultSettings;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// An action in a procedure that defines a motion.
    /// </summary>
    [DataContract]
    public class MotionAction : KnownDurationAction<MotionSettings>, IProcessAction, ISynchronizableAction
    {
        // Constants

        private const string FollowTargetsSet = "305958fd-2d7c-4b24-a469-7cac8de4d4b9";

        private const string SynchronizedSet = "FD5DE1D5-A875-41B3-ADD3-3A16DFA165A3";

        private const string JumpSet = "5b9a6f26-eb91-4261-abf4-528f5bc985d5";

        private const string MultiJumpSet = "2078bbca-700b-44cb-8fef-f13f9b098f21";

        private const string FallbackAlias = "Unnamed";

        // Fields

        private Mechanism _actor;

        private SettingsBase _processSettings;

        private MotionTimeline _timeline;

        private MotionSettings _solvedSettings;

        private KinematicGraph _kinematicGraph;

        private KinematicGraph _kinematicActor;

        private TargetState _state;

        private MotionGeometry _geometry;

        private int _syncIndex;

        private bool _isLastAction;

        private List<Alert> _planningAlerts;

        // Methods

        /// <summary>
        /// Creates a motion action.
        /// </summary>
        /// <param name="instance">The procedure to create the instruction in.</param>
        /// <param name="alias">The alias given to the resulting instruction.</param>
        /// <param name="target">The targets to move the mechanism through.</param>
        /// <param name="motionSettings">The settings describing different aspects of the motions.</param>
        /// <param name="sync">Settings that control the synchronization of the motion with others.</param>
        /// <param name="action">The action to create.</param>
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSubcategory("29a37701-d91a-4ca0-94b3-fc6d6c1da35e")]
        [Function("{9BE344C7-5DC0-4C74-ABC7-C3F956AA4E6C}", "Move", "Move", "", 0, "", false, null)]
        [FunctionSet(FollowTargetsSet, "Through Targets", "Move", "Moves a mechanism through a sequence of targets.", 0, "", null)]
        [FunctionSuite("{94AD082F-0C7D-4745-995F-BEA3740AC70D}", "Move", "Move", "Moves a mechanism.", 0, "Move")]
        public static void Create([Cached][Hidden] ref Procedure instance, [Default] string alias,
            List<Target> target, [Default] List<MotionSettings> motionSettings,
            [Default] List<SyncSettings> sync, [Rendered] out Procedure action)
        {
            int numberOfTargets = target.Count;

            if (motionSettings == null)
            {
                // try to grab them from the default settings
                var defaultSettings = Get<MotionSettings>(true);

                // this should not be null, and if it is, we have an issue
                if (defaultSettings == null)
                {
                    throw new CorruptedApiAlert(AlertLevel.Error, "Default motion settings retrieval failed.",
                    "The default value is null.");
                }

                motionSettings = new List<MotionSettings> { defaultSettings };
            }

            int numberOfSettings = motionSettings.Count;

            // Settings may be given once for all targets or once per target. Any other count above
            // one is rejected. For example, 5 targets with 1 setting use that setting five times,
            // but 5 targets with 3 settings throw.
            if (numberOfTargets != numberOfSettings && numberOfSettings > 1)
            {
                throw new ArgumentInvalidAlert("Motion settings synchronization failed. " +
                    "Motion settings count must be 1 or match the number of targets.", "motion settings");
            }

            if (sync == null)
            {
                // A single null entry stands for "no synchronization" for every target, using the
                // same reuse-last rule as the motion settings.
                sync = new List<SyncSettings> { null };
            }

            int lengthOfSync = sync.Count;

            // The same 1-or-N rule applies here. The last entry is reused when only one is given.
            if (numberOfTargets != lengthOfSync && lengthOfSync > 1)
            {
                throw new ArgumentInvalidAlert("Synchronization settings synchronization failed. " +
                    "Sync settings count must be 1 or match the number of targets.", "sync settings");
            }

            // These index sets record which earlier motions have already been reused, so two new
            // targets never map onto the same existing action.
            var actions = new MotionAction[numberOfTargets];
            var syncRoot = new object();
            bool empty = false;
            var usedIndices = new HashSet<int>();
            // A derived start index lets the search begin up to 10 positions before the current
            // target. It scans at most twice that many entries (20).
            int indexChangeThreshold = 10;
            int indexChangeCheckLength = indexChangeThreshold * 2;

            List<MotionAction> previousMotions = null;
            List<MotionSettings> previousSettings = null;

            // collect the motions of the existing procedure so they can be reused

            if (instance != null)
            {
                // Only motions linked directly from the root of the cached procedure are reuse
                // candidates. Their settings are compared with the freshly built ones by equality.
                previousMotions = instance.OutVertices(instance.Root).OfType<MotionAction>().ToList();
                previousSettings = previousMotions.Select(a => a.Settings).ToList();
            }

            bool hasPrevious = previousSettings != null;

            for (int i = 0; i < numberOfTargets; i++)
            {
                // Once any target or setting is null, the remaining entries are skipped and the
                // whole call throws after the loop.
                if (empty)
                    continue;

                // Reuse the last motion settings if there isn't a 1-1 relationship

                var motionSetting = (i < numberOfSettings) ? motionSettings[i] : motionSettings[numberOfSettings - 1];
                var motionTarget = target[i];
                var motionSync = (i < lengthOfSync) ? sync[i] : sync[lengthOfSync - 1];

                if (motionSetting == null || motionTarget == null)
                {
                    actions[i] = null;

                    lock (syncRoot)
                    {
                        empty = true;
                    }

                    continue;
                }

                // Clone settings as needed

                motionSetting = (MotionSettings)motionSetting.Clone();

                motionSetting.Target = motionTarget;
                motionSetting.Sync = motionSync;
                // The alias is written into the settings before the equality check, so it takes
                // part in matching against earlier motions.
                motionSetting.Identity = new Identifier(string.IsNullOrEmpty(alias) ? motionTarget.Identity.Alias : alias);

                bool found = false;
                int j = 0;

                if (hasPrevious)
                {
                    // The fast path reuses the action at the same position. It is only tried when
                    // the new and previous lists have the same length.
                    int match = (numberOfTargets == previousSettings.Count && !usedIndices.Contains(i) && motionSetting.Equals(previousSettings[i])) ? i : -1;

                    if (match < 0)
                    {
                        bool retry = true;

                        // Each pass resumes one past the last hit. A candidate already claimed by
                        // an earlier target is skipped and the search goes on, until no match
                        // remains (-1) or an unclaimed one is found.
                        while (retry)
                        {
                            // On the first pass match is -1, so the start index passed is 0 rather
                            // than a negative value.
                            match = TryFindMatch(indexChangeThreshold, i, previousSettings, motionSetting, indexChangeCheckLength, match + 1);
                            retry = match > -1 && usedIndices.Contains(match);
                        }
                    }

                    if (match > -1)
                    {
                        found = true;
                        j = match;
                        usedIndices.Add(match);
                    }
                }

                // A matching existing action is reused as the same instance, not a copy. Whatever
                // it already holds (timeline, solved state, geometry) carries over into the new
                // procedure.
                actions[i] = found
                    ? previousMotions[j]
                    : new MotionAction(motionSetting, string.IsNullOrEmpty(alias) ? motionTarget.Identity.Alias : alias);
            }

            if (empty)
            {
                throw new ArgumentNullException("Motion action creation failed: " +
                    "some targets or settings are null.");
            }

            // The containment check is switched off while the actions are linked to the root and
            // switched back on afterwards, so it is enforced again on the finished procedure.
            action = new Procedure((ActionSet)null, instance?.Identity)
            {
                Identity = { Alias = string.IsNullOrEmpty(alias) ? "Move" : alias },
                IsContainmentCheckEnabled = false,
            };

            foreach (var v in actions)
            {
                action.AddRootLinkedVertex(v, false);
            }

            action.IsContainmentCheckEnabled = true;

            // The previous procedure is passed so the simulation graph can be built with reference
            // to it, before the cached instance is replaced.
            action.UpdateSimulationGraph(false, instance);
            instance = action;
        }

        /// <summary>
        /// Attempts to find the position in the list of settings that matches the current motion setting.
        /// </summary>
        /// <param name="indexChangeThreshold">How far before the action index the search may start.</param>
        /// <param name="actionIndex">The action index.</param>
        /// <param name="previousSettings">The list to look for a setting in.</param>
        /// <param name="currentSettings">The setting in question.</param>
        /// <param name="indexChangeCheckLength">How many entries to check.</param>
        /// <param name="startIndex">The index to start searching from, or a negative value to derive it from the action index.</param>
        /// <returns>The position where it was found, or -1.</returns>
        protected static int TryFindMatch(int indexChangeThreshold, int actionIndex, List<MotionSettings> previousSettings, MotionSettings currentSettings, int indexChangeCheckLength, int startIndex = -1)
        {
            var idx = -1;

            // When the previous list holds no more entries than the action index, there is nothing
            // to compare and -1 is returned.
            var remaining = previousSettings.Count - actionIndex;

            if (remaining > 0)
            {
                // The window is the smaller of the entries left and the check length. For example,
                // 30 previous settings at action 5 leave 25, so 20 entries are scanned.
                int length = remaining <= indexChangeCheckLength ? remaining : indexChangeCheckLength;

                if (startIndex < 0)
                {
                    // The start is derived only for a negative startIndex. For example, action 15
                    // with threshold 10 starts at 5, while action 7 starts at 0.
                    startIndex = indexChangeThreshold > 0 && actionIndex > indexChangeThreshold
                        ? actionIndex - indexChangeThreshold
                        : 0;
                }

                // List.IndexOf uses the settings' Equals, so this matches by value, not by
                // reference.
                length = Math.Min(length, previousSettings.Count - startIndex);
                idx = length > 0 ? previousSettings.IndexOf(currentSettings, startIndex, length) : -1;
            }

            return idx;
        }

        /// <summary>
        /// Creates a motion action that is synchronized with another procedure.
        /// </summary>
        /// <param name="instance">The procedure to create the instruction in.</param>
        /// <param name="alias">The alias given to the resulting instruction.</param>
        /// <param name="procedure">The procedure in which to look for existing motions.</param>
        /// <param name="target">The target to move the mechanism through.</param>
        /// <param name="motionSettings">The settings describing different aspects of the motion.</param>
        /// <param name="action">The action to create.</param>
        [Function("{9DA84954-C8C7-41AB-9A8D-5372542BE42B}", "Synchronized", "Synchronized", "", 0, "", false, null)]
        [FunctionSuite("{94AD082F-0C7D-4745-995F-BEA3740AC70D}")]
        [FunctionSet(SynchronizedSet, "Synchronized", "Synchronized", "Creates motions that are synchronized with the motions of an existing procedure.", 2, "", null)]
        public static void Create([Hidden][Cached] ref Procedure instance, [Default] string alias, Procedure procedure, Target target, [Default] MotionSettings motionSettings, [Rendered] out Procedure action)
        {
            // The simulation graph is built on demand, because its motions are needed to copy
            // their sync settings.
            if (procedure.SimulationGraph == null)
            {
                procedure.UpdateSimulationGraph(false, null);
            }

            var motions = procedure.SimulationGraph.Motions;

            if (motions.Count == 0)
            {
                throw new ArgumentInvalidAlert("No motions found in procedure.", "procedure");
            }

            var syncSettings = motions.Select(m => m.Sync).ToList();
            // The single target is repeated once per motion, so the Move overload receives
            // equal-length target and sync lists and pairs each copy with one motion's sync.
            var targets = CollectionHelpers.FillList(target, motions.Count);
            // A null setting is passed on as null so the Move overload applies the default motion
            // settings.
            Create(ref instance, alias, targets, motionSettings != null ? new List<MotionSettings> { motionSettings } : null, syncSettings, out action);
            instance = action;
        }

        /// <summary>
        /// Creates a jump instruction between two positions.
        /// </summary>
        /// <param name="instance">The procedure to create the instruction in.</param>
        /// <param name="alias">The alias given to the resulting instruction.</param>
        /// <param name="from">The starting position of the jump.</param>
        /// <param name="to">The ending position of the jump.</param>
        /// <param name="direction">The direction of the jump.</param>
        /// <param name="isRelative">If the direction is defined locally to the motions.</param>
        /// <param name="distance">The distance of the jump.</param>
        /// <param name="settings">The settings that define how motions should be created to follow individual actions.</param>
        /// <param name="travelSettings">The settings that define how motions should be created to follow multiple actions.</param>
        /// <param name="action">The action to create.</param>
        [FunctionSet(JumpSet, "Jump", "Jump", "Creates a jump between two targets.", 1, "", null)]
        [FunctionSuite("{94AD082F-0C7D-4745-995F-BEA3740AC70D}")]
        [Function("{4517FB9B-41A4-4F8A-BDC8-FB03CEE6CB9D}", "Jump", "Jump", "", 0, "", false, null)]
        public static void CreateJump([Hidden][Cached] ref Procedure instance, [Default("Jump")] string alias, Target from, Target to, [Default] IDirection direction, [Default(false)] bool isRelative, Length distance, [Default] MotionSettings settings, [Default] MotionSettings travelSettings, [Rendered] out Procedure action)
        {
            // A single jump uses the same direction, relativity and distance on both the leaving
            // and the arriving side.
            CreateJump(ref instance, alias, from, to, direction, isRelative, direction, isRelative, distance, distance, settings, travelSettings, out action);
        }

        /// <summary>
        /// Creates a multi-jump instruction between several actions.
        /// </summary>
        /// <param name="instance">The procedure to create the instruction in.</param>
        /// <param name="alias">The alias given to the resulting instruction.</param>
        /// <param name="procedures">The list of procedures containing the actions to jump between.</param>
        /// <param name="direction">The direction of the jump.</param>
        /// <param name="isRelative">If the direction is defined locally to the motions.</param>
        /// <param name="distance">The distance of the jump.</param>
        /// <param name="settings">The settings that define how motions should be created to follow individual actions.</param>
        /// <param name="travelSettings">The settings that define how motions should be created to follow multiple actions.</param>
        /// <param name="action">The action to create.</param>
        [FunctionSuite("{94AD082F-0C7D-4745-995F-BEA3740AC70D}")]
        [Function("{D0B43485-4757-4211-A598-75E1430A891F}", "Multi Jump", "MultiJump", "", 0, "", false, null)]
        [FunctionSet(MultiJumpSet, "Multi Jump", "Multi Jump", "Creates jumps between actions.", 0, "", JumpSet)]
        public static void CreateJump([Hidden][Cached] ref Procedure instance, [Default("Multi-jump")] string alias, [Signature("Action", "Action")] List<Procedure> procedures, [Default] IDirection direction, [Default(false)] bool isRelative, Length distance, [Default] MotionSettings settings, [Default] MotionSettings travelSettings, [Rendered] out Procedure action)
        {
            CreateJump(ref instance, alias, procedures, direction, isRelative, direction, isRelative, distance, distance, settings, travelSettings, out action);

        }

        /// <summary>
        /// Creates a multi-jump instruction between several actions.
        /// </summary>
        /// <param name="instance">The procedure to create the instruction in.</param>
        /// <param name="alias">The alias given to the resulting instruction.</param>
        /// <param name="procedures">The list of procedures containing the actions to jump between.</param>
        /// <param name="fromDirection">The direction of the jump.</param>
        /// <param name="relativeFromDirection">If the from motion should have its position defined locally to the motions.</param>
        /// <param name="toDirection">The direction of the jump.</param>
        /// <param name="relativeToDirection">If the to motion should have its position defined locally to the motions.</param>
        /// <param name="fromDistance">The distance of the jump to the source translation.</param>
        /// <param name="toDistance">The distance of the jump to the target translation.</param>
        /// <param name="fromSettings">The settings that define how motions should be moving the first, combined, motion.</param>
        /// <param name="travelSettings">The settings that define how motions should be moving to the next jump motion.</param>
        /// <param name="action">The action to create.</param>
        [FunctionSet(MultiJumpSet)]
        [Function("{597E3F63-9C86-4977-B06F-F4CD03864475}", "Multi Jump", "MultiJump", "", 1, "", false, null)]
        public static void CreateJump([Hidden][Cached] ref Procedure instance, [Default("Multi-jump")] string alias, [Signature("Action", "Action")] List<Procedure> procedures, [Default] IDirection fromDirection, [Default(false)] bool relativeFromDirection, [Default] IDirection toDirection, [Default(false)] bool relativeToDirection, Length fromDistance, [Default] Length toDistance, [Default] MotionSettings fromSettings, [Default] MotionSettings travelSettings, [Rendered] out Procedure action)
        {
            action = null;

            // solve simple cases

            if (procedures == null || procedures.Count < 2)
            {
                action = procedures?.FirstOrDefault();
                return;
            }

            // prepare procedures into a combination

            var procList = new List<Procedure>(procedures.Count * 2);

            Target from = null;
            MotionSettings fromS = null;

            MotionAction[] arr;

            foreach(var it in procedures)
            {
                arr = it.Vertices?.OfType<MotionAction>() as MotionAction[] ?? it.Vertices?.OfType<MotionAction>().ToArray();

                // The first procedure with no departure target only supplies the starting point.
                // It is added without a jump.
                if (from == null)
                {
                    fromS = arr?.LastOrDefault()?.Settings;
                    from = fromS?.Target;

                    procList.Add(it);
                    continue;
                }

                var toS = arr?.FirstOrDefault()?.Settings;
                var to = toS?.Target;

                // A procedure without a motion is added as is, with no jump before it. The
                // departure point stays at the last motion seen.
                if (to == null)
                {
                    procList.Add(it);
                    continue;
                }

                Procedure jp = null;
                Procedure crp;

                // Explicit settings win. Otherwise the jump leaves with the departure motion's
                // settings and arrives with the next motion's settings.
                CreateJump(ref jp, alias, from, to, fromDirection, relativeFromDirection, toDirection, relativeToDirection, fromDistance, toDistance, fromSettings ?? fromS, travelSettings ?? toS, out crp);

                procList.Add(crp);

                // The next jump leaves from the last motion of the procedure just added.
                from = arr?.LastOrDefault()?.Settings.Target;

                // Each jump is inserted before the procedure it arrives at, keeping the order
                // jump, procedure, jump, procedure.
                procList.Add(it);
            }

            Procedure p = null;

            Procedure.Combine(ref p, alias, procList, null, false, out action);

            if (instance?.Identity != null)
            {
                // The cached instance's GUID is kept so the rebuilt multi-jump keeps the identity
                // of the one it replaces.
                action.Identity = new Identifier(alias, instance.Identity.GUID);
            }

            action.UpdateSimulationGraph(false, null);

            instance = action;

        }

        /// <summary>
        /// Creates a jump between two targets: a departure from the first target, a travel to
        /// the approach point of the second one, and an approach down to it.
        /// </summary>
        /// <param name="instance">The procedure to create the instruction in.</param>
        /// <param name="alias">The alias given to the resulting instruction.</param>
        /// <param name="from">The starting position of the jump.</param>
        /// <param name="to">The ending position of the jump.</param>
        /// <param name="fromDirection">The direction of the departure; the Z axis if none.</param>
        /// <param name="relativeFromDirection">If the departure direction is defined in the starting target.</param>
        /// <param name="toDirection">The direction the approach comes from; the Z axis if none.</param>
        /// <param name="relativeToDirection">If the approach direction is defined in the ending target.</param>
        /// <param name="fromDistance">The distance of the departure.</param>
        /// <param name="toDistance">The distance of the approach; the departure distance if none.</param>
        /// <param name="settings">The settings of the departure and the approach.</param>
        /// <param name="travelSettings">The settings of the travel between them.</param>
        /// <param name="action">The action to create.</param>
        public static void CreateJump(ref Procedure instance, string alias, Target from, Target to, IDirection fromDirection, bool relativeFromDirection, IDirection toDirection, bool relativeToDirection, Length fromDistance, Length toDistance, MotionSettings settings, MotionSettings travelSettings, out Procedure action)
        {
            if (from == null || to == null)
            {
                throw new ArgumentInvalidAlert("Jump creation failed.", from == null ? "from" : "to");
            }

            settings = settings ?? Get<MotionSettings>(true);
            travelSettings = travelSettings ?? settings;

            var departure = OffsetTarget(from, fromDirection, relativeFromDirection, fromDistance);
            var approach = OffsetTarget(to, toDirection, relativeToDirection, toDistance ?? fromDistance);

            Create(ref instance, alias, new List<Target> { departure, approach, to },
                new List<MotionSettings> { settings, travelSettings, settings }, null, out action);
        }

        /// <summary>
        /// A copy of a target moved by a distance along a direction, given in the target or in
        /// the world.
        /// </summary>
        private static Target OffsetTarget(Target target, IDirection direction, bool isRelative, Length distance)
        {
            var offset = target.Clone();
            var axis = direction is Vector3D vector ? vector.Normalize() : Vector3D.ZAxis;
            var length = distance?.Value.InSystemUnits() ?? 0d;

            offset.Translate(new Vector3D(axis.X * length, axis.Y * length, axis.Z * length), isRelative ? null : MatrixFrame.Identity);
            return offset;
        }

        /// <summary>
        /// Gets this motion's properties, regardless of whether it was solved or not.
        /// </summary>
        /// <param name="motion">The motion to get the properties from.</param>
        /// <param name="settings">The original settings for the motion.</param>
        /// <param name="solvedSettings">The settings that describe this motion's trajectory regardless of whether it was solved or not.</param>
        /// <param name="sync">The motion's synchronization settings.</param>
        /// <param name="geometry">The motion's geometry.</param>
        /// <param name="timeline">The motion's solution.</param>
        /// <param name="startTime">The motion's current time.</param>
        public static void GetProperties([Default] MotionAction motion, out MotionSettings settings, out MotionSettings solvedSettings, out SyncSettings sync, out MotionGeometry geometry, out MotionTimeline timeline, out Time startTime)
        {
            settings = motion?.Settings;
            solvedSettings = motion?.SolvedSettings;
            sync = motion?.Sync;
            geometry = motion?.Geometry;
            timeline = motion?.Timeline;
            // Start time is null, not zero, when no motion is given.
            startTime = motion != null ? (Time)motion.StartTime : null;
        }

        [FunctionSet(FollowTargetsSet)]
        [Function("{8A7CB30E-958A-4056-89D6-20214FC8B2F5}", "Move", "Move", "", -1, "", false, null)]
        [Obsolete]
        public static void Create([Cached][Hidden] ref Procedure instance, [Default] string alias, List<Target> target, [Default] List<MotionSettings> motionSettings, [Rendered] out Procedure action)
        {
            Create(ref instance, alias, target, motionSettings, null, out action);
        }

        // Constructors

        /// <summary>
        /// Creates a new motion action.
        /// </summary>
        /// <param name="settings">The settings to be applied to the motion.</param>
        /// <param name="alias">A string to differentiate this action from other objects.</param>
        [JsonConstructor]
        public MotionAction(MotionSettings settings, string alias = null) : base(settings, alias)
        { }

        /// <summary>
        /// Creates a new motion action.
        /// </summary>
        /// <param name="procedure">A procedure containing this action.</param>
        /// <param name="parent">The parent of this action.</param>
        /// <param name="settings">The settings to be applied to the motion.</param>
        /// <param name="alias">A string to differentiate this action from other objects.</param>
        public MotionAction(Procedure procedure, Action parent, MotionSettings settings, string alias = null) : base(procedure, parent, settings, alias)
        { }

        /// <summary>
        /// Creates a new motion action.
        /// </summary>
        /// <param name="target">The targets to move to.</param>
        /// <param name="settings">The settings to be applied to the motion.</param>
        public MotionAction(Target target, MotionSettings settings, string alias = null) : this(null, target, settings.Clone(false), alias)
        { }

        /// <summary>
        /// Creates a new motion action.
        /// </summary>
        /// <param name="target">The targets to move to.</param>
        /// <param name="settings">The settings to be applied to the motion.</param>
        public MotionAction(Mechanism actor, Target target, MotionSettings settings, string alias = null) : this(settings, alias)
        {
            _actor = actor;
            Settings.Target = target;
        }

        /// <summary>
        /// Makes an exact copy of the provided Motion Action.
        /// </summary>
        /// <param name="clonee">The Motion Action to be cloned.</param>
        /// <param name="keepIdentity">Whether this object's identity should be preserved during the cloning process.</param>
        protected internal MotionAction(MotionAction clonee, bool keepIdentity = false) : base(clonee, keepIdentity)
        {
            // References are copied, not deep-cloned, so the clone shares the solved data with the
            // source. Actor and KinematicGraph go through their setters, so change notifications
            // fire and KinematicActor is recomputed.
            Actor = clonee.Actor;
            _processSettings = clonee.ProcessSettings;
            _solvedSettings = clonee.SolvedSettings;
            Timeline = clonee.Timeline;
            KinematicGraph = clonee.KinematicGraph;
            _state = clonee.SolvedState;
            _geometry = clonee.Geometry;
            _syncIndex = clonee.SyncIndex;
            _isLastAction = clonee.EndOfSynchronousSequence;
        }

        // Properties

        /// <summary>
        /// Gets the type alias of this object which defines the object's kind for reflection, scripting and UI purposes.
        /// </summary>
        public override string TypeAlias => $"{GetInterpolationType(SolvedSettings ?? Settings)} Motion";

        /// <summary>
        /// Represents the mechanism that this action is to be applied to.
        /// </summary>
        [DataMember]
        public Mechanism Actor
        {
            get => _actor;
            set
            {
                _actor = value;
                OnPropertyChanged(nameof(Actor));
            }
        }

        /// <summary>
        /// Whether this action should be synchronized with a motion performed in parallel.
        /// </summary>
        [DataMember]
        public SyncSettings Sync
        {
            get => Settings?.Sync;
            set
            {
                // IsSynchronous is derived from Sync, so both are notified. With null Settings the
                // value is dropped but the notifications still fire.
                if (!Equals(Sync, value))
                {
                    if (Settings != null)
                    {
                        Settings.Sync = value;
                    }

                    OnPropertyChanged(nameof(IsSynchronous));
                    OnPropertyChanged(nameof(Sync));
                }
            }
        }

        /// <summary>
        /// Settings used for the motion that will be used for the sample generation of this motion
        /// </summary>
        [DataMember]
        public SettingsBase ProcessSettings
        {
            get => _processSettings;
            set
            {
                if (!Equals(_processSettings, value))
                {
                    _processSettings = value;
                    OnPropertyChanged(nameof(ProcessSettings));
                }
            }
        }

        /// <summary>
        /// Whether this action was solved for kinematics.
        /// </summary>
        public override bool IsSolved => SolvedState != null && base.IsSolved;

        /// <summary>
        /// The motion's solution.
        /// </summary>
        public MotionTimeline Timeline
        {
            get => _timeline;
            internal set
            {
                if (!Equals(_timeline, value))
                {
                    _timeline = value;
                    OnPropertyChanged(nameof(Duration));
                    OnPropertyChanged(nameof(Timeline));

                    // The progress window is resized to the new duration so execution progress is
                    // measured against the current trajectory.
                    if (Timeline != null)
                    {
                        ExecutionProgress?.ResizeWindow(_timeline.Duration.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The motion's settings after they're altered during planning.
        /// </summary>
        public MotionSettings SolvedSettings
        {
            get => _solvedSettings;
            set
            {
                // TypeAlias is derived from SolvedSettings, so it is notified too.
                _solvedSettings = value;
                OnPropertyChanged(nameof(SolvedSettings));
                OnPropertyChanged(nameof(TypeAlias));
            }
        }

        /// <summary>
        /// The motion's kinematic topology.
        /// </summary>
        public KinematicGraph KinematicGraph
        {
            get => _kinematicGraph;
            set
            {
                if (!Equals(_kinematicGraph, value))
                {
                    _kinematicGraph = value;
                    OnPropertyChanged(nameof(KinematicGraph));

                    // Setting a non-null graph requires Actor to be set, because its identity
                    // selects the mechanical group extracted from the graph.
                    KinematicActor = _kinematicGraph?.ExtractMechanicalGroupFor(Actor.Identity);
                }
            }
        }

        /// <summary>
        /// The kinematic tree of the group of links that are being
        /// actuated by the motion.
        /// </summary>
        public KinematicGraph KinematicActor
        {
            get => _kinematicActor;
            private set
            {
                _kinematicActor = value;
                OnPropertyChanged(nameof(KinematicActor));
            }
        }

        /// <summary>
        /// The property that holds the final state of the instruction and its components, both input and output.
        /// </summary>
        [DataMember]
        public TargetState SolvedState
        {
            get => _state;
            set
            {
                // IsSolved, NotificationLevel and Notifications all read SolvedState, so each is
                // notified when it changes.
                if (!Equals(_state, value))
                {
                    _state = value;
                    OnPropertyChanged(nameof(SolvedState));
                    OnPropertyChanged(nameof(IsSolved));
                    OnPropertyChanged(nameof(NotificationLevel));
                    OnPropertyChanged(nameof(Notifications));
                }
            }
        }

        /// <summary>
        /// The solution for this motion's geometry. That is,
        /// the path it makes in the metaphysical space.
        /// </summary>
        [DataMember]
        public MotionGeometry Geometry
        {
            get => _geometry;
            set
            {
                if (!Equals(_geometry, value))
                {
                    _geometry = value;
                    OnPropertyChanged(nameof(Geometry));
                }
            }
        }

        /// <summary>
        /// When represented in a sequence of synchronized actions, this property will represent
        /// the index of this action in the sequence.
        /// </summary>
        public int SyncIndex
        {
            get => _syncIndex;
            set
            {
                if (_syncIndex != value)
                {
                    _syncIndex = value;
                    OnPropertyChanged(nameof(SyncIndex));
                }
            }
        }

        /// <summary>
        /// If this action doesn't synchronize with one that comes afterward,
        /// then it does. It just doesn't synchronize with its parent.
        /// </summary>
        public bool EndOfSynchronousSequence
        {
            get => _isLastAction;
            set
            {
                if (_isLastAction != value)
                {
                    _isLastAction = value;
                    OnPropertyChanged(nameof(EndOfSynchronousSequence));
                }
            }
        }

        /// <summary>
        /// Whether this action was set up to synchronize with another motion.
        /// </summary>
        public bool IsSynchronous => Sync != null && Sync.IsValid;

        /// <summary>
        /// Gets the action's duration.
        /// </summary>
        public override s Duration => Timeline?.Duration ?? 0;

        /// <summary>
        /// Gets information about the Action's notifications.<br/>
        /// This can take into account all instrumentation alerts or only
        /// the most critical ones.
        /// </summary>
        public override AlertLevel NotificationLevel => SolvedState?.Notifications?.GetHighestNotificationSeverity() ?? default;

        /// <summary>
        /// Gets a list of feedback points.
        /// </summary>
        public override List<Alert> Notifications => SolvedState?.Notifications;

        /// <summary>
        /// Alerts raised during planning. This property is meant to support
        /// potential feedback in the future, but it's not fully implemented
        /// in the planning framework. The <see cref="SolvedState"/> object
        /// should contain all notifications that have been raised during
        /// planning.
        /// <para><b>Do not assume these notifications are being raised.</b></para>
        /// </summary>
        internal List<Alert> PlanningAlerts
        {
            get => _planningAlerts;

            set
            {
                if (!Equals(_planningAlerts, value))
                {
                    _planningAlerts = value;
                    OnPropertyChanged(nameof(PlanningAlerts));
                }
            }
        }

        /// <summary>
        /// Summarizes whether or not the current motion is time constrained - meaning the designer has declared a motion duration.
        /// </summary>
        public bool IsTimeConstrained => Settings?.Duration.IsValid == true && Settings.Duration > 0;

        // Methods

        /// <summary>
        /// Creates a clone from this action.
        /// </summary>
        /// <returns>The cloned action.</returns>
        public override Action Clone()
        {
            return new MotionAction(this, false);
        }

        private static Interpolation GetInterpolationType(IMotionActionSettings settings)
        {
            // Without a target frame the type stays Unset. One waypoint gives Circular and several
            // give Spline. Without waypoints, the default space gives Linear and any other space
            // gives Joint.
            Interpolation jointType = Interpolation.Unset;

            var local = settings?.Target?.Frame;

            if (local == null)
                return jointType;

            var waypoints = settings.Target.Waypoints;

            if (waypoints != null && waypoints.Any())
                jointType = waypoints.Count > 1 ? Interpolation.Spline : Interpolation.Circular;
            else
                jointType = settings.Space == default ? Interpolation.Linear : Interpolation.Joint;

            return jointType;
        }

        /// <summary>
        /// Retrieves the action's description.
        /// </summary>
        /// <returns>The action's description.</returns>
        public override string GetDescription() 
        {
            return GetMotionDescription(SolvedSettings ?? Settings);
        }

        internal static string GetMotionDescription(IMotionActionSettings settings) 
        {
            string assembled;
            string viaString = "";
            string target;

            if (settings == null)
            {
                target = "(missing target)";
            }
            else
            {
                target = settings.Target?.Frame == null ? "(missing target)" : settings.Target.Frame.ToString();
            }

            var interpolation = GetInterpolationType(settings);

            if (interpolation == Interpolation.Circular)
            {
                // Circular motions always have exactly one waypoint here, so index 0 is the via
                // point.
                viaString = $" via {settings?.Target?.Waypoints?[0]}";
            }
            else if (interpolation == Interpolation.Spline)
            {
                viaString = " via " + string.Join(", ", settings?.Target?.Waypoints);
            }

            // For example, a spline with two waypoints reads "Spline motion via A, B to T" (the
            // casing comes from Description).
            assembled = $"{interpolation.Description().ToSentenceCase()} motion{viaString} to {target}";

            return assembled;
        }

        /// <summary>
        /// Replaces this motion's shelled settings with a new, unassociated (therefore, unique)
        /// instance of the motions settings. The shell will not be altered.
        /// </summary>
        public void MakeSettingsUnique(bool cloneSubSettings)
        {
            // Only this action's reference is replaced. The previous settings object, which other
            // actions may share, is left untouched.
            Settings = Settings.Clone(cloneSubSettings);
        }

        /// <summary>
        /// Updates the current motion settings with the maximum values that occurred in the motion
        /// </summary>
        public void ApplySolvedMotionSettings()
        {
            var samples = Timeline?.TrajectorySamples;

            // Without trajectory samples nothing is written and the solved settings keep their
            // values.
            if (samples == null)
                return;

            // These are the peak values over all samples. They overwrite the limits in
            // SolvedSettings, so SolvedSettings must exist whenever a timeline with samples
            // exists.
            var maxs = MotionState.GetMaximum(samples.Select(s => s.SolvedMotionState));

            var settingsA = SolvedSettings.SpeedSettings;

            // Existing unit objects are updated in place so references held elsewhere see the new
            // value. A new unit is created only when none exists.
            if (settingsA.PositionSpeed != null)
                settingsA.PositionSpeed.Value = maxs.PositionSpeed;
            else
                settingsA.PositionSpeed = (LinearSpeed)maxs.PositionSpeed;

            if (settingsA.OrientationSpeed != null)
                settingsA.OrientationSpeed.Value = maxs.OrientationSpeed;
            else
                settingsA.OrientationSpeed = (AngularSpeed)maxs.OrientationSpeed;

            settingsA.JointSpeeds.SetValues(maxs.JointSpeeds.Values, true);

            var settingsB = SolvedSettings.AccelerationSettings;

            if (settingsB.PositionAcceleration != null)
                settingsB.PositionAcceleration.Value = maxs.PositionAcceleration;
            else
                settingsB.PositionAcceleration = (LinearAcceleration)maxs.PositionAcceleration;

            if (settingsB.OrientationAcceleration != null)
                settingsB.OrientationAcceleration.Value = maxs.OrientationAcceleration;
            else
                settingsB.OrientationAcceleration = (AngularAcceleration)maxs.OrientationAcceleration;

            settingsB.JointAccelerations.SetValues(maxs.JointAccelerations.Values, true);
        }

        /// <summary>
        /// Gets the last sample from the current motion solution
        /// </summary>
        /// <returns>The final motion sample</returns>
        /// <exception cref="ArgumentNullException">Thrown when Timeline is null</exception>
        public Sample GetFinalSample()
        {
            if (Timeline == null)
                throw new ArgumentNullException(nameof(Timeline), "Cannot extract the final sample from an unsolved Motion Action");

            // Trajectory samples are preferred. Key samples are used only when no trajectory was
            // generated.
            var samples = Timeline.TrajectorySamples ?? Timeline.KeySamples;

            return samples[samples.Length - 1];
        }

        public List<MotionAction> CreateMultiple(IEnumerable<Target> targets, MotionSettings settings, string alias = null)
        {
            // The index is appended to every alias. For example, alias "Pick" gives "Pick0",
            // "Pick1". Without an alias, each target's own alias is used, then "Unnamed".
            return targets.Select((t, i) => new MotionAction(t, settings, $"{alias ?? t.Identity?.Alias ?? FallbackAlias}{i}")).ToList();
        }

        /// <summary>
        /// Logic for performing a known-duration action that, internally, observes and records the passage of time.
        /// </summary>
        /// <param name="executor">The executor running the procedure.</param>
        /// <returns>Whether the action has finished executing.</returns>
        public override bool Execute(ProcedureExecutorBase executor)
        {
            // When the executor is on another action, this one is interrupted and reports its last
            // completion state without advancing.
            if (!executor.IsCurrent(this))
            {
                executor.Interrupt(this);
                return IsExecutionComplete;
            }

            if (!IsExecuting)
            {
                IsExecuting = true;
            }

            // Time is relative to this action's start, so playback begins at zero for every
            // motion.
            s currentActionTime = executor.CurrentVisitTime - executor.CurrentActionStartTime;
            s duration = Duration;

            // A NaN duration means the timeline cannot be played, so execution stops with an error
            // rather than comparing against NaN.
            if (double.IsNaN(duration.Value))
            {
                throw new ArgumentInvalidAlert("Motion Execution Failed.", "Duration");
            }

            bool isComplete = currentActionTime.GreaterThanOrEqual(Duration);

            // Time is clamped to the duration, so the final frame is exactly the end state even
            // when the executor overshoots.
            if (isComplete)
            {
                currentActionTime = Duration;
            }

            // Geometry is passed only when the executor asks for kinematics during execution.
            // Otherwise the stored timeline states are used as they are.
            ApplyStateAt(currentActionTime, out Sample sample, false, executor.SolveKinematicsWhileExecuting ? Geometry : null);
            executor.CurrentMotionSample = sample;
            // The actor state is read after the sample is applied, so it reflects the pose at this
            // time.
            executor.ActorState = Actor.GetCurrentState();
            IsExecutionComplete = isComplete;

            if (!executor.IsSilent)
            {
                ExecutionProgress.ReportExecutionProgress(currentActionTime);
            }

            return IsExecutionComplete;
        }

        public void ApplyStateAt(s time, out Sample sample, bool solve = false, MotionGeometry geometry = null){
            sample = null;
            // Without a timeline nothing is applied and the sample stays null.
            var state = Timeline?.StateAt(time, out sample, solve, geometry);

            state?.TryAssign(Actor, KinematicActor);
        }

        /// <summary>
        /// Deletes cached execution data
        /// </summary>
        public override void ResetExecution()
        {
            base.ResetExecution();
            // Sync settings hold their own execution data, which is cleared together with the
            // action's.
            Sync?.ResetExecution();
        }

        /// <summary>
        /// Resets the motion's planning properties.
        /// </summary>
        public override void ResetPlanning()
        {
            base.ResetPlanning();
            // Timeline is cleared last. Its setter notifies Duration, so listeners see it drop to
            // zero after the other solved data is gone.
            SolvedState = null;
            Geometry = null;
            SolvedSettings = null;
            Timeline = null;
        }

        /// <summary>
        /// Performs necessary initialization for planning this item.
        /// </summary>
        /// <param name="solver">The solver planning the procedure.</param>
        public override void InitializePlanning(ProcedureSolverBase solver)
        {
            // Kinematic settings are generated when none exist and an actor is known. Settings
            // generated earlier are always rebuilt so they follow the current actor, while
            // user-supplied settings are kept.
            if ((Settings.KinematicSettings == null && Actor != null) || Settings.KinematicSettings?.IsGenerated == true)
            {
                Settings.KinematicSettings = new KinematicSettings(null, Actor, null, null, null)
                {
                    IsGenerated = true,
                };
            }
        }
    }
}
