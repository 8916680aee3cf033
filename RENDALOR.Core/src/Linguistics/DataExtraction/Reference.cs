/*
 * Describes the frame a motion target is given in: who created it, whether the robot carries it or
 * something else moves it, which kinematic graph holds it, and its frame. It is built either from
 * an object directly, which gives its world location, or from a motion action. For an action, the
 * host of the target's Cartesian frame is resolved and Helpers.ExtractMechanicalConfiguration
 * supplies the robot, holder and motion target that pick the case. Properties raise
 * OnPropertyChanged only on a real change. Records sharing a Creator are equal, and the hash uses
 * only Creator.
 */
using JetBrains.Annotations;

namespace RENDALOR.Linguistics.DataExtraction
{
    using ExtendedObjects = Objects.Reference;
    using KinematicGraph = Kinematics.KinematicGraph;
    using MatrixFrame = Spatial.MatrixFrame;

    public class Reference : Identified,
                                  System.IEquatable<Reference>
    {
        /// <summary>
        /// Object the record was built from; it stays null for the parameterless constructor, a
        /// null object, or an action whose target frame has no host.
        /// </summary>
        public readonly ExtendedObjects Creator;
        bool onRobot, isExternallyMoved;
        KinematicGraph holder;
        MatrixFrame frame;
        MatrixFrame frameInActorBase;

        #region Instantiation

            public Reference() {}
            /// <summary>
            /// The alias is read null-conditionally, so a null object gives a null alias; the body
            /// then returns early, leaving Creator and frame unset.
            /// </summary>
            public Reference(ExtendedObjects reference) : base(reference?.Identity.Alias) 
            {
                if (reference == null) return;
                Creator = reference;
                frame = reference.LocationInWorld(false);
            }
            public Reference(Procedures.Actions.MotionAction action) : base(action?.Settings
                                                                                  ?.Target
                                                                                  ?.Frame
                                                                                  ?.CartesianFrame
                                                                                  ?.Host?.Identity.Alias)
            {
                var host = action.Settings?.Target?.Frame?.CartesianFrame?.Host;
                if (host == null)
                {
                    // With no host there is no frame to locate, so an identity frame is used and
                    // Frame is still set.
                    frame = RENDALOR.Spatial.MatrixFrame.Identity.Clone();
                    return;
                }
                Creator = host;
                // Only the robot, the reference holder and the motion target are used; the other
                // outputs are discarded.
                Helpers.ExtractMechanicalConfiguration(action,
                                                      out var robot,
                                                      out _,
                                                      out _,
                                                      out var referenceHolder,
                                                      out var motionTarget);
                // No holder, or a holder whose Base is the target host itself, means the reference
                // is fixed. Only this path sets frameInActorBase; the other paths leave it null.
                if (referenceHolder == null
                    || ReferenceEquals(referenceHolder.Base, motionTarget?.Frame?.CartesianFrame?.Host))
                {
                    onRobot           = false;
                    isExternallyMoved = false;
                    frame             = Creator.LocationInWorld(false);
                    // Reads the Frame property, so the world frame must be assigned on the line
                    // above first.
                    frameInActorBase  = Frame.RelativeTo(action.KinematicGraph.BaseLocation);
                    return;
                }
                // A holder that is the robot itself makes OnRobot true and IsExternallyMoved
                // false; any other holder gives the reverse.
                onRobot = ReferenceEquals(referenceHolder, robot);
                isExternallyMoved = !OnRobot;
                holder = referenceHolder;
                // If the target host is the holder's flange target, the graph's equivalent vertex
                // supplies the frame. Otherwise, Creator's location in the base is expressed
                // relative to the flange target's location in the base.
                if (ReferenceEquals(motionTarget.Frame.CartesianFrame.Host, referenceHolder.Flange.Target))
                {
                    action.KinematicGraph.GetEquivalentVertex(Creator, out var equivalentFrame);
                    frame = equivalentFrame;
                }
                else
                    frame = action.KinematicGraph.LocateInBase(Creator).RelativeTo(action.KinematicGraph.LocateInBase(referenceHolder.Flange.Target));
            }

        #endregion

        #region Properties
            public bool OnRobot
            {
                get => onRobot;

                set
                {
                    // Returning on an unchanged value keeps listeners from receiving empty change
                    // notifications; the other setters follow the same pattern.
                    if (onRobot == value) return;
                    onRobot = value;
                    OnPropertyChanged();
                }
            }

            public bool IsExternallyMoved
            {
                get => isExternallyMoved;

                set
                {
                    if (isExternallyMoved == value) return;
                    isExternallyMoved = value;
                    OnPropertyChanged();
                }
            }

            [NotNull]
            public KinematicGraph Holder
            {
                get => holder;

                set
                {
                    if (Equals(holder, value)) return;
                    holder = value;
                    OnPropertyChanged();
                }
            }

            [NotNull]
            public MatrixFrame Frame
            {
                get => frame;

                set
                {
                    if (frame == value) return;
                    frame = value;
                    OnPropertyChanged();
                }
            }

            [NotNull]
            public MatrixFrame FrameInActorBase
            {
                get => frameInActorBase;

                set
                {
                    if (frameInActorBase == value) return;
                    frameInActorBase = value;
                    OnPropertyChanged();
                }
            }
        #endregion

        #region Instance Methods
            public static Reference Create(ExtendedObjects reference)
                => new Reference(reference);

            public static Reference Create(Procedures.Actions.MotionAction action)
                => new Reference(action);

            /// <summary>
            /// A shared Creator returns true before any field is compared, even when flags or
            /// frames differ; two records that both lack a Creator are equal too. FrameInActorBase
            /// never takes part.
            /// </summary>
            public bool Equals(Reference other)
            {
                if (other == null) return false;
                if (ReferenceEquals(this, other)) return true;
                if (ReferenceEquals(Creator, other.Creator)) return true;

                return Equals(Creator, other.Creator)
                       && Equals(Identity.Alias, other.Identity.Alias)
                       && OnRobot == other.OnRobot
                       && IsExternallyMoved == other.IsExternallyMoved
                       && Equals(Holder, other.Holder)
                       && Equals(Frame, other.Frame);
            }

            public override bool Equals(object other)
            {
                // Passing the Creator object itself also counts as equal, so a record matches its
                // source object.
                if (ReferenceEquals(Creator, other))
                    return true;
                else
                    return Equals(other as Reference);
            }

            /// <summary>
            /// Only the creator is hashed, since references sharing a creator are equal, so equal
            /// objects still hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    return Creator is null ? 0 : Creator.GetHashCode();
                }
            }
        #endregion
    }
}
