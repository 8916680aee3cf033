/*
 * A pose that pairs an optional Cartesian frame, placed relative to a host, with an optional set
 * of joint values, and raises a property-change notification whenever either part is replaced. The
 * geometric edits read the Cartesian frame, in world coordinates when the input direction or
 * reference is given in the world, write the result back relative to the host, and then set the
 * joint values to null. Cloning copies each part through its own Clone. Equality compares identity
 * and both parts, while the hash uses only the two parts.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Motion;
using RENDALOR.Units;

namespace RENDALOR.Spatial
{
    [DataContract()]
    public class CompositeFrame : Identified, ICloneable<CompositeFrame>, IEquatable<CompositeFrame>
    {
        private ReferencedFrame _cartesianFrame;
        private JointPositions _jointFrame;

        public CompositeFrame()
        {

        }

        public CompositeFrame(ReferencedFrame cartesianFrame, string alias = null) : base(alias)
        {
            _cartesianFrame = cartesianFrame;
        }

        public CompositeFrame(JointPositions jointFrame, string alias = null) : base(alias)
        {
            _jointFrame = jointFrame;
        }

        public CompositeFrame(ReferencedFrame cartesianFrame, JointPositions jointFrame, string alias = null) : base(alias)
        {
            _cartesianFrame = cartesianFrame;
            _jointFrame = jointFrame;
        }

        /// <summary>
        /// Null parts stay null in the copy.
        /// </summary>
        protected CompositeFrame(CompositeFrame clonee) : base(clonee, false)
        {
            _cartesianFrame = clonee.CartesianFrame?.Clone();
            _jointFrame = clonee.JointFrame?.Clone();
        }

        [DataMember()]
        public ReferencedFrame CartesianFrame
        {
            get => _cartesianFrame;
            set
            {
                _cartesianFrame = value;
                OnPropertyChanged(nameof(CartesianFrame));
            }
        }

        [DataMember()]
        public JointPositions JointFrame
        {
            get => _jointFrame;
            set
            {
                _jointFrame = value;
                OnPropertyChanged(nameof(JointFrame));
            }
        }

        public CompositeFrame Clone() => 
            new CompositeFrame(this);

        /// <summary>
        /// Returns true only when from has joint values and some index differs from to: to has no
        /// joints, to is shorter, or the values are not Equal. Example: from [1,2,3] and to [1,2]
        /// gives true, because index 2 is past the end of to. If from has no joints, the result is
        /// false whatever to holds. Both arguments must be non-null.
        /// </summary>
        public static bool HasJointDisplacement(CompositeFrame from, CompositeFrame to)
        {
            if (from == null)
                throw new ArgumentInvalidAlert("Joint Motion Detection Failed.", nameof(from));

            if (to == null)
                throw new ArgumentInvalidAlert("Joint Motion Detection Failed.", nameof(to));

            // Captured once so the lambda does not re-read to.JointFrame for every element.
            var toValues = to.JointFrame?.Values;
            return from.JointFrame != null && from.JointFrame.Values.Where((value, nJoint) => 
                toValues == null || nJoint >= toValues.Count() || !value.Equals(toValues[nJoint])).Any();
        }

        /// <summary>
        /// Needs a non-null CartesianFrame, and also a Host when isDirectionInWorld is true,
        /// because the aligned world location is converted back relative to the host's world
        /// location.
        /// </summary>
        public void AlignAxis(Axis axis, bool flip, Vector3D direction, bool project, bool isDirectionInWorld)
        {
            var location = isDirectionInWorld
                ? CartesianFrame.LocationInWorld()
                : CartesianFrame.Frame;

            location = MatrixFrame.AlignAxis(location, axis, flip, direction, project);

            CartesianFrame.Frame = isDirectionInWorld
                ? location.RelativeTo(CartesianFrame.Host.LocationInWorld())
                : location;

            JointFrame = null;
        }

        /// <summary>
        /// With no reference, Frame.Multiply(transformation) is passed to Relocate. With a
        /// reference, the world location is transformed by reference times transformation and then
        /// re-expressed relative to the host. Both branches discard the joint values.
        /// </summary>
        public void Transform(MatrixFrame transformation, MatrixFrame reference = null)
        {
            if (reference == null)
            {
                CartesianFrame.Frame = CartesianFrame.Frame.Relocate(CartesianFrame.Frame,
                    CartesianFrame.Frame.Multiply(transformation));
            }
            else
            {
                var realTransformation = CartesianFrame.LocationInWorld().Transform(
                    reference.Multiply(transformation));

                CartesianFrame.Frame = realTransformation.RelativeTo(CartesianFrame.Host.LocationInWorld());
            }

            JointFrame = null;
        }

        /// <summary>
        /// Flips the frame only when the chosen axis points against direction (negative dot
        /// product), using a half turn about another axis that keeps the position. Z is used for X
        /// or Y, and Y is used for Z. Example: X = (1,0,0) and direction (-1,0,0) give a dot of -1,
        /// and a half turn about Z reverses X. A dot of 0 leaves the frame unchanged.
        /// </summary>
        internal void FlipToAlign(Vector3D direction, Axis axis, bool isDirectionInWorld)
        {
            var location = isDirectionInWorld
                ? CartesianFrame.LocationInWorld()
                : CartesianFrame.Frame;

            // X serves as the value when axis matches none of the cases.
            var axisValue = location.Rotation.X;

            switch (axis)
            {
                case Axis.X:
                    axisValue = location.Rotation.X;
                    break;
                case Axis.Y:
                    axisValue = location.Rotation.Y;
                    break;
                case Axis.Z:
                    axisValue = location.Rotation.Z;
                    break;
            }

            if (axisValue.DotProduct(in direction) < 0)
            {
                var position = location.Position;
                var rotation = location.Rotation;

                Vector3D flipAxis;

                switch (axis)
                {
                    case Axis.X:
                        flipAxis = rotation.Z;
                        break;
                    case Axis.Y:
                        flipAxis = rotation.Z;
                        break;
                    case Axis.Z:
                        flipAxis = rotation.Y;
                        break;
                    default:
                        flipAxis = rotation.Z;
                        break;
                }

                location = new MatrixFrame(position, rotation.Rotate(flipAxis, (Units.Angle.rad)Math.PI));
            }

            CartesianFrame.Frame = isDirectionInWorld
                ? location.RelativeTo(CartesianFrame.Host.LocationInWorld())
                : location;

            JointFrame = null;
        }

        public override bool Equals(object obj) =>  
            Equals(obj as CompositeFrame);

        public bool Equals(CompositeFrame other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static object.Equals accepts parts that are null on either side.
            return Identity.Equals(other.Identity) 
                   && Equals(CartesianFrame, other.CartesianFrame) 
                   && Equals(JointFrame, other.JointFrame);
        }

        /// <summary>
        /// Identity is left out, which keeps equal objects sharing a hash because equality requires
        /// equal parts. If both parts are null, the hash is 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((CartesianFrame != null ? CartesianFrame.GetHashCode() : 0) * 397) ^ (JointFrame != null ? JointFrame.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// object.Equals returns true for two nulls, false if only one side is null, and otherwise
        /// calls Equals(object).
        /// </summary>
        public static bool operator ==(CompositeFrame left, CompositeFrame right) => 
            Equals(left, right);

        public static bool operator !=(CompositeFrame left, CompositeFrame right) => 
            !Equals(left, right);
    }
}
