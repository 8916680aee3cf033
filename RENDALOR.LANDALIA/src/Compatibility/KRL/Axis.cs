using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using System.Runtime.Serialization;
using RENDALOR.Units;
using RENDALOR.Units.Angle;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    /// <summary>
    /// Defines a robot axis in a LANDALIA specific fashion.
    /// </summary>
	[DataContract]
    public partial class Axis : System.IEquatable<Axis>
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Axis"/> class.
        /// </summary>
		public Axis()
		{		
        }

        /// <summary>
        /// Rotation of Joint 1 in degree.
        /// </summary>
		[DataMember]
		public Angle A1 { get; set; }

        /// <summary>
        /// Rotation of Joint 2 in degree.
        /// </summary>
        [DataMember]
		public Angle A2 { get; set; }

        /// <summary>
        /// Rotation of Joint 3 in degree.
        /// </summary>
        [DataMember]
		public Angle A3 { get; set; }

        /// <summary>
        /// Rotation of Joint 4 in degree.
        /// </summary>
        [DataMember]
		public Angle A4 { get; set; }

        /// <summary>
        /// Rotation of Joint 5 in degree.
        /// </summary>
        [DataMember]
		public Angle A5 { get; set; }

        /// <summary>
        /// Rotation of Joint 6 in degree.
        /// </summary>
        [DataMember]
		public Angle A6 { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="Axis"/> class.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        /// <returns>The axis.</returns>
        public static Axis Create(MotionAction motionAction)
        {
            return new Axis(motionAction);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(Axis other)
        {
            // The same reference returns true before any property is compared.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null || other.GetType() != GetType())
            {
                return false;
            }

            // Static object.Equals treats two null angles as equal and a single null as unequal,
            // so unset joints can still be compared.
            return Equals(A1, other.A1) && Equals(A2, other.A2) && Equals(A3, other.A3) && Equals(A4, other.A4)
                   && Equals(A5, other.A5) && Equals(A6, other.A6);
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
            // An Axis argument of the same runtime type is compared on the six joints.
            // Any other type casts to null and gives false.
            return Equals(obj as Axis);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Multiplying by 397 can overflow; unchecked makes it wrap rather than throw, even in
            // a checked build.
            unchecked
            {
                // Each joint is folded in order, and a null joint adds 0. For example, A1 hashing
                // to 2 and A2 hashing to 3 gives (2 * 397) ^ 3 = 793 before A3 is mixed in. The
                // hash covers the same six angles that Equals compares, so equal axes hash alike.
                var hashCode = A1?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (A2?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (A3?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (A4?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (A5?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (A6?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
    }
}
