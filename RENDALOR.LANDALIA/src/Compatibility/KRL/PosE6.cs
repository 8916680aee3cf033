using System;
using System.Runtime.Serialization;
using RENDALOR.LANDALIA.Helpers;
using RENDALOR.Linguistics;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    /// <summary>
    /// Symbolic class representing a six-axis LANDALIA robot configuration defined in terms of absolute joint positions (PosE6 in KRL).
    /// </summary>
    /// <remarks>
    /// PosE6 refers to absolute joint positions, meaning the exact position of each axis.
    /// Absolute joint positions specific joint positions or angles, while relative joint position indicate movements relative to the current position,
    /// published by LANDALIA as Pose in their language KRL here: https://web.archive.org/web/20181030232735/https://www.landalia.com/-/media/landalia-downloads/imported/8350ff3ca11642998dbdc81dcc2ed44c/landalia_krl_reference_en.pdf.
    /// </remarks>
    [DataContract]
    public class PosE6 : Pos, IEquatable<PosE6>
    {
        /// <summary>
        /// External axis unit for the first external axis (E1), can be linear or rotational axis depending on the robot.
        /// </summary>
        private IJointPosition _e1;

        /// <summary>
        /// External axis unit for the second external axis (E2), can be linear or rotational axis depending on the robot.
        /// </summary>
        private IJointPosition _e2;

        /// <summary>
        /// External axis unit for the third external axis (E3), can be linear or rotational axis depending on the robot.
        /// </summary>
        private IJointPosition _e3;

        /// <summary>
        /// External axis unit for the fourth external axis (E4), can be linear or rotational axis depending on the robot.
        /// </summary>
        private IJointPosition _e4;

        /// <summary>
        /// External axis unit for the fifth external axis (E5), can be linear or rotational axis depending on the robot.
        /// </summary>
        private IJointPosition _e5;

        /// <summary>
        /// External axis unit for the sixth external axis (E6), can be linear or rotational axis depending on the robot.
        /// </summary>
        private IJointPosition _e6;

        /// <summary>
        /// Initializes an empty instance of the <see cref="PosE6"/> type.
        /// </summary>
        public PosE6()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PosE6"/> type from a <see cref="MotionAction"/>.
        /// </summary>
        /// <param name="motionAction">The <see cref="MotionAction"/> from which to derive this instance.</param>
        public PosE6(MotionAction motionAction) : base(motionAction)
        {
            // A null action, a null actor, or an actor without external axes leaves E1 through E6
            // null.
            var actor = motionAction?.Actor;

            if (actor is null || !motionAction.ActorHasExternalAxes())
            {
                return;
            }

            // Entries 6 to 11 of the mapped positions fill E1 to E6, so the first six entries are
            // never read here.
            var jointPositions = RENDALOR.Linguistics.Helpers.GetMappedJointPositions(motionAction);

            // Each check guards one index, so a short array fills only the leading axes. For
            // example, a length of 8 sets E1 and E2 and leaves E3 to E6 null. Entries past index
            // 11 are ignored.
            if (jointPositions.Length >= 7)
            {
                _e1 = jointPositions[6];
            }

            if (jointPositions.Length >= 8)
            {
                _e2 = jointPositions[7];
            }

            if (jointPositions.Length >= 9)
            {
                _e3 = jointPositions[8];
            }

            if (jointPositions.Length >= 10)
            {
                _e4 = jointPositions[9];
            }

            if (jointPositions.Length >= 11)
            {
                _e5 = jointPositions[10];
            }

            if (jointPositions.Length >= 12)
            {
                _e6 = jointPositions[11];
            }
        }

        /// <summary>
        /// External axis unit for the first external axis (E1), can be linear or rotational axis depending on the robot.
        /// </summary>
        [DataMember]
        public IJointPosition E1
        {
            get => _e1;
            set
            {
                // The static Equals accepts nulls on either side. Assigning an equal value returns
                // early and raises no change notification.
                if (Equals(_e1, value))
                {
                    return;
                }

                _e1 = value;
                // The notification is raised only after the field already holds the new value, so
                // handlers read the updated axis.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// External axis unit for the second external axis (E2), can be linear or rotational axis depending on the robot.
        /// </summary>
        [DataMember]
        public IJointPosition E2
        {
            get => _e2;
            set
            {
                if (Equals(_e2, value))
                {
                    return;
                }

                _e2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// External axis unit for the third external axis (E3), can be linear or rotational axis depending on the robot.
        /// </summary>
        [DataMember]
        public IJointPosition E3
        {
            get => _e3;
            set
            {
                if (Equals(_e3, value))
                {
                    return;
                }

                _e3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// External axis unit for the fourth external axis (E4), can be linear or rotational axis depending on the robot.
        /// </summary>
        [DataMember]
        public IJointPosition E4
        {
            get => _e4;
            set
            {
                if (Equals(_e4, value))
                {
                    return;
                }

                _e4 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// External axis unit for the fifth external axis (E5), can be linear or rotational axis depending on the robot.
        /// </summary>
        [DataMember]
        public IJointPosition E5
        {
            get => _e5;
            set
            {
                if (Equals(_e5, value))
                {
                    return;
                }

                _e5 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// External axis unit for the sixth external axis (E6), can be linear or rotational axis depending on the robot.
        /// </summary>
        [DataMember]
        public IJointPosition E6
        {
            get => _e6;
            set
            {
                if (Equals(_e6, value))
                {
                    return;
                }

                _e6 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="PosE6"/> from a <see cref="MotionAction"/>.
        /// </summary>
        /// <param name="action">The <see cref="MotionAction"/> from which to derive a <see cref="PosE6"/> instance.</param>
        /// <returns>A new <see cref="PosE6"/> instance.</returns>
        public static PosE6 Create(MotionAction action) => new(action);

        /// <inheritdoc />
        public bool Equals(PosE6 other)
        {
            // Equals(object) passes anything that is not a PosE6 here as null, so such objects
            // always compare unequal.
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two axes that are both null count as equal, and a null axis never equals a set one.
            // The chain stops at the first mismatch.
            return Equals(E1, other.E1) && Equals(E2, other.E2) && Equals(E3, other.E3) && Equals(E4, other.E4) &&
                   Equals(E5, other.E5) && Equals(Frame, other.Frame) && Equals(E6, other.E6);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as PosE6);

        /// <inheritdoc />
        public override int GetHashCode() => (((((base.GetHashCode() * 397 ^ (E1 != null ? E1.GetHashCode() : 0)) * 397 ^ (E2 != null ? E2.GetHashCode() : 0)) * 397 ^ (E3 != null ? E3.GetHashCode() : 0)) * 397 ^ (E4 != null ? E4.GetHashCode() : 0)) * 397 ^ (E5 != null ? E5.GetHashCode() : 0)) * 397 ^ (this.E6 != null ? this.E6.GetHashCode() : 0);

    }
}
