/*
 * Edits a rotation as one vector whose direction is the rotation axis and whose length is the
 * angle, shown as four fields X, Y, Z and θ. GetValues splits the stored vector into a unit axis
 * and its magnitude, CreateFromValues rebuilds it from the fields, and GetQuaternion converts it
 * for the rotation editor.
 */
using System;
using RENDALOR.Spatial;
using RENDALOR.UI.WPF.ViewModels.Units;
using RENDALOR.Units;
using RENDALOR.Units.Angle;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_AxisAngleRotationEditor : VM_VectorEditorBase, IVM_RotationFormalismEditor
    {
        private static readonly IMeasurement _measurementPrototype = new Angle((rad) 0d);

        public VM_AxisAngleRotationEditor(VM_RotationEditor rotationEditor)
        {
            Aliases = new[] { "X", "Y", "Z", "θ" };
            // Order matches Aliases: the three axis fields are absolute, θ is not.
            IsAbsolute = new[] { true, true, true, false };
            RotationEditor = rotationEditor;
            var q = RotationEditor.AsQuaternion;
            EditedObject = new Vector3D(q);
        }

        private VM_RotationEditor RotationEditor { get; }


        public override string[] Aliases { get; }
        public override bool[] IsAbsolute { get; }

        public override IMeasurement GetMeasurementPrototype()
        {
            return _measurementPrototype;
        }

        public override object CreateFromValues(double[] values)
        {
            var angle = values[3];
            var length = Math.Sqrt(values[0] * values[0] + values[1] * values[1] + values[2] * values[2]);
            // Dividing the angle by the typed axis length normalizes the axis in the same step,
            // e.g. axis (0,0,2) with angle 0.5 gives scale 0.25. A zero-length axis yields the
            // zero vector.
            var scale = length > 0d ? angle / length : 0d;
            // The unit axis is scaled by the angle, so axis (0,0,1) with angle 0.5 gives (0,0,0.5).
            return new Vector3D(values[0] * scale, values[1] * scale,
                values[2] * scale);
        }

        public override double[] GetValues()
        {
            if (!(EditedObject is Vector3D aa)) return null;
            var angle = aa.Magnitude;
            var axis = aa.Normalize();
            return new[] { axis.X, axis.Y, axis.Z, angle };
        }

        public Numerics.Quaternion GetQuaternion()
        {
            var aa = (Vector3D) EditedObject;
            var angle = aa.Magnitude;
            return new Numerics.Quaternion(aa.Normalize(), (rad) angle);
        }
    }
}
