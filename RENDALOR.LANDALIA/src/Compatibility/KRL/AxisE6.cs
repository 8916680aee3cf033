using RENDALOR.Procedures.Actions;
using System.Runtime.Serialization;
using RENDALOR.Units;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    /// <summary>
    /// Defines a robot axis in a LANDALIA specific fashion. Includes the coordinates of optional external axis .
    /// </summary>
    [DataContract]
    public partial class AxisE6 : Axis, System.IEquatable<AxisE6>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AxisE6"/> class.
        /// </summary>
        public AxisE6()
        {
        }

        /// <summary>
        /// Coordinate of External Axis 1 (linear unit [mm], rotational unit [deg]).
        /// </summary>
        [DataMember]
        public IJointMeasurement E1 { get; set; }

        /// <summary>
        /// Coordinate of External Axis 2 (linear unit [mm], rotational unit [deg]).
        /// </summary>
        [DataMember]
        public IJointMeasurement E2 { get; set; }

        /// <summary>
        /// Coordinate of External Axis 3 (linear unit [mm], rotational unit [deg]).
        /// </summary>
        [DataMember]
        public IJointMeasurement E3 { get; set; }

        /// <summary>
        /// Coordinate of External Axis 4 (linear unit [mm], rotational unit [deg]).
        /// </summary>
        [DataMember]
        public IJointMeasurement E4 { get; set; }

        /// <summary>
        /// Coordinate of External Axis 5 (linear unit [mm], rotational unit [deg]).
        /// </summary>
        [DataMember]
        public IJointMeasurement E5 { get; set; }

        /// <summary>
        /// Coordinate of External Axis 6 (linear unit [mm], rotational unit [deg]).
        /// </summary>
        [DataMember]
        public IJointMeasurement E6 { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="AxisE6"/> class.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        /// <returns>The axis.</returns>
        public static new AxisE6 Create(MotionAction motionAction)
        {
            // This hides Axis.Create, so a call through AxisE6 returns the extended type. A call
            // through Axis still builds a plain Axis.
            return new AxisE6(motionAction);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(AxisE6 other)
        {
            // The same reference returns true before any value is compared.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            // All twelve values are compared with static object.Equals, so external axes that are
            // null on both sides count as equal. The joints are compared here directly, not
            // through the base method.
            return Equals(A1, other.A1) && Equals(A2, other.A2) && Equals(A3, other.A3) && Equals(A4, other.A4)
                    && Equals(A5, other.A5) && Equals(A6, other.A6) && Equals(E1, other.E1) && Equals(E2, other.E2)
                    && Equals(E3, other.E3) && Equals(E4, other.E4) && Equals(E5, other.E5) && Equals(E6, other.E6);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only an AxisE6 can match. A plain Axis argument casts to null and returns false.
            return Equals(obj as AxisE6);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // unchecked lets the multiplication by 397 wrap on overflow instead of throwing.
            unchecked
            {
                // This starts from the six-joint hash of Axis and continues the same
                // multiply-and-xor chain. Each external axis is mixed in order, and a null one
                // adds 0. The hash covers the same twelve values that Equals compares.
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (E1?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (E2?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (E3?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (E4?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (E5?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (E6?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
    }
}
