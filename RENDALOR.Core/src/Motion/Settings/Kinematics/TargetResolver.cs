namespace RENDALOR.Motion.Settings.Kinematics
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Reflection.Attributes;
    using Units.Length;
    using Numerics;
    using Spatial;
    using RENDALOR.Alerts;
    using RENDALOR.Kinematics.SolverManagers;
    using RENDALOR.Kinematics.Solvers.Forward;
    using RENDALOR.Kinematics.Solvers.Inverse;

    /// <summary>
    /// Abstract class representing a target resolver.<br></br>
    /// This class contains a number of functions for creating concrete instances of itself.<br></br>
    /// <br></br>
    /// A Target Resolver instructs a solver how a <see cref="Target"/> with only partial info should
    /// be solved in a multi-mechanism environment.
    /// </summary>
    public abstract class TargetResolver : Target, IEquatable<TargetResolver>
    {
        /// <summary>
        /// These set identifiers group the factory overloads, including the obsolete ones, under
        /// shared function sets. Changing them would separate the overloads registered under each
        /// set.
        /// </summary>
        private const string AlignedSet = "439f059b-af43-4c61-8c18-c8c575bd7ae3";
        private const string OffsetSet = "417c4ef3-0102-4fe6-92fc-242641f765d8";
        private const string ParametrizedSet = "{D85AF2EB-67F9-41CC-B8D0-B15692D2FB22}";

        private bool isSolved;

        /// <summary>
        /// Creates an aligned target resolver which will attempt to align the target with a given direction in space.
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="direction"></param>
        /// <param name="axis"></param>
        /// <param name="flip"></param>
        /// <param name="project"></param>
        /// <param name="average"></param>
        [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        [FunctionSubcategory("3ae71d0f-8745-41c5-b77e-2b7753cce124")]
        [FunctionSet(AlignedSet, "Aligned Target Resolver", "Aligned", "Aligns targets to vectors or frames.", 1, "", null)]
        [Function("{FE2A121B-3D22-4457-BA25-B8F9211B56F2}", "Aligned To Vector", "VectorAligned",
            "Creates an aligned target resolver which will attempt to align the target with a given direction in space.", 0, "", false, null)]
        [FunctionSuite("{D54BDE18-B003-4494-A38E-5913388DE546}", "Target Resolver", "Resolver",
            "Creates a target resolver.", -1, "Target Resolver")]
        public static void CreateAligned
        (
            [Default(null)]
            string alias, 
            IDirection direction, 
            [Default(Axis.Z)]
            Axis axis, 
            [Default(false)]
            bool flip, 
            [Default(false)]
            bool project, 
            [Default(true)]
            bool average,
            out TargetResolver resolver
        )
        {
            // The direction is cast to Vector3D, so it must be convertible to one.
            resolver = new VectorAlignedTargetResolver(alias, (Vector3D)direction, axis, flip, project, average);
        }

        /// <summary>
        /// Creates an aligned target resolver which will attempt to align the target with a given direction in space.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="axis"></param>
        /// <param name="flip"></param>
        /// <param name="project"></param>
        /// <param name="average"></param>
        /// <param name="resolver"></param>
        [Obsolete]
        [Function("{835D48B7-F44B-49AF-AEEF-6EF465954EFB}", "Aligned To Vector", "VectorAligned",
            "Aligns a target parallel to a vector", -1, "", false, null)]
        [FunctionSet(AlignedSet)]
        public static void CreateAligned
        (
            IDirection direction,
            [Default(Axis.Z)]
            Axis axis, 
            [Default(false)]
            bool flip, 
            [Default(false)]
            bool project, 
            [Default(true)]
            bool average,
            out TargetResolver resolver
        )
        {
            // Obsolete overloads forward with a null alias, which keeps their behaviour identical
            // to the current factory.
            CreateAligned(null, direction, axis, flip, project, average, out resolver);
        }

        /// <summary>
        /// Creates a frame aligned target resolver which will attempt to align the target with a fixed frame in space.
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="frame"></param>
        /// <param name="target"></param>
        /// <param name="offset"></param>
        /// <param name="isRelative"></param>
        /// <param name="resolver"></param>
        [Function("{286B5360-C602-4D6D-8B36-0CD556940F95}", "Aligned To Frame", "FrameAligned",
            "Creates a frame aligned target resolver which will attempt to align the target with a fixed frame in space.", 1, "", false, null)]
        [FunctionSet(AlignedSet)]
        public static void CreateAligned
        (
            [Default(null)]
            string alias,
            MatrixFrame frame, 
            [Default(null)]
            Target target,
            [Default(null)]
            MatrixFrame offset,
            [Default(false)]
            bool isRelative,
            out TargetResolver resolver
        )
        {
            resolver = new FrameAlignedTargetResolver(alias, frame, target, offset, isRelative);
        }

        /// <summary>
        /// Creates a frame aligned target resolver which will attempt to align the target with a fixed position in space.
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="target"></param>
        /// <param name="resolver"></param>
        [Obsolete]
        [Function("{570F4684-7008-41EF-8125-5F9A55641661}", "Aligned To Frame", "FrameAligned",
            "Creates a frame aligned target resolver which will attempt to align the target with a fixed position in space.", 1, "", false, null)]
        [FunctionSet(AlignedSet)]
        public static void CreateAligned(MatrixFrame frame, Target target, out TargetResolver resolver)
        {
            // The obsolete frame overload passes no offset and a non-relative placement.
            resolver = new FrameAlignedTargetResolver(null, frame, target, null, false);
        }

        /// <summary>
        /// Creates an offset target resolver which will attempt to align a prismatic positioner with the intersection
        /// point on its axis given by the secondary mechanism target and an offset distance.
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="offset"></param>
        /// <param name="average"></param>
        [FunctionSet(OffsetSet, "Offset Target Resolver", "Offset",
            "Creates an offset target resolver which will attempt to align a prismatic positioner with the intersection " +
            "point on its axis given by the secondary mechanism target and an offset distance.", 2, "", null)]
        [FunctionSuite("{D54BDE18-B003-4494-A38E-5913388DE546}")]
        [Function("{F94BFD64-E3F9-4A90-9225-32B919CA4BD5}", "Offset Target Resolver", "Offset",
            "Creates an offset target resolver which will attempt to align a prismatic positioner with the intersection " +
            "point on its axis given by the secondary mechanism target and an offset distance.", 0, "", false, null)]
        public static void CreateOffset([Default(null)] string alias, Length offset, [Default(true)] bool average, out TargetResolver resolver)
        {
            // The length is converted to metres before it is stored.
            resolver = new OffsetTargetResolver(alias, (m)offset, average);
        }

        /// <summary>
        /// Maintains a given linear offset from the target.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="average"></param>
        /// <param name="resolver"></param>
        [Obsolete]
        [FunctionSet(OffsetSet)]
        [Function("{2B351A2F-DD9C-4D4B-A53D-1C1E6452378E}", "Offset Target Resolver", "Offset",
            "Maintains a given linear offset from the target.", -1, "", false, null)]
        public static void CreateOffset(Length offset, [Default(true)] bool average, out TargetResolver resolver)
        {
            CreateOffset(null, offset, average, out resolver);
        }

        /// <summary>
        /// Creates a weighted target resolver to control the proportion of movement performed by each mechanism in a
        /// multi-mechanism motion.
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="weight"></param>
        /// <param name="average"></param>
        [Function("{9A2C3EAC-544A-4460-98E9-E9AB636A0DF5}", "Weighted Target Resolver", "Weighted",
            "Creates a weighted target resolver to control the proportion of movement performed by each mechanism in a " +
            "multi-mechanism motion.", 0, "", false, null)]
        [FunctionSet(ParametrizedSet, "Weighted Target Resolver", "Weighted",
            "Creates a weighted target resolver to control the proportion of movement performed by each mechanism in a " +
            "multi-mechanism motion.", 3, "", null)]
        [FunctionSuite("{D54BDE18-B003-4494-A38E-5913388DE546}")]
        public static void CreateWeighted([Default(null)] string alias, [Default(1d)] double weight, [Default(true)] bool average,
            out TargetResolver resolver)
        {
            resolver = new WeightedTargetResolver(alias, weight, average);
        }

        /// <summary>
        /// Creates a weighted target resolver to control the proportion of movement performed by each mechanism in a
        /// multi-mechanism motion.
        /// </summary>
        /// <param name="weight"></param>
        /// <param name="average"></param>
        /// <param name="resolver"></param>
        [Obsolete]
        [Function("{23ECB569-4ED9-4A36-BD5F-A4BF9E940AAF}", "Weighted Target Resolver", "Weighted",
            "Creates a weighted target resolver to control the proportion of movement performed by each mechanism in a " +
            "multi-mechanism motion.", -1, "", false, null)]
        [FunctionSet(ParametrizedSet)]
        public static void CreateWeighted([Default(1d)] double weight, [Default(true)] bool average, 
            out TargetResolver resolver)
        {
            CreateWeighted(null, weight, average, out resolver);
        }

        /// <summary>
        /// The static resolver takes no parameters and is created with the default alias.
        /// </summary>
        public static void CreateStatic(out TargetResolver resolver)
        {
            resolver = new StaticTargetResolver();
        }

        /// <summary>
        /// The parameterless path passes an empty alias to the Identifier.
        /// </summary>
        protected TargetResolver() : this(string.Empty)
        {
        }

        protected TargetResolver(string alias)
        {
            Identity = new Identifier(alias);
        }

        protected TargetResolver(TargetResolver clonee) : base(clonee)
        {
            // The solved state travels with a clone, so a copy of a solved resolver reports itself
            // solved.
            isSolved = clonee.IsSolved;
        }

        public bool IsSolved
        {
            get => isSolved;
            internal set
            {
                // The change notification fires only on a real change, so repeated assignments
                // raise no extra events.
                if (isSolved == value)
                    return;
                isSolved = value;
                OnPropertyChanged(nameof(IsSolved));
            }
        }
        public abstract bool Resolve(InverseSolverSettings resolvedInverseSolverSettings,
            InverseSolverSettings groupInverseSolverSettings);
        /// <summary>
        /// Maps a secondary target's frame, and any waypoints, into world space using the group's
        /// forward results. The waypoint list is null when the target has no waypoints.
        /// </summary>
        internal static MatrixFrame ReferencedFrameInWorld
            (Target secondaryTarget, ForwardSolverResults forwardSolverResults, out List<MatrixFrame> wayPoints)
        {
            wayPoints = secondaryTarget.Waypoints?.ConvertAll(wP => forwardSolverResults.KinematicGraph
                .LocationFromForwardSolver(wP.CartesianFrame, forwardSolverResults));
            return forwardSolverResults.KinematicGraph.LocationFromForwardSolver
                (secondaryTarget.Frame.CartesianFrame, forwardSolverResults);
        }

        /// <summary>
        /// A non-resolver Target casts to null, which the overload below treats as not equal.
        /// </summary>
        public override bool Equals(Target other) => Equals(other as TargetResolver);
        public virtual bool Equals(TargetResolver other)
        {
            if (other is null)
                return false;
            // Reference identity short-circuits. Otherwise equality falls back to the Target
            // comparison, and derived types add their own fields on top.
            return ReferenceEquals(this, other) || base.Equals(other);
        }
    }
    /// <summary>
    /// Solves for a mechanism to align its frame with a given direction.
    /// </summary>
    [DataContract]
    public class VectorAlignedTargetResolver : TargetResolver, IEquatable<VectorAlignedTargetResolver>
    {
        private Vector3D direction;
        private Axis axis;
        private bool flip;
        private bool project;
        private bool average;

        /// <summary>
        /// Creates a new <see cref="VectorAlignedTargetResolver"/>.
        /// </summary>
        /// <param name="direction">The <see cref="Vector3D"/> to align the frame with.</param>
        /// <param name="axis">The <see cref="Axis"/> of the frame to align. Use Flip for opposite <see cref="Axis"/>.</param>
        /// <param name="flip">Whether to flip the axis orientation.</param>
        /// <param name="project">Whether to project the direction onto the same plane the mechanism is operating in.</param>
        /// <param name="average">Whether to average the solution with other resolvers - <see cref="TargetResolverList"/>.</param>
        /// <param name="alias">An alias to assign to this target resolver.</param>
        [JsonConstructor]
        public VectorAlignedTargetResolver(string alias, Vector3D direction, Axis axis = Axis.Z, bool flip = false, bool project = false, bool average = true) : base(alias)
        {
            this.direction = direction;
            this.axis = axis;
            this.flip = flip;
            this.project = project;
            this.average = average;
        }

        /// <summary>
        /// The copy constructor copies through the public properties, so a clone matches the
        /// source's current settings.
        /// </summary>
        protected VectorAlignedTargetResolver(VectorAlignedTargetResolver clonee) : base(clonee)
        {
            direction = clonee.Direction;
            axis = clonee.Axis;
            flip = clonee.Flip;
            project = clonee.Project;
            average = clonee.Average;
        }

        [DataMember]
        public Vector3D Direction
        {
            get => direction;
            set
            {
                if (direction == value)
                    return;
                direction = value;
                OnPropertyChanged(nameof(Direction));
            }
        }

        [DataMember]
        public Axis Axis
        {
            get => axis;
            set
            {
                if (axis == value)
                    return;
                axis = value;
                OnPropertyChanged(nameof(Axis));
            }
        }

        [DataMember]
        public bool Flip
        {
            get => flip;
            set
            {
                if (flip == value)
                    return;
                flip = value;
                OnPropertyChanged(nameof(Flip));
            }
        }

        [DataMember]
        public bool Project
        {
            get => project;
            set
            {
                if (project == value)
                    return;
                project = value;
                OnPropertyChanged(nameof(Project));
            }
        }

        [DataMember]
        public bool Average
        {
            get => average;
            set
            {
                if (average == value)
                    return;
                average = value;
                OnPropertyChanged(nameof(Average));
            }
        }

        public override bool Resolve(InverseSolverSettings resolvedInverseSolverSettings,
            InverseSolverSettings groupInverseSolverSettings)
        {
            // Aligning a direction needs rotation, so prismatic positioners are rejected before
            // any solving work is done.
            if (resolvedInverseSolverSettings.KinematicGraph.PositionerType == PositionerType.Prismatic)
                throw new ArgumentInvalidAlert("Target resolver solving failed.", "Vector aligned target resolver is not suitable for prismatic positioner.");
            // The group must hold coordinated settings for this graph. Without them there is no
            // secondary target to align against.
            if (!groupInverseSolverSettings.TryGetCoordinatedSettings(resolvedInverseSolverSettings.KinematicGraph, out var coordinatedSettings, null))
                throw new ArgumentInvalidAlert("Target resolver solving failed.", "Missing coordinated target.");
            // Forward kinematics run on the whole group at its initial joint positions, so every
            // frame below is measured in that one starting pose and not in a pose partly updated
            // by this resolver.
            groupInverseSolverSettings.KinematicGraph.SolveForwardKinematics<MatrixFrame>(groupInverseSolverSettings.InitialJointPositions, out var groupForwardSolverResults);
            var frame = groupForwardSolverResults.GetEndPoint<MatrixFrame>(resolvedInverseSolverSettings.KinematicGraph);
            var kinematicGraph = resolvedInverseSolverSettings.KinematicGraph;
            // The default alignment starts from the identity frame, so only orientation is derived
            // from Direction, Axis, Flip and Project.
            var alignedFrame = MatrixFrame.AlignAxis(MatrixFrame.Identity, Axis, Flip, Direction, Project);
            List<Target> averageTargets = new List<Target>();
            foreach (var setting in coordinatedSettings)
            {
                // Targets whose reference this graph cannot move are skipped, since moving this
                // mechanism cannot change them.
                if (!kinematicGraph.IsReferenceMovable(setting.Target))
                    continue;
                var locationInWorld = ReferencedFrameInWorld(setting.Target, groupForwardSolverResults, out _);
                // A rotary positioner with exactly one active joint gets an aligned frame built
                // from each referenced location rather than from identity, so each coordinated
                // target is aligned about its own position. Otherwise the identity-based frame
                // from before the loop is reused for every target.
                if (kinematicGraph.PositionerType == PositionerType.Rotary && kinematicGraph.ActiveJoints.Count == 1)
                    alignedFrame = MatrixFrame.AlignAxis(locationInWorld, Axis, Flip, Direction, Project);
                // Relocate re-expresses the current end point relative to the referenced location
                // under the aligned frame.
                var newFrame = frame.Relocate(locationInWorld, alignedFrame);
                averageTargets.Add(new Target(new CompositeFrame(new ReferencedFrame(newFrame)), null));
            }
            // At least one coordinated target must pass the movable-reference check. With Average
            // off, only the first collected frame is used and the rest are ignored; with it on,
            // every collected frame contributes to the single resolved target.
            var resolvedTarget = Average ? Target.GetAverage(averageTargets.ToArray()) : averageTargets[0];
            var intermediateInverseSolverSettings = new InverseSolverSettings(kinematicGraph, resolvedInverseSolverSettings.InitialJointPositions, 
                    resolvedTarget, null, null, null);
            // The root is placed where the group pose puts it. If no location is found, the
            // intermediate settings keep their own root frame.
            var rootFrame = groupForwardSolverResults.KinematicGraph.LocationFromForwardSolver(kinematicGraph.Root, groupForwardSolverResults);
            if (!(rootFrame is null))
                intermediateInverseSolverSettings.RootFrame = new DualQuaternion(rootFrame);
            // Only orientation is constrained, so the inverse solve may place the end point
            // anywhere while matching the aligned frame.
            intermediateInverseSolverSettings.TargetConstraints.IsPositionFree = true;
            kinematicGraph.SolveInverseKinematics(intermediateInverseSolverSettings, out var intermediateInverseSolution);
            var intermediateJointPositions = intermediateInverseSolution.GetJointPositions(kinematicGraph);
            // Forward kinematics are re-run from the solved joints so the stored frame is the pose
            // actually reached, not the requested one. The frame and its joint positions then
            // describe the same state.
            kinematicGraph.ForwardSolver.Solve<MatrixFrame>(new ForwardSolverSettings(kinematicGraph, intermediateInverseSolution.JointPositions, rootFrame, true), out var fkResults);
            var setPoint = fkResults.GetEndPoint<MatrixFrame>(kinematicGraph);
            // The frame keeps the solved joint positions, so later consumers can reuse them
            // without solving again.
            Frame = new CompositeFrame(new ReferencedFrame(setPoint), intermediateJointPositions);
            // IsSolved is set only after Frame has been assigned. Every failure path above throws
            // instead of returning false.
            IsSolved = true;
            return true;
        }
        public override Target Clone()
        {
            return new VectorAlignedTargetResolver(this);
        }

        public override bool Equals(TargetResolver other) => Equals(other as VectorAlignedTargetResolver);

        public bool Equals(VectorAlignedTargetResolver other)
        {
            // All five settings take part in equality, along with the base comparison, so
            // resolvers that differ only in Average are not equal.
            return base.Equals(other) &&
                   Equals(Direction, other.Direction) &&
                   Equals(Axis, other.Axis) &&
                   Flip.Equals(other.Flip) &&
                   Project.Equals(other.Project) &&
                   Average.Equals(other.Average);
        }
    }
}
