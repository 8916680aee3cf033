using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Kinematics;
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Units.Length;
using static RENDALOR.LANDALIA.Helpers.Linguistics;
using static RENDALOR.Units.Absolute.Absolute;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    /// <summary>
    /// Defines a position of a robot in a LANDALIA specific fashion.
    /// </summary>
	[DataContract]
    public class Pos : Identified, System.IEquatable<Pos>
    {
        /// <summary>
        /// The creator of this pos.
        /// </summary>
        protected object _creator;
        private EulerFrame _frame;
        private bool[] _status;
        private bool[] _turn;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pos"/> class.
        /// </summary>
		public Pos()
        {
            // The parameterless form starts with an empty frame rather than null, so Frame is set
            // until it is assigned otherwise.
            _frame = new EulerFrame();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pos"/> class.
        /// </summary>
        /// <param name="frame">The euler frame.</param>
        protected Pos(EulerFrame frame)
        {
            // The frame is kept as given and may be null; GetHashCode maps a null frame to 0.
            _frame = frame;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pos"/> class.
        /// </summary>
        /// <param name="frame">The matrix frame.</param>
        public Pos(MatrixFrame frame)
            : this(frame == null ? null : new EulerFrame(frame.Position, new EulerRotation(frame.Rotation, RENDALOR.Spatial.Axis.Z, RENDALOR.Spatial.Axis.Y, RENDALOR.Spatial.Axis.X)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pos"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        public Pos(Motion.Settings.Target target)
            : this(target?.Frame?.CartesianFrame?.Frame)
        {
            // A null target leaves only the frame from the chained constructor, with no identity,
            // creator or turn bits.
            if (target == null)
                return;

            var jointFrame = target.Frame?.JointFrame;

            // Identity, creator and turn bits come only from a target that has a joint frame.
            // Without one, _creator stays null and equality falls back to comparing frames.
            if (jointFrame != null)
            {
                Identity = target?.Identity;
                _creator = target;
                _turn = CreateTurn(target.Frame.JointFrame.Values);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pos"/> class.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        public Pos(MotionAction motionAction)
            : this(motionAction?.Settings?.Target)
        {
            // Unlike the chained constructor, this step needs motionAction, its actor and its
            // solved state to be non-null.
            _status = CreateStatus(motionAction);
            // Turn bits from the solved target replace any that were set from the programmed
            // target's joints.
            _turn = CreateTurn(motionAction?.SolvedSettings?.Target?.Frame?.JointFrame?.Values);

            if (TurnBits == null || TurnBits.Length == 0)
            {
                _turn = CreateTurn(motionAction?.SolvedState?.TransitionalKinematicState?.JointPositions?.Values);
            }
        }

        /// <summary>
        /// The frame of this position.
        /// </summary>
        [DataMember]
        public EulerFrame Frame
        {
            get => _frame;
            set
            {
                // Assigning an equal frame is ignored, so no change notification is raised.
                if (Equals(_frame, value))
                {
                    return;
                }

                _frame = value;
                OnPropertyChanged(nameof(Frame));
            }
        }

        /// <summary>
        /// Integer sum coded 5 status bits of the current point.
        /// bit 0 -> tool oriente, 1 -> not <c>-180 degree</c> less axis 1 <c>-180 degree</c>,
        /// bit 2 -> <c>-135 degree</c> not less axis 3 <c>+135 degree</c>, bit 3 -> <c>-135 degree</c>
        /// not less axis 5 <c>+135 degree</c>, bit 4 -> collision check active.
        /// </summary>
        [DataMember]
        public bool[] StatusBits {
            get => _status;
            set 
            {
                // Arrays compare by reference here, so a new array holding the same bits still
                // counts as a change.
                if (Equals(_status, value))
                {
                    return;
                }

                _status = value;
                // Status is derived from StatusBits, so both property names are raised.
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(StatusBits));
            }
        }

        /// <summary>
        /// Integer sum coded 8 turn bits of the current point.
        /// bit 0 -> axis 1 = positive, 1 -> axis 2 = positive, 2 -> axis 3 = positive, 3 -> axis 4 = positive,
        /// bit 4 -> axis 5 = positive, bit 5 -> axis 6 = positive, bit 6 -> axis 7 = positive, bit 7 -> axis 8 = positive.
        /// </summary>
        [DataMember]
        public bool[] TurnBits
        {
            get => _turn;
            set
            {
                if (Equals(_turn, value))
                {
                    return;
                }

                _turn = value;
                // Turn is derived from TurnBits, so both property names are raised.
                OnPropertyChanged(nameof(Turn));
                OnPropertyChanged(nameof(TurnBits));
            }
        }

        /// <summary>
        /// Integer sum coded 5 status bits of the current point.
        /// bit 0 -> tool oriente, 1 -> not <c>-180 degree</c> less axis 1 <c>-180 degree</c>,
        /// bit 2 -> <c>-135 degree</c> not less axis 3 <c>+135 degree</c>, bit 3 -> <c>-135 degree</c>
        /// not less axis 5 <c>+135 degree</c>, bit 4 -> collision check active.
        /// </summary>
        public int? Status => StatusBits != null
            ? (int?)BitsToInt(StatusBits)
            : null;

        /// <summary>
        /// Integer sum coded 8 turn bits of the current point.
        /// bit 0 -> axis 1 = positive, 1 -> axis 2 = positive, 2 -> axis 3 = positive, 3 -> axis 4 = positive,
        /// bit 4 -> axis 5 = positive, bit 5 -> axis 6 = positive, bit 6 -> axis 7 = positive, bit 7 -> axis 8 = positive.
        /// </summary>
        public int? Turn => TurnBits != null
            ? (int?)BitsToInt(TurnBits)
            : null;

        /// <summary>
        /// Creates a new instance of the <see cref="Pos"/> class.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns>The pos.</returns>
        public static Pos Create(Sample sample)
        {
            // A pos built from the programmed position alone has no creator, status bits or turn
            // bits.
            return new Pos(new EulerFrame(sample.ProgrammedPosition));
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Pos"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>The pos.</returns>
        public static Pos Create(MotionAction action)
        {
            return new Pos(action);
        }

        /// <summary>
        /// Creates in array with all five status bits of the current point.
        /// bit 0 -> wrist point at non-negative X, 1 -> axis 3 not negative, 2 -> axis 5 negative within one turn,
        /// bits 3 and 4 are not set.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        public static bool[] CreateStatus(MotionAction motionAction)
        {
            // The array always has five entries, and bits 3 and 4 are left false.
            var bits = new bool[5];
            var activeKinematics = motionAction.KinematicActor;
            var targetPosition = motionAction.SolvedState.TransitionalKinematicState.JointPositions;
            // The actor is jogged to the solved joints before the wrist is located, so the
            // location reflects this pose. This changes the actor's state.
            activeKinematics.Jog(targetPosition);
            // ActiveJoints[4] is the fifth joint, so the actor needs at least five active joints
            // and the solved positions need at least five values.
            var wristFlange = activeKinematics.LocateInBase(activeKinematics.ActiveJoints[4].Target);
            bits[0] = wristFlange.Position.X >= 0;
            bits[1] = targetPosition.Values[2] >= 0;
            var period = 2 * Math.PI;
            // The C# remainder keeps the sign of the dividend, so adding one period and taking the
            // remainder again maps the angle into [0, 2π). For example, -1 becomes about 5.28,
            // which is above π and sets the bit; 1 stays 1 and leaves the bit clear. Values are
            // treated as radians.
            bits[2] = ((targetPosition.Values[4] % period + period) % period) > Math.PI;
            bits[3] = false;
            bits[4] = false;
            return bits;
        }

        /// <summary>
        /// Creates in array with all six turn bits of the current point.
        /// Bit is true, when axis value is smaller than 0.
        /// </summary>
        /// <param name="jointPositions">The joint positions.</param>
        public static bool[] CreateTurn(double[] jointPositions)
        {
            const int maxJoints = 6;
            // Select is deferred, so nothing is evaluated until ToArray below.
            var jointIsNegative = jointPositions?.Select(pos => LessThan(pos, 0));
            // Null input yields an empty array, never null.
            if (jointPositions is null)
            {
                return Array.Empty<bool>();
            }

            // At most six bits are kept: seven joints give six bits, and four joints give four.
            jointIsNegative = jointIsNegative?.Take(jointPositions.Length > maxJoints
                ? maxJoints
                : jointPositions.Length);

            return jointIsNegative?.ToArray();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(Pos other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other is null)
                return false;
            // Two poses match when they share a non-null creator, or otherwise when their frames
            // are equal, including when both frames are null.
            return (_creator != null && Equals(_creator, other._creator)) || object.Equals(Frame, other.Frame);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as Pos);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // A null frame hashes to 0. Otherwise only the frame is hashed, not the creator or the
            // bits.
            if (Frame == null)
                return 0;
            return Frame.GetHashCode();
        }
    }
};
