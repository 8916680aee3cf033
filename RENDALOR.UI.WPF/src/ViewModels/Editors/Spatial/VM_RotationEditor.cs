/*
 * Edits a rotation through one of four interchangeable formalisms, keeping a quaternion copy of
 * the rotation as the common ground between them. When an object is set, it is converted to
 * AsQuaternion and a sub-editor for the selected formalism is built from that quaternion; choosing
 * another formalism discards the sub-editor and builds a new one. The sub-editor's PropertyChanged
 * is watched, and each change to its EditedObject is read back as a quaternion and stored in the
 * edited object's own type. When the parent editor is a VM_Rotation, the angle unit is copied into
 * the Euler sub-editor on set and copied back on Validate.
 */
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using RENDALOR.Spatial;
using System.Collections.Generic;
using RENDALOR.Numerics;
using RENDALOR.Units.Angle;
using System;
using RENDALOR.Helpers;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_RotationEditor : VM_EditorBase
    {
        #region Fields

        /// <summary>
        /// Filled lazily by the Formalisms getter; maps each enum value, as an int, to its display
        /// name.
        /// </summary>
        private Dictionary<int, string> _formalisms;
        /// <summary>
        /// Euler is the formalism shown until the user picks another.
        /// </summary>
        private Formalism _editionFormalism = Formalism.Euler;
        private VM_EditorBase _formalismEditor;
        #endregion

        #region Properties
       
        public enum Formalism : int
        {
            AxisAngle,
            Euler,
            Matrix,
            Quaternion
        }

        public Dictionary<int, string> Formalisms
        {
            get
            {
                if (_formalisms == null)
                {
                    InitializeFormalisms();
                }
                return _formalisms;
            }
        }

        public KeyValuePair<int, string> SelectedFormalism
        {
            get
            {
                // Keys are the enum's integer values, as set in InitializeFormalisms.
                return Formalisms.FirstOrDefault(kv => kv.Key == (int)EditionFormalism);
            }
            set
            {
                // KeyValuePair equality compares both key and name, so reselecting the current
                // entry does nothing.
                if (!Equals(SelectedFormalism, value))
                {
                    // The EditionFormalism setter already raises SelectedFormalism and rebuilds
                    // the sub-editor.
                    EditionFormalism = (Formalism)value.Key;
                    OnPropertyChanged("SelectedFormalism");
                    Keyboard.ClearFocus();
                }
            }
        }

        public override bool AutoSize { get; } = true;

        public Formalism EditionFormalism
        {
            get
            {
                return _editionFormalism;
            }
            set
            {
                if (_editionFormalism != value)
                {
                    _editionFormalism = value;
                    OnPropertyChanged("SelectedFormalism");
                    OnPropertyChanged("EditionFormalism");
                    OnFormalismChanged();
                }
            }
        }

        public VM_EditorBase FormalismEditor
        {
            get
            { return _formalismEditor; }
            protected set
            {
                if (!Object.Equals(_formalismEditor, value))
                {
                    // Detach from the old sub-editor so a discarded editor no longer writes into
                    // EditedObject.
                    if (_formalismEditor != null)
                    { _formalismEditor.PropertyChanged -= OnRotationChanged; }
                    _formalismEditor = value;
                    OnPropertyChanged("FormalismEditor");
                    if (_formalismEditor != null)
                    {
                        // Removing before adding keeps a single handler attached even if this
                        // instance was subscribed before.
                        _formalismEditor.PropertyChanged -= OnRotationChanged;
                        _formalismEditor.PropertyChanged += OnRotationChanged;
                    }
                }
            }
        }

        #endregion

        #region Overrides

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();

            object editedObject = this.EditedObject;
            // Each supported type is normalised to a quaternion; for any other type AsQuaternion
            // keeps its previous value.
            if(editedObject is Quaternion) { AsQuaternion = (Quaternion)editedObject; }
            else if (editedObject is RotationMatrix)
            {
                AsQuaternion = new Quaternion((RotationMatrix)editedObject);
            }
            else if (editedObject is EulerRotation)
            {
                AsQuaternion = new Quaternion((EulerRotation)editedObject);
            }
            else if (editedObject is Vector3D)
            {
                AsQuaternion = new Quaternion((Vector3D)editedObject, true);
            }

            // This must follow the AsQuaternion assignment, since sub-editors such as
            // VM_RotationMatrixEditor read AsQuaternion in their constructor.
            OnFormalismChanged();

            editedObject = EditedObject;

            // The sub-editor was just rebuilt, so the unit is pushed into the fresh Euler editor,
            // and only when both it and a VM_Rotation parent exist.
            VM_EulerRotationEditor eulerEditor = FormalismEditor as VM_EulerRotationEditor;
            VM_Rotation parentEditor = ParentPropertyEditor as VM_Rotation;

            if (eulerEditor != null && parentEditor != null)
                eulerEditor.UnitSelector.SelectedUnit = parentEditor.UnitSelector.SelectedUnit;
        }

        #endregion

        #region Methods

        private void InitializeFormalisms()
        {
            Array values = Enum.GetValues(typeof(Formalism));
            string[] names = Enum.GetNames(typeof(Formalism));

            _formalisms = new Dictionary<int, string>(values.Length);
            // GetValues and GetNames both list members sorted by value, so index i pairs each
            // value with its own name, e.g. 1 with Euler.
            for (int i = 0; i < values.Length; i++)
            {
                _formalisms[(int)values.GetValue(i)] = names[i].ApplyStringConvention(StringConvention.Start);
            }
        }

        internal Quaternion AsQuaternion
        {
            get
            { return _asQuaternion; }
            set
            {
                if (!Object.Equals(_asQuaternion, value))
                {
                    _asQuaternion = value;
                    OnPropertyChanged("AsQuaternion");
                }
            }
        }
        private Quaternion _asQuaternion;

        /// <summary>
        /// Creates a new sub-editor on every call, even for the same formalism; the FormalismEditor
        /// setter moves the change subscription to it.
        /// </summary>
        protected virtual void OnFormalismChanged()
        {
            if(EditionFormalism == Formalism.Euler)
            {
                FormalismEditor = new VM_EulerRotationEditor(this);
            } else
            if (EditionFormalism == Formalism.Quaternion)
            {
                FormalismEditor = new VM_QuaternionEditor(this);
            } else
            if (EditionFormalism == Formalism.AxisAngle)
            {
                FormalismEditor = new VM_AxisAngleRotationEditor(this);
            } else
            if (EditionFormalism == Formalism.Matrix)
            {
                FormalismEditor = new VM_RotationMatrixEditor(this);
            }
        }

        private void OnRotationChanged(object sender, PropertyChangedEventArgs e)
        {
            IVM_RotationFormalismEditor ore = sender as IVM_RotationFormalismEditor;

            // Only changes to the sub-editor's EditedObject count; other property notifications
            // are ignored.
            if (ore != null && e.PropertyName.Equals("EditedObject"))
            {
                Quaternion q = ore.GetQuaternion();
                // The quaternion is converted into the type the edited object already has, e.g. an
                // EulerRotation stays a Z-Y-X EulerRotation; objects of other types are left
                // untouched.
                if (EditedObject is Quaternion) EditedObject = q;
                else if (EditedObject is RotationMatrix) EditedObject = new RotationMatrix(q);
                else if (EditedObject is EulerRotation) EditedObject = new EulerRotation(q, Axis.Z, Axis.Y, Axis.X);
                else if (EditedObject is Vector3D) EditedObject = new Vector3D(q);
            }
        }

        public override void Validate()
        {
            base.Validate();

            VM_EulerRotationEditor eulerEditor = FormalismEditor as VM_EulerRotationEditor;
            VM_Rotation parentEditor = ParentPropertyEditor as VM_Rotation;

            if (eulerEditor != null && parentEditor != null)
                parentEditor.UnitSelector.SelectedUnit = eulerEditor.UnitSelector.SelectedUnit;
        }
        #endregion
    }
}
