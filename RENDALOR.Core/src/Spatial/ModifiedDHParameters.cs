/*
 * Stores the four modified Denavit-Hartenberg values, two rotations and two translations, raises
 * change notifications when they change, and converts between them and frames. ToMatrixFrame
 * builds a MatrixFrame from the values and transforms it by a reference frame. The MatrixFrame
 * constructor goes the other way, reading the values back from a frame's axes and position. The
 * Euler and quaternion constructors reach that constructor through a MatrixFrame conversion.
 * IsValid reports whether every value is a number.
 */
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Spatial
{
    [DataContract]
    public class ModifiedDHParameters : ChangeNotifyingObjectBase
    {
        [FunctionCategory("cbf6e3ca-9b89-4b65-ba82-ec5a56893ece")]
        [Function("{3E531682-EA35-4E66-B93F-87A565BB32B8}", "Modified Denavit Hartenberg", "Modified DH", "Creates a frame specified with modified Denavit-Hartenberg parameters.", -1)]
        [FunctionSet("8be9563f-52c3-4e0f-9908-b615bdd6ad86", "Modified Denavit Hartenberg", "Modified DH", "Creates a frame specified with modified Denavit-Hartenberg parameters.", 0)]
        [FunctionSuite("{3B6D71E3-31C4-48FB-9406-1BA60015A674}")]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        public static void ToMatrixFrame([Default(0.0)] Angle rx1, [Default(0.0)] Length tx1, [Default(0.0)] Angle rz2, [Default(0.0)] Length tz2, [Default(null)] MatrixFrame reference, out MatrixFrame frame)
        {
            // A missing reference is replaced by a freshly constructed MatrixFrame before the
            // transform.
            if (reference is null) reference = new MatrixFrame();
            frame = new MatrixFrame(new ModifiedDHParameters(rx1, tx1, rz2, tz2)).Transform(reference);
        }

        [Newtonsoft.Json.JsonConstructor]
        public ModifiedDHParameters()
        {
            // Starts every value at zero, which also leaves IsValid true.
            Rx1 = 0.0;
            Tx1 = 0.0;
            Rz2 = 0.0;
            Tz2 = 0.0;
        }
        public ModifiedDHParameters(ModifiedDHParameters dhParameters)
        {
            Rx1 = dhParameters.Rx1;
            Tx1 = dhParameters.Tx1;
            Rz2 = dhParameters.Rz2;
            Tz2 = dhParameters.Tz2;
        }
        public ModifiedDHParameters(rad rx1, m tx1, rad rz2, m tz2)
        {
            Rx1 = rx1;
            Tx1 = tx1;
            Rz2 = rz2;
            Tz2 = tz2;
        }
        /// <summary>
        /// Reads the rotations from the frame's axes: Rx1 from the y and z components of its Z
        /// axis, and Rz2 from the x components of its X and Y axes. With Z = (0, 0, 1) and X = (1,
        /// 0, 0), both come out as atan2(-0, 1) = 0.
        /// </summary>
        public ModifiedDHParameters(MatrixFrame frame)
        {
            // Atan2 keeps the sign of the tilt over the full range -π to π.
            Rx1 = Math.Atan2(-Vector3D.DotProduct(in Vector3D.YAxis, frame.Rotation.Z), Vector3D.DotProduct(in Vector3D.ZAxis, frame.Rotation.Z));
            // Tx1 is the x coordinate of the position; for example, position (2, 0, 3) gives 2.
            Tx1 = Vector3D.DotProduct(frame.Position, in Vector3D.XAxis);

            // Rz2 is also read through Atan2, so it likewise covers -π to π.
            Rz2 = Math.Atan2(-Vector3D.DotProduct(in Vector3D.XAxis, frame.Rotation.Y), Vector3D.DotProduct(in Vector3D.XAxis, frame.Rotation.X));
            // Tz2 projects the position on the frame's own Z axis rather than the world Z. With Z
            // = (0, 0, 1), the same position (2, 0, 3) gives 3.
            Tz2 = Vector3D.DotProduct(frame.Position, frame.Rotation.Z);
        }
        /// <summary>
        /// Both conversions go through MatrixFrame, so the extraction rules above apply unchanged.
        /// </summary>
        public ModifiedDHParameters(EulerFrame eulerFrame) : this(new MatrixFrame(eulerFrame)) { }
        public ModifiedDHParameters(QuaternionFrame quaternionFrame) : this(new MatrixFrame(quaternionFrame)) { }

        private rad Rx1_;
        [DataMember]
        public rad Rx1
        {
            get => Rx1_;
            set
            {
                // Notifications fire only on a real change: an equal value returns before either
                // event, and IsValid is raised after the property itself. The other three setters
                // follow the same order.
                if (Rx1_ != value)
                {
                    Rx1_ = value;
                    OnPropertyChanged(nameof(Rx1));
                }
                else return;
                OnPropertyChanged(nameof(IsValid));
            }
        }
        private m Tx1_;
        [DataMember]
        public m Tx1
        {
            get => Tx1_;
            set
            {
                if (Tx1_ != value)
                {
                    Tx1_ = value;
                    OnPropertyChanged(nameof(Tx1));
                }
                else return;
                OnPropertyChanged(nameof(IsValid));
            }
        }
        private rad Rz2_;
        [DataMember]
        public rad Rz2
        {
            get => Rz2_;
            set
            {
                if (Rz2_ != value) Rz2_ = value;
                else return;
                OnPropertyChanged(nameof(Rz2));
                OnPropertyChanged(nameof(IsValid));
            }
        }
        private m Tz2_;
        [DataMember]
        public m Tz2
        {
            get => Tz2_;
            set
            {
                if (Tz2_ != value) Tz2_ = value;
                else return;
                OnPropertyChanged(nameof(Tz2));
                OnPropertyChanged(nameof(IsValid));

            }
        }

        /// <summary>
        /// False when any of the four values is NaN; infinities still count as valid.
        /// </summary>
        public bool IsValid =>
            !(double.IsNaN(Rx1.Value) || double.IsNaN(Tx1.Value) || double.IsNaN(Rz2.Value) || double.IsNaN(Tz2.Value));

        public override string ToString()
        {
            // An invalid set prints the fixed text instead of showing NaN values.
            return IsValid ? "Modified DH (α: " + Rx1.ToString(8) + ", r: " + Tx1.ToString(8) + ", θ: " + Rz2.ToString(8) + ", d: " + Tz2.ToString(8) + ")" : "Invalid Modified DH";
        }
    }
}
