/*
 * Holds the four classic Denavit-Hartenberg values of a joint: a rotation about Z, a shift along
 * Z, a rotation about X and a shift along X. It converts between these values and matrix frames,
 * reading them back from a frame by projecting its position and axes. Setters raise change
 * notifications. ToMatrixFrame exposes the conversion as a registered function.
 */
namespace RENDALOR.Spatial
{
    using RENDALOR.Reflection.Attributes;
    using RENDALOR.Units;
    using RENDALOR.Units.Angle;
    using RENDALOR.Units.Length;
    using Newtonsoft.Json;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class DHParameters : ChangeNotifyingObjectBase
    {
        /// <summary>
        /// Identifier of the function set, passed to the FunctionSet attribute on ToMatrixFrame.
        /// </summary>
        internal const string DHParametersSet = "9fe97512-ff43-4e40-bcc7-ad526d244860";

        private rad _rz1;
        private m _tz1;
        private rad _rx2;
        private m _tx2;

        [FunctionSuite("{3B6D71E3-31C4-48FB-9406-1BA60015A674}")]
        [FunctionSet(DHParameters.DHParametersSet, "Denavit Hartenberg", "Classic DH", "Creates a frame specified with classic Denavit-Hartenberg parameters.", 3)]
        [Function("{33B24E04-83AD-4675-9B6B-84A5475EB7E9}", "Denavit Hartenberg", "Classic DH", "")]
        public static void ToMatrixFrame(
            [Default(0.0)] Angle rz1,
            [Default(0.0)] Length tz1,
            [Default(0.0)] Angle rx2,
            [Default(0.0)] Length tx2,
            [Default(null)] MatrixFrame reference,
            out MatrixFrame frame)
        {
            // A null reference is replaced by a newly built MatrixFrame, so both branches build
            // the same DH frame and differ only in the frame it is transformed by.
            if (reference is not null)
            {
                frame = new MatrixFrame(new DHParameters(rz1, tz1, rx2, tx2)).Transform(reference);
            }
            else
            {
                reference = new MatrixFrame();
                frame = new MatrixFrame(new DHParameters(rz1, tz1, rx2, tx2)).Transform(reference);
            }
        }

        /// <summary>
        /// Json.NET uses this constructor and starts from zero values. Because the class is a
        /// DataContract, only the DataMember properties are then filled, through their setters.
        /// </summary>
        [JsonConstructor]
        public DHParameters()
        {
            this._rz1 = 0.0;
            this._tz1 = 0.0;
            this._rx2 = 0.0;
            this._tx2 = 0.0;
        }

        public DHParameters(DHParameters dhParameters)
        {
            this._rz1 = dhParameters.Rz1;
            this._tz1 = dhParameters.Tz1;
            this._rx2 = dhParameters.Rx2;
            this._tx2 = dhParameters.Tx2;
        }

        public DHParameters(rad rz1, m tz1, rad rx2, m tx2)
        {
            this._rz1 = rz1;
            this._tz1 = tz1;
            this._rx2 = rx2;
            this._tx2 = tx2;
        }

        /// <summary>
        /// Example: a frame with world-aligned axes at position (1, 0, 2) gives Rz1 = atan2(0, 1) =
        /// 0, Tz1 = 2, Rx2 = atan2(0, 1) = 0 and Tx2 = 1.
        /// </summary>
        public DHParameters(MatrixFrame frame)
        {
            // Atan2 keeps the sign of the angle over the full range -π to π.
            this._rz1 = Math.Atan2(Vector3D.DotProduct(Vector3D.YAxis, frame.Rotation.X), Vector3D.DotProduct(Vector3D.XAxis, frame.Rotation.X));
            this._tz1 = Vector3D.DotProduct(frame.Position, Vector3D.ZAxis);
            // Rx2 is the tilt of the frame's Z axis from world Z, again signed.
            this._rx2 = Math.Atan2(Vector3D.DotProduct(Vector3D.ZAxis, frame.Rotation.Y), Vector3D.DotProduct(Vector3D.ZAxis, frame.Rotation.Z));
            // Tx2 is measured along the frame's own X axis, not world X, so it depends on the
            // frame's rotation.
            this._tx2 = Vector3D.DotProduct(frame.Position, frame.Rotation.X);
        }

        /// <summary>
        /// Euler and quaternion frames are first turned into a MatrixFrame, then decoded by the
        /// frame constructor.
        /// </summary>
        public DHParameters(EulerFrame eulerFrame)
            : this(new MatrixFrame(eulerFrame))
        { }

        public DHParameters(QuaternionFrame quaternionFrame)
            : this(new MatrixFrame(quaternionFrame))
        { }

        [DataMember]
        public rad Rz1
        {
            get => this._rz1;
            set
            {
                // Notifications fire only on a real change, IsValid first and then the property.
                // The other three setters follow the same rule.
                if (!(this._rz1 == value))
                {
                    this._rz1 = value;
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("Rz1");
                }
            }
        }

        [DataMember]
        public m Tz1
        {
            get => this._tz1;
            set
            {
                if (!(this._tz1 == value))
                {
                    this._tz1 = value;
                    this.OnPropertyChanged("IsValid");
                    OnPropertyChanged("Tz1");
                }
            }
        }

        [DataMember]
        public rad Rx2
        {
            get => this._rx2;
            set
            {
                if (!(this._rx2 == value))
                {
                    this._rx2 = value;
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("Rx2");
                }
            }
        }

        [DataMember]
        public m Tx2
        {
            get => this._tx2;
            set
            {
                if (!(this._tx2 == value))
                {
                    this._tx2 = value;
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("Tx2");
                }
            }
        }

        /// <summary>
        /// False as soon as any value is NaN; infinite values still count as valid.
        /// </summary>
        public bool IsValid
        {
            get {
                if (double.IsNaN(Rz1.Value))
                {
                    return false;
                }
                if (double.IsNaN(Tz1.Value))
                {
                    return false;
                }
                if (double.IsNaN(Rx2.Value))
                {
                    return false;
                }
                return !double.IsNaN(Tx2.Value);
            }
        }

        public override string ToString()
        {
            // Prints θ for Rz1, d for Tz1, α for Rx2 and a for Tx2.
            if (IsValid)
            {
                return $"Classical DH (θ: {Rz1.ToString(8)}, d: {Tz1.ToString(8)}, α: {Rx2.ToString(8)}, a: {Tx2.ToString(8)})";
            }
            return "Invalid Classical DH";
        }
    }
}
