/*
 * Holds the settings that decide which active joints of a mechanism vary when joint configurations
 * are enumerated, along with a configuration step count and a revolute-clamping flag. Create and
 * GetProperties each build a volumetric KinematicGraph from a mechanism. Create passes its graph
 * to the constructor, which picks a default joint mask from the graph's shape when none is given.
 * GetProperties hands the constraints to Workspace.Helpers to enumerate joint configurations, then
 * forward-solves each one into a KinematicState that carries its end point. Equality and hashing
 * compare the mask element by element, plus Identity, step and clamp flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Helpers;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;
namespace RENDALOR.Kinematics.Solvers.Inverse.Constraints
{
    [DataContract]
    public class ConfigurationConstraints : SettingsBase, IEquatable<ConfigurationConstraints>
    {
        #region Methods
        /// <summary>
        /// Goes through the public constructor, so a mask of the wrong length throws and a step
        /// below 3 is raised to 3.
        /// </summary>
        public static void Create([Default(null)] string @alias, Mechanism mechanism, [Default(null), Signature("Enabled Joints")] bool[] movingJoints, [Default(3), Signature("Configuration Step")] int configurationStep, [Default(true), Signature("Clamp Revolute Joint")] bool clampRevoluteJoint, [Default(false), Signature("Forward Configuration Creation")] bool forwardAnalysis, out ConfigurationConstraints constraints)
        {
            var graph = new KinematicGraph(mechanism, RepresentationLevel.Volumetric);
            constraints = new ConfigurationConstraints(graph, @alias, movingJoints, configurationStep, clampRevoluteJoint, forwardAnalysis);
        }
        public static void GetProperties(Mechanism mechanism, [Default(null), Signature("Configuration Constraints")] ConfigurationConstraints configurationConstraints, [Default(null), Signature("Mechanism Constraints")] MechanismConstraints mechanismConstraints, [Default(null), Signature("Initial Joint Positions")] double[] initialJointPositions, [Default(false), Signature("Configuration From Initial Joint Positions")] bool fromInitialJointPositions, out List<KinematicState> configurations)
        {
            configurations = new List<KinematicState>();
            var graph = new KinematicGraph(mechanism, RepresentationLevel.Volumetric);
            // Without constraints, the constructor's default mask for this graph is used.
            if (configurationConstraints == null)
            {
                configurationConstraints = new ConfigurationConstraints(graph);
            }
            // Initial joint positions are used only when the array is non-null and the flag is
            // set; otherwise null is passed and the positions are ignored.
            var jointConfigurations = Workspace.Helpers.ComputeMechanismJointConfigurations(graph, configurationConstraints, mechanismConstraints, initialJointPositions != null & fromInitialJointPositions ? new JointPositions(graph.ActiveJoints, initialJointPositions) : null);
            var counter = 0; while (counter < jointConfigurations.Length)
            {
                // Each row of jointConfigurations is one position vector, ordered like
                // graph.ActiveJoints.
                var jointPositions = new JointPositions(graph.ActiveJoints, jointConfigurations[counter]);
                var solverSettings = new ForwardSolverSettings(graph, jointPositions, null, true);
                graph.ForwardSolver.Solve<MatrixFrame>(solverSettings, out var solverResults);
                // With a stationary tool, the end point is taken from the first active mechanical
                // group rather than from the whole graph.
                var endPoint = graph.HasStationaryTool ? solverResults.GetEndPoint<MatrixFrame>(solverResults.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive)) : solverResults.GetEndPoint<MatrixFrame>(graph);
                var configuration = new KinematicState(graph, MotionSpace.Joint, jointPositions, endPoint, baseLocation: graph.BaseLocation);
                configurations.Add(configuration);
                counter++;
            }
        }
        #endregion

        #region Members
        private bool[] MovingJointsBacking;
        /// <summary>
        /// Both constructors overwrite this, so the initializer only matters before construction
        /// finishes.
        /// </summary>
        private int ConfigurationStepBacking = 3;
        private bool ClampRevoluteJointBacking;
        #endregion

        #region Constructors
        public ConfigurationConstraints(KinematicGraph kinematicGraph, string alias = null, bool[] movingJoints = null, int configurationStep = 3, bool clampRevoluteJoint = true, bool forwardAnalysis = false) : base(alias)
        {
            // The default mask is derived only when the caller passes null; a supplied mask is
            // only length-checked.
            if (movingJoints == default)
            {
                // All-revolute arms: under forward analysis every joint but the first moves; with
                // a rotary positioner every joint moves; otherwise only the first three move. The
                // fixed indexes need at least three active joints, or one for forward analysis, or
                // the assignment throws IndexOutOfRangeException.
                if (kinematicGraph.ActiveJoints.All(joint => joint.Type == JointType.Revolute))
                {
                    if (forwardAnalysis)
                    {
                        movingJoints = CollectionHelpers.FillArray(true, kinematicGraph.ActiveJoints.Count);
                        movingJoints[0] = false;
                    }
                    else if (kinematicGraph.PositionerType == PositionerType.Rotary)
                    {
                        movingJoints = CollectionHelpers.FillArray(true, kinematicGraph.ActiveJoints.Count);
                    }
                    else
                    {
                        movingJoints = CollectionHelpers.FillArray(false, kinematicGraph.ActiveJoints.Count);
                        movingJoints[0] = true;
                        movingJoints[1] = true;
                        movingJoints[2] = true;
                    }
                }
                else if (kinematicGraph.IsManipulatorOnTrack)
                {
                    // Group 0 is treated as the track and group 1 as the manipulator; the track's
                    // joints never move by default.
                    var trackGraph = kinematicGraph.MechanicalGroups[0];
                    var manipulatorGraph = kinematicGraph.MechanicalGroups[1];
                    var trackMovingJoints = CollectionHelpers.FillArray(false, trackGraph.ActiveJoints.Count);
                    var manipulatorMovingJoints = CollectionHelpers.FillArray(false, manipulatorGraph.ActiveJoints.Count);
                    // A manipulator that is not all revolute keeps every joint fixed.
                    if (manipulatorGraph.ActiveJoints.All(joint => joint.Type == JointType.Revolute))
                    {
                        if (forwardAnalysis)
                        {
                            manipulatorMovingJoints = CollectionHelpers.FillArray(true, manipulatorGraph.ActiveJoints.Count);
                            manipulatorMovingJoints[0] = false;
                        }
                        else
                        {
                            manipulatorMovingJoints = CollectionHelpers.FillArray(false, manipulatorGraph.ActiveJoints.Count);
                            manipulatorMovingJoints[0] = true;
                            manipulatorMovingJoints[1] = true;
                            manipulatorMovingJoints[2] = true;
                        }
                    }
                    // Track entries come first in the combined mask, followed by the
                    // manipulator's.
                    movingJoints = trackMovingJoints.Concat(manipulatorMovingJoints).ToArray();
                }
                else
                {
                    // Four joints that mix types: every prismatic joint is fixed and the others
                    // move, e.g. Revolute, Revolute, Prismatic, Revolute gives true, true, false,
                    // true.
                    if (kinematicGraph.ActiveJoints.Count == 4 && !kinematicGraph.ActiveJoints.All(joint => joint.Type == JointType.Revolute) && !kinematicGraph.ActiveJoints.All(joint => joint.Type == JointType.Prismatic))
                    {
                        movingJoints = CollectionHelpers.FillArray(true, kinematicGraph.ActiveJoints.Count);
                        for (var counter = 0; counter < kinematicGraph.ActiveJoints.Count; counter++)
                        {
                            if (kinematicGraph.ActiveJoints[counter].Type == JointType.Prismatic)
                            {
                                movingJoints[counter] = false;
                            }
                        }
                    }
                    else
                    {
                        // Any other shape gets an all-false mask, so no joint varies.
                        movingJoints = CollectionHelpers.FillArray(false, kinematicGraph.ActiveJoints.Count);
                    }
                }
            }
            else if (movingJoints.Length != kinematicGraph.ActiveJoints.Count)
            {
                throw new ArgumentInvalidAlert("Joint Constraints Creation Failed", "active joints");
            }
            MovingJointsBacking = movingJoints;
            // The step has a floor of 3: 1 becomes 3, while 5 is kept.
            ConfigurationStepBacking = configurationStep < 3 ? 3 : configurationStep;
            ClampRevoluteJointBacking = clampRevoluteJoint;
        }
        protected ConfigurationConstraints(ConfigurationConstraints clonee) : base(clonee, false)
        {
            // The mask array is cloned so that later writes to the copy's array leave the original
            // unchanged.
            MovingJointsBacking = (bool[])clonee.MovingJoints.Clone();
            ConfigurationStepBacking = clonee.ConfigurationStep;
            ClampRevoluteJointBacking = clonee.ClampRevoluteJoint;
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// The setters are private and notify only on change; this one uses reference equality, so
        /// a new array with the same contents still raises PropertyChanged.
        /// </summary>
        [DataMember]
        public bool[] MovingJoints
        {
            get => MovingJointsBacking;
            private set
            {
                if (!Equals(MovingJointsBacking, value))
                {
                    MovingJointsBacking = value;
                    OnPropertyChanged(nameof(MovingJoints));
                }
            }
        }
        [DataMember]
        public int ConfigurationStep
        {
            get => ConfigurationStepBacking;
            private set
            {
                if (ConfigurationStepBacking != value)
                {
                    ConfigurationStepBacking = value;
                    OnPropertyChanged(nameof(ConfigurationStep));
                }
            }
        }
        [DataMember]
        public bool ClampRevoluteJoint
        {
            get => ClampRevoluteJointBacking;
            private set
            {
                if (ClampRevoluteJointBacking != value)
                {
                    ClampRevoluteJointBacking = value;
                    OnPropertyChanged(nameof(ClampRevoluteJoint));
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a copy made by the protected copy constructor, which has its own mask array.
        /// </summary>
        public override SettingsBase Clone()
        {
            return new ConfigurationConstraints(this);
        }
        public bool Equals(ConfigurationConstraints other)
        {
            if (other is null)
            {
                return false;
            }
            // Masks match if they are the same array, including both null, or hold the same
            // sequence; Identity, step and clamp flag must also match.
            return ReferenceEquals(this, other) || ((ReferenceEquals(MovingJoints, other.MovingJoints) || (MovingJoints != null && other.MovingJoints != null && MovingJoints.SequenceEqual(other.MovingJoints))) && Identity.Equals(other.Identity) && ConfigurationStep == other.ConfigurationStep && ClampRevoluteJoint == other.ClampRevoluteJoint);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as ConfigurationConstraints);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Identity.GetHashCode();
                // The mask is folded with multiplier 31, so order matters and equal sequences give
                // equal hashes, in line with Equals; a null mask adds 0.
                hashCode = (hashCode * 397) ^ (MovingJoints != null ? MovingJoints.Aggregate(0, (hash, joint) => (hash * 31) ^ joint.GetHashCode()) : 0);
                hashCode = (hashCode * 397) ^ ConfigurationStep.GetHashCode();
                hashCode = (hashCode * 397) ^ ClampRevoluteJoint.GetHashCode();
                return hashCode;
            }
        }
        /// <summary>
        /// object.Equals handles nulls first, so two nulls are equal and one null is unequal, and
        /// it calls the override otherwise.
        /// </summary>
        public static bool operator ==(ConfigurationConstraints left, ConfigurationConstraints right)
        {
            return Equals(left, right);
        }
        public static bool operator !=(ConfigurationConstraints left, ConfigurationConstraints right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
