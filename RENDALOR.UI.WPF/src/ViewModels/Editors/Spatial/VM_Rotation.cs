/*
 * Presents a rotation as three editable angles in Z, Y, X order, whatever rotation type the edited
 * property holds. GetValues turns an EulerRotation, Vector3D, RotationMatrix or Quaternion into a
 * Z-Y-X EulerRotation and reads its three angles. CreateFromValues goes the other way: it builds
 * an intrinsic Z-Y-X EulerRotation and converts it back to the property's current type, so the
 * property keeps its type after an edit.
 */
using RENDALOR.Spatial;
using RENDALOR.Numerics;
using RENDALOR.Units.Angle;
using System;
using RENDALOR.Units;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_Rotation : VM_VectorBase
    {
        private static readonly IMeasurement _measurementPrototype = new Angle((rad)0d);

        /// <summary>
        /// Labels for the three values, in the same order as the axes passed to EulerRotation in
        /// both conversion methods.
        /// </summary>
        private string[] _aliases = new string[] { "rZ", "rY", "rX" };
        public override string[] Aliases
        {
            get
            { return _aliases; }
            protected set
            {
                if (!Object.Equals(_aliases, value))
                {
                    _aliases = value;
                    OnPropertyChanged("Aliases");
                }
            }
        }

        public override bool[] IsAbsolute { get; } = new bool[] { false, false, false };

        public override bool IsExtensible => true;

        public VM_Rotation()
        {  }

        public override object CreateFromValues(double[] values)
        {
            EulerRotation result = new EulerRotation((rad)values[0], (rad)values[1], (rad)values[2], Axis.Z, Axis.Y, Axis.X, RotationConvention.Intrinsic);

            // The current property value only picks the output type; its contents are replaced by
            // the new angles. Any other type, including null, gets the EulerRotation itself.
            if (((CustomPropertyItem)base.PropertyItem).Value is RotationMatrix)
            { return new RotationMatrix(result); }
            if (((CustomPropertyItem)base.PropertyItem).Value is Quaternion)
            { return new Quaternion(result); }
            if (((CustomPropertyItem)base.PropertyItem).Value is Vector3D)
            { return new Vector3D(result); }

            return result;
        }

        public override double[] GetValues()
        {
            EulerRotation euler;
            RotationMatrix matrix;
            object value = ((CustomPropertyItem)base.PropertyItem).Value;

            // Each supported type is first normalised to a Z-Y-X EulerRotation so the three angles
            // always mean the same axes; unrecognised types make GetValues return null rather than
            // throw.
            if (value is EulerRotation) { euler = (EulerRotation)value; }
            else if (value is Vector3D)
            { euler = new EulerRotation((Vector3D)value, Axis.Z, Axis.Y, Axis.X); }
            else if (value is RotationMatrix)
            {
                matrix = (RotationMatrix)value;
                euler = new EulerRotation(matrix, Axis.Z, Axis.Y, Axis.X);
            }
            else if (value is Quaternion)
            {
                Quaternion q = (Quaternion)value;
                euler = new EulerRotation(q, Axis.Z, Axis.Y, Axis.X);
            }
            else
            { return null; }

            double[] result = new double[3];
            // Index 0 holds the Z angle, 1 the Y angle and 2 the X angle, matching the aliases rZ,
            // rY, rX.
            result[0] = euler.FirstAngle.InSystemUnits();
            result[1] = euler.SecondAngle.InSystemUnits();
            result[2] = euler.ThirdAngle.InSystemUnits();

            return result;
        }

        public override IMeasurement GetMeasurementPrototype()
        {
            return _measurementPrototype;
        }
    }
}
