/*
 * Keeps a frame's position and rotation as separately bindable properties and turns each edit of
 * either one back into a new frame object. Loading a QuaternionFrame, EulerFrame or MatrixFrame
 * through EditedObject copies its parts into the backing fields. Changing Position or Rotation
 * afterwards rebuilds EditedObject as a frame of the same kind from the current pair.
 */
using RENDALOR.Spatial;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_EditableFrameProxy : VM_EditorBase
    {
        private IPosition _position;
        public IPosition Position
        {
            get => _position; 
            set
            {
                if (!Equals(_position, value))
                {
                    _position = value; 
                    OnPropertyChanged(nameof(Position));
                    OnFrameEdition();
                }
            }
        }

        private IRotation _rotation;
        public IRotation Rotation
        {
            get => _rotation;
            set
            {
                if (!Equals(_rotation, value))
                {
                    _rotation = value;
                    OnPropertyChanged(nameof(Rotation));
                    OnFrameEdition();
                }
            }
        }

        /// <summary>
        /// Writes the backing fields rather than the setters, so loading a frame does not run
        /// OnFrameEdition and rebuild the object that was just loaded. For any other object type
        /// the fields keep their earlier values, yet both notifications still fire.
        /// </summary>
        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            switch (EditedObject)
            {
                case QuaternionFrame quatFrame:
                    _position = quatFrame.Position;
                    _rotation = quatFrame.Rotation;
                    break;

                case EulerFrame eulFrame:
                    _position = eulFrame.Position;
                    _rotation = eulFrame.Rotation;                    
                    break;

                case MatrixFrame matFrame:
                    _position = matFrame.Position;
                    _rotation = matFrame.Rotation;
                    break;
            }

            OnPropertyChanged(nameof(Position));
            OnPropertyChanged(nameof(Rotation));
        }

        /// <summary>
        /// The casts require Position to be a Vector3D and Rotation to match the frame kind, for
        /// example a RotationMatrix for a MatrixFrame; otherwise an InvalidCastException is thrown.
        /// If EditedObject is none of the three types, nothing changes.
        /// </summary>
        private void OnFrameEdition()
        {
            if (EditedObject is QuaternionFrame)
            {
                EditedObject = new QuaternionFrame((Vector3D)Position, (Numerics.Quaternion)Rotation, true);
            }
            else if (EditedObject is EulerFrame)
            {
                EditedObject = new EulerFrame((Vector3D)Position, (EulerRotation)Rotation);
            }
            else if (EditedObject is MatrixFrame)
            {
                EditedObject = new MatrixFrame((Vector3D)Position, (RotationMatrix)Rotation);
            }
        }
    }
}
