namespace RENDALOR.Spatial
{
    using RENDALOR.Reflection.Attributes;
    using RENDALOR.Units;
    using RENDALOR.Units.Angle;
    using RENDALOR.Units.Length;
    using Newtonsoft.Json;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Classic Denavit-Hartenberg values: rotation about Z, offset along Z, twist about X, offset
    /// along X.
    /// </summary>
    [DataContract]
    public class DHParameters : ChangeNotifyingObjectBase
    {
        internal const string DHParametersSet = "9fe97512-ff43-4e40-bcc7-ad526d244860";

        private rad zm;
        private m zn;
        private rad zo;
        private m zp;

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
            // With no reference the frame is built against a default MatrixFrame, so a null
            // reference still gives a frame.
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

        [JsonConstructor]
        public DHParameters()
        {
            this.zm = 0.0;
            this.zn = 0.0;
            this.zo = 0.0;
            this.zp = 0.0;
        }

        public DHParameters(DHParameters dhParameters)
        {
            this.zm = dhParameters.Rz1;
            this.zn = dhParameters.Tz1;
            this.zo = dhParameters.Rx2;
            this.zp = dhParameters.Tx2;
        }

        public DHParameters(rad rz1, m tz1, rad rx2, m tx2)
        {
            this.zm = rz1;
            this.zn = tz1;
            this.zo = rx2;
            this.zp = tx2;
        }

        public DHParameters(MatrixFrame frame)
        {
            // Atan2 keeps the sign of the angle over the full range -π to π.
            this.zm = Math.Atan2(Vector3D.DotProduct(Vector3D.YAxis, frame.Rotation.X), Vector3D.DotProduct(Vector3D.XAxis, frame.Rotation.X));
            // Tz1 is the position's length along world Z.
            this.zn = Vector3D.DotProduct(frame.Position, Vector3D.ZAxis);
            // Rx2 is the tilt of the frame's Z axis from world Z, again signed.
            this.zo = Math.Atan2(Vector3D.DotProduct(Vector3D.ZAxis, frame.Rotation.Y), Vector3D.DotProduct(Vector3D.ZAxis, frame.Rotation.Z));
            // Tx2 is measured along the frame's own X axis, not world X, so it differs from Tz1's
            // reference.
            this.zp = Vector3D.DotProduct(frame.Position, frame.Rotation.X);
        }

        /// <summary>
        /// Converted through MatrixFrame so all frame types share one extraction rule.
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
            get => this.zm;
            set
            {
                // Equal values raise no events, so listeners see only real changes.
                if (!(this.zm == value))
                {
                    this.zm = value;
                    // IsValid depends on every value, so each setter also announces it.
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("Rz1");
                }
            }
        }

        [DataMember]
        public m Tz1
        {
            get => this.zn;
            set
            {
                if (!(this.zn == value))
                {
                    this.zn = value;
                    this.OnPropertyChanged("IsValid");
                    OnPropertyChanged("Tz1");
                }
            }
        }

        [DataMember]
        public rad Rx2
        {
            get => this.zo;
            set
            {
                if (!(this.zo == value))
                {
                    this.zo = value;
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("Rx2");
                }
            }
        }

        [DataMember]
        public m Tx2
        {
            get => this.zp;
            set
            {
                if (!(this.zp == value))
                {
                    this.zp = value;
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("Tx2");
                }
            }
        }

        /// <summary>
        /// Invalid as soon as any of the four values is NaN; infinities still count as valid.
        /// </summary>
        public bool IsValid
        {
            get {
                rad zm = Rz1;
                if (double.IsNaN(zm.Value))
                {
                    return false;
                }
                m zn = Tz1;
                if (double.IsNaN(zn.Value))
                {
                    return false;
                }
                rad zo = Rx2;
                if (double.IsNaN(zo.Value))
                {
                    return false;
                }
                m zp = Tx2;
                return !double.IsNaN(zp.Value);
            }
        }

        public override string ToString()
        {
            if (IsValid)
            {
                rad zm = Rz1;
                m zn = Tz1;
                rad zo = Rx2;
                m zp = Tx2;
                // Values are printed to 8 places, with θ, d, α and a as the usual symbols for Rz1,
                // Tz1, Rx2 and Tx2.
                return $"Classical DH (θ: {zm.ToString(8)}, d: {zn.ToString(8)}, α: {zo.ToString(8)}, a: {zp.ToString(8)})";
            }
            return "Invalid Classical DH";
        }
    }
}
