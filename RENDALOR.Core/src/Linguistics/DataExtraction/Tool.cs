/*
 * Captures the tool-related facts of a kinematic graph for data extraction: which motion mechanism
 * carries the tool, its active end point, whether the robot holds the tool, and its mass, centre
 * of mass and tool frame. The graph constructor splits the mechanism into process, motion and
 * robot parts and derives these values from them, while the JSON constructor restores them
 * directly. Create(MotionAction) drops robot-held tools for joint-space motions, and the equality
 * members compare the captured values.
 */
using RENDALOR.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Mass;
using Newtonsoft.Json;
using System;
using ProcessTool = RENDALOR.Objects.Mechanisms.Processes.Tool;

namespace RENDALOR.Linguistics.DataExtraction {
    public class Tool : Identified, IEquatable<Tool> {
        private bool onRobot;
        private kg mass;
        private MatrixFrame centerOfMass;
        private MatrixFrame toolFrame;

        public Tool() { }
        public Tool(KinematicGraph mechanism) {
            // Only the process, motion and robot subgraphs are used here; the motion subgraph
            // becomes Creator and supplies the active end point.
            Helpers.ExtractMechanicalConfiguration(mechanism, null, null, out KinematicGraph process, out KinematicGraph motion, out KinematicGraph robot, out _, out _);

            Creator = motion;

            ActiveEndPoint = Creator?.ActiveEndPoint;

            // A null Creator yields the alias NullTool, and a Creator whose Identity is null
            // yields UnknownTool.
            Identity = Creator is null ? new Identifier("NullTool") : Creator?.Identity ?? new Identifier("UnknownTool");

            mass = (kg)0d;
            centerOfMass = null;

            // Without a motion graph or an end point there is nothing to locate, so the tool
            // counts as robot-held and keeps zero mass and null frames.
            if (motion is null || ActiveEndPoint is null) {
                onRobot = true;
                return;
            }

            // The assignment records onRobot in the same step: it is true only when the process
            // subgraph exists and is the robot subgraph.
            if (onRobot = (process is not null && process == robot)) {
                toolFrame = Creator.GetActiveEndPointLocation(false, false);
                // When the motion base is not mounted directly on the process end point target,
                // the end point location is re-expressed relative to that target by
                // left-multiplying it by the motion base's location; if that location cannot be
                // found, the unconverted frame is kept.
                if (!ReferenceEquals(process.ActiveEndPoint.Target, Creator.Base)) {
                    MatrixFrame locationOfMotionWrtProcess = Creator.Base.LocationWithRespectTo(process.ActiveEndPoint.Target, mechanism, false);
                    if (locationOfMotionWrtProcess is not null)
                        toolFrame = locationOfMotionWrtProcess.Multiply(ToolFrame);
                }
            } else {
                // A tool not held by the robot is located in world coordinates and returns here,
                // so its mass stays zero and its centre of mass stays null.
                toolFrame = mechanism.LocateInWorld(ActiveEndPoint.Target);
                return;
            }

            if (motion.Creator is ProcessTool t) {
                centerOfMass = t.CenterOfMass;
                mass = t.Mass?.Value ?? (kg)0d;
            }

            // Zero mass, whether unset on the process tool or because there is no process tool,
            // falls back to the sum of the motion segment masses, e.g. segments of 1.5 kg and 2 kg
            // give 3.5 kg.
            if (Mass.Equals(0d))
                foreach (Part segment in motion.Segments)
                    mass += (kg)segment.Mass;
        }
        [JsonConstructor]
        private Tool(Mechanism creator, Connection activeEndPoint, bool onRobot, kg mass, MatrixFrame centerOfMass, MatrixFrame toolFrame) {
            Creator = creator;
            ActiveEndPoint = activeEndPoint;
            this.onRobot = onRobot;
            this.mass = mass;
            this.centerOfMass = centerOfMass;
            this.toolFrame = toolFrame;
        }

        public Mechanism Creator { get; }
        public Connection ActiveEndPoint { get; }
        public bool OnRobot {
            get => onRobot;
            set {
                if(onRobot != value) {
                    onRobot = value;
                    OnPropertyChanged();
                }
            }
        }
        public kg Mass {
            get => mass;
            set {
                if(mass != value) {
                    mass = value;
                    OnPropertyChanged();
                }
            }
        }
        public MatrixFrame CenterOfMass {
            get => centerOfMass;
            set {
                if(centerOfMass != value) {
                    centerOfMass = value;
                    OnPropertyChanged();
                }
            }
        }
        public MatrixFrame ToolFrame {
            get => toolFrame;
            set {
                if(toolFrame != value) {
                    toolFrame = value;
                    OnPropertyChanged();
                }
            }
        }

        public static Tool Create(KinematicGraph mechanism) => new Tool(mechanism);
        public static Tool Create(MotionAction motionAction) {
            if (motionAction is null)
                return null;
            Tool retVal = new Tool(motionAction.KinematicActor);
            // Joint-space motion with a robot-held tool yields null instead of a Tool; this
            // includes the case with no motion graph or end point.
            return retVal is null ? null : motionAction.Settings.Space == RENDALOR.Motion.Settings.MotionSpace.Joint && retVal.OnRobot ? null : retVal;
        }

        #region Equality Members
        /// <summary>
        /// Creator and ActiveEndPoint are compared with !=, and identity is compared by alias only.
        /// </summary>
        public bool Equals(Tool other) => other is null
                                                    ? false
                                                    : ReferenceEquals(this, other)
                                                        ? true
                                                        : Creator != other.Creator
                                                            ? false
                                                            : OnRobot != other.OnRobot
                                                                ? false
                                                                : !Mass.Equals(other.Mass)
                                                                    ? false
                                                                    : !object.Equals(CenterOfMass, other.CenterOfMass)
                                                                        ? false
                                                                        : !object.Equals(Identity.Alias, other.Identity.Alias)
                                                                            ? false
                                                                            : ActiveEndPoint != other.ActiveEndPoint
                                                                                ? false
                                                                                : object.Equals(ToolFrame, other.ToolFrame);
        public override bool Equals(object other) {
            if (Creator == other)
                return true;
            return Equals(other as Tool);
        }

        /// <summary>
        /// The hash mixes ToolFrame, Mass, CenterOfMass and OnRobot with the multiplier 397; Equals
        /// compares all of these values too.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = (ToolFrame?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ Mass.GetHashCode();
                hashCode = ((hashCode * 397) ^ CenterOfMass?.GetHashCode()) ?? 0;
                hashCode = (hashCode * 397) ^ OnRobot.GetHashCode();
                return hashCode;
            }
        }
        #endregion
    }
}
