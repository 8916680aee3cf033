/*
 * Edits a rotation as the nine entries of a rotation matrix on behalf of VM_RotationEditor. The
 * constructor seeds the matrix from the owner's AsQuaternion, so the owner must have set it first.
 * Edits come back as a RotationMatrix, and GetQuaternion lets the owner read the result as a
 * quaternion.
 */
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using System.Linq;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using RelativeSource = System.Windows.Data.RelativeSource;
using UserControl = System.Windows.Controls.UserControl;
using RENDALOR.Units;
using System.Runtime.CompilerServices;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_RotationMatrixEditor : VM_VectorEditorBase, IVM_RotationFormalismEditor
    {
        #region Properties

        private VM_RotationEditor RotationEditor { get; }

        public override string[] Aliases { get; }
        
        public override bool[] IsAbsolute { get; }
        #endregion

        #region Constructor
        public VM_RotationMatrixEditor(VM_RotationEditor rotationEditor)
        {
            // Nine labels, three per axis X, Y and Z.
            Aliases = new string[] { "Xx", "Xy", "Xz",
                                     "Yx", "Yy", "Yz",
                                     "Zx", "Zy", "Zz"};
            // All nine entries are flagged absolute, whereas the three angles of VM_Rotation are
            // flagged not absolute.
            IsAbsolute = new bool[9] { true, true, true,
                                       true, true, true,
                                       true, true, true};
            RotationEditor = rotationEditor;

            Quaternion q = RotationEditor.AsQuaternion;
            EditedObject = new RotationMatrix(q);
        }
        #endregion

        #region Overrides

        public override object CreateFromValues(double[] values)
        {
            return new RotationMatrix(values, true);
        }

        public override double[] GetValues()
        {
            RotationMatrix rm;
            // Any other type in EditedObject makes GetValues return null.
            if (EditedObject is RotationMatrix)
            {
                rm = (RotationMatrix)EditedObject;
                return rm.ToArray();
            }
            return null;
        }

        public override IMeasurement GetMeasurementPrototype()
        {
            // No measurement prototype is given for matrix entries, unlike the Angle prototype of
            // VM_Rotation.
            return null;
        }

        public Quaternion GetQuaternion()
        {
            // Assumes EditedObject still holds a RotationMatrix, as set in the constructor.
            return new Quaternion((RotationMatrix)this.EditedObject);
        }
        #endregion
    }
}
