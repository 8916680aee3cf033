/*
 * Edits a rotation as three Euler angles with their axes, starting from the owning rotation
 * editor's quaternion decomposed in Z, Y, X order. SetComponents splits the current EulerRotation
 * into three axis-aware components. RebuildFromComponents reads them back, including any axis the
 * user changed, into a new EulerRotation. GetQuaternion then converts the result back to a
 * quaternion. Angle values are cast to rad and measured with an Angle prototype.
 */
using System;
using RENDALOR.Units;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_EulerRotationEditor : VM_VectorEditorBase, IVM_RotationFormalismEditor
    {
        private static readonly IMeasurement _measurementPrototype = new RENDALOR.Units.Angle.Angle(0d);

        private string[] _aliases = new string[] { "Z", "Y", "X" };
        public override bool[] IsAbsolute { get; } = new bool[3];
        public VM_EulerRotationEditor(VM_RotationEditor rotationEditor)
        {
            RotationEditor = rotationEditor;
            EditedObject = new EulerRotation(RotationEditor.AsQuaternion, Axis.Z, Axis.Y, Axis.X);
        }

        private VM_RotationEditor RotationEditor { get; }

        public override string[] Aliases => _aliases;

        public override IMeasurement GetMeasurementPrototype()
        {
            return _measurementPrototype;
        }
        public override void RebuildFromComponents()
        {
            // Requires at least three VM_EulerRotationComponent entries, which SetComponents
            // creates. The aliases are taken from the components before the rotation is rebuilt.
            VM_EulerRotationComponent c1 = (VM_EulerRotationComponent)Components[0],
                                        c2 = (VM_EulerRotationComponent)Components[1],
                                        c3 = (VM_EulerRotationComponent)Components[2];
            _aliases = new[] { c1.Alias, c2.Alias, c3.Alias };
            EditedObject = new EulerRotation((rad)c1.Value, (rad)c2.Value, (rad)c3.Value, c1.Axis, c2.Axis, c3.Axis);            
        }

        public override object CreateFromValues(double[] values)
        {
            // Throws on every call; Euler rotations are rebuilt through RebuildFromComponents,
            // which also reads the axes.
            throw new NotSupportedException();
        }

        public override double[] GetValues()
        {
            if (EditedObject is EulerRotation eulRot)
            {
                return new double[] { eulRot.FirstAngle.Value, eulRot.SecondAngle.Value, eulRot.ThirdAngle.Value };
            }
            return null;
        }

        public override void SetComponents()
        {
            Components.Clear();
            if (EditedObject is EulerRotation eulRot)
            {
                // Each component's alias is its axis name, for example Z, Y and X for the initial
                // rotation.
                Components.Add(new VM_EulerRotationComponent(this, eulRot.FirstAxis.ToString(), eulRot.FirstAngle.Value, eulRot.FirstAxis));
                Components.Add(new VM_EulerRotationComponent(this, eulRot.SecondAxis.ToString(), eulRot.SecondAngle.Value, eulRot.SecondAxis));
                Components.Add(new VM_EulerRotationComponent(this, eulRot.ThirdAxis.ToString(), eulRot.ThirdAngle.Value, eulRot.ThirdAxis));
            }
        }

        public Numerics.Quaternion GetQuaternion()
        {
            // The cast fails unless EditedObject is an EulerRotation.
            return new Numerics.Quaternion((EulerRotation)EditedObject);
        }
    }
}
