/*
 * Holds a six-component force and torque value, three forces along X, Y and Z and three torques
 * about them, with value equality and copying. Only the Values array is marked for data-contract
 * serialization, so the six properties are written out through it in X, Y, Z, RX, RY, RZ order.
 */
using RENDALOR.Physics;
using RENDALOR.Units.Force;
using RENDALOR.Units.Torque;
using System.Runtime.Serialization;

namespace RENDALOR
{
    namespace Physics
    {
        [DataContract]
        public partial class ForceTorqueScrew : System.IEquatable<ForceTorqueScrew>, ICloneable<ForceTorqueScrew>
        {
            /// <summary>
            /// Passes each of the six components to the component constructor; Clone relies on
            /// this.
            /// </summary>
            protected ForceTorqueScrew(ForceTorqueScrew clonee)
                : this(clonee.X, clonee.Y, clonee.Z, clonee.RX, clonee.RY, clonee.RZ)
            {
            }

            public Newton X { get; set; }
            public Newton Y { get; set; }
            public Newton Z { get; set; }
            public NewtonMeter RX { get; set; }
            public NewtonMeter RY { get; set; }
            public NewtonMeter RZ { get; set; }

            [DataMember]
            public double[] Values { get { return new[] { X.Value, Y.Value, Z.Value, RX.Value, RY.Value, RZ.Value }; } }

            public bool Equals(ForceTorqueScrew other)
            {
                // True for the same reference, false for null, otherwise true only when all six
                // components match pairwise.
                return ReferenceEquals(this, other) || (other != null
                           && X.Equals(other.X)
                           && Y.Equals(other.Y)
                           && Z.Equals(other.Z)
                           && RX.Equals(other.RX)
                           && RY.Equals(other.RY)
                           && RZ.Equals(other.RZ));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ForceTorqueScrew);
            }

            public ForceTorqueScrew Clone()
            {
                return new ForceTorqueScrew(this);
            }
        }
    }
}
