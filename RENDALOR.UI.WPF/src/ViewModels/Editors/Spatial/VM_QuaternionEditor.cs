/*
 * Edits a rotation directly as its four quaternion components W, X, Y and Z. It starts from the
 * owning rotation editor's quaternion, and GetQuaternion returns the edited one unchanged.
 */
using RENDALOR.Units;
using RENDALOR.Spatial;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_QuaternionEditor : VM_VectorEditorBase, IVM_RotationFormalismEditor
    {
        public override string[] Aliases { get; } = new string[] { "W", "X", "Y", "Z" };
        public override bool[] IsAbsolute { get; } = new[] { true, true, true, true };

        public VM_QuaternionEditor(VM_RotationEditor rotationEditor)
        {
            RotationEditor = rotationEditor;
            EditedObject = RotationEditor.AsQuaternion;
        }
        private VM_RotationEditor RotationEditor { get; }

        public override IMeasurement GetMeasurementPrototype()
        {
            // No measurement prototype is supplied, so these components carry no unit.
            return null;
        }

        public override object CreateFromValues(double[] values)
        {
            return new RENDALOR.Numerics.Quaternion(values);
        }

        public override double[] GetValues()
        {
            if (EditedObject is RENDALOR.Numerics.Quaternion q)
            {
                return q.Components;
            }
            return null;
        }

        /// <summary>
        /// Casts directly, so EditedObject must be a RENDALOR.Numerics.Quaternion.
        /// </summary>
        public RENDALOR.Numerics.Quaternion GetQuaternion() => (RENDALOR.Numerics.Quaternion)EditedObject;
    }
}
