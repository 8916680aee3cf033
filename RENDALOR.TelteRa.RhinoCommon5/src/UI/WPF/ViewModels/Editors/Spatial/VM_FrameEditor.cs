/*
 * Edits a single spatial frame, stored as a matrix, Euler or quaternion frame, and links it to
 * Rhino through one picked frame on a brep or mesh and through a gumball. A picked frame and a
 * moved gumball both become a MatrixFrame first, and are then written back in whatever
 * representation the edited object already has. GetPlane goes the other way, turning the current
 * value into a Rhino plane, which OnEditedObjectSet hands to the shared selectable-editor helpers.
 * Entering the view switches the viewport display on and leaving it switches the display off.
 * Dispose detaches the gumball handler that the constructor attaches.
 */
using RENDALOR.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.ViewModels.Editors.Spatial;
using Prism.Regions;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI.Gumball;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Spatial
{
    using RENDALOR.Runtime.Converters;
    [DataContract]
    public class VM_FrameEditor : RENDALOR.UI.WPF.ViewModels.Editors.Spatial.VM_FrameEditor, IAlternateDisplayProvider, INavigationAware, IRhinoSelectableEditor
    {
        #region Fields

        /// <summary>
        /// Viewport display for this editor. It stays null until InitializeDisplay creates it.
        /// </summary>
        private IAlternateDisplay _display;

        /// <summary>
        /// Backing value for WasItemJustSelected; it starts false.
        /// </summary>
        private bool _wasItemJustSelected = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// One frame is picked, on a brep or a mesh; moving a gumball moves the edited frame.
        /// </summary>
        public VM_FrameEditor()
        {
            // The handler attached here is detached in Dispose, so the gumball manager keeps
            // calling into this editor until then.
            Gumballs = new GumballManager();
            Gumballs.GumballMoved += OnGumballMoved;
            // The selector accepts at most one frame, and only a frame whose parent is a Volume or
            // a Mesh.
            Selection = new RhinoSelection(new RhinoSelector(
                new ObservableCollection<SelectableRhinoType> { SelectableRhinoType.Frame }, maximum: 1,
                parentTypes: new ObservableCollection<SelectableRhinoType> { SelectableRhinoType.Volume, SelectableRhinoType.Mesh }));
        }

        #endregion Constructors

        #region Properties

        /// <inheritdoc/>
        [Browsable(false)]
        [DataMember]
        public override object EditedObject => base.EditedObject;

        [Browsable(false)]
        public IAlternateDisplay Display
        {
            get => _display;
            protected set
            {
                // Listeners are notified only when a different display is assigned; assigning the
                // same instance again raises nothing.
                if (!Equals(_display, value))
                {
                    _display = value;
                    OnPropertyChanged();
                }
            }
        }

        [Browsable(false)]
        public GumballManager Gumballs { get; }

        [Browsable(false)]
        public RhinoSelection Selection { get; }

        [Browsable(false)]
        public bool WasItemJustSelected
        {
            get => _wasItemJustSelected;
            set
            {
                if (_wasItemJustSelected != value)
                {
                    _wasItemJustSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion Properties

        #region INavigationAware methods

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to its view
        /// instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        /// <summary>
        /// Entering the view turns the display on and leaving it turns the display off, both with
        /// the default propagation and refresh flags.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext) => ToggleDisplay(true);

        public void OnNavigatedFrom(NavigationContext navigationContext) => ToggleDisplay(false);

        /// <summary> Gets a plane aligned to the frame. </summary>
        /// <returns>Plane representing the frame, or null if a valid frame is not set.</returns>
        public Plane? GetPlane()
        {
            // A MatrixFrame is used as it is, while Euler and quaternion frames are rebuilt from
            // their position and a rotation matrix, so all three reach the same plane converter;
            // any other edited type, or none, gives null.
            object edited = EditedObject;
            if (edited == null)
                return null;

            MatrixFrame frame = edited as MatrixFrame;
            if (frame == null)
            {
                if (edited is EulerFrame eulerFrame)
                    frame = new MatrixFrame(eulerFrame.Position, new RotationMatrix(eulerFrame.Rotation));
                else if (edited is QuaternionFrame quaternionFrame)
                {
                    Numerics.Quaternion rotation = quaternionFrame.Rotation;
                    frame = new MatrixFrame(quaternionFrame.Position, new RotationMatrix(rotation));
                }
            }

            return frame == null ? (Plane?)null : Converter<MatrixFrame, Plane>.From(frame);
        }

        #endregion INavigationAware methods

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            // The plane of the new value is passed to the helper, and it is null when the value is
            // not a known frame type.
            SelectableEditorHelpers.OnEditedObjectSet(this, GetPlane());
        }

        /// <inheritdoc/>
        public override void Select(IShell shell) => SelectableEditorHelpers.SelectHelper(this, shell);

        /// <inheritdoc/>
        public virtual bool TryConvertSelection(IRhinoSelectable selection, out object converted)
        {
            // Only frames on a brep or on a mesh are accepted; any other selection returns false
            // before the change callback is attached.
            MatrixFrame frame = null;

            if (selection is FrameOnBrep frameOnBrep)
                frame = frameOnBrep.Value;
            else if (selection is FrameOnMesh frameOnMesh)
                frame = frameOnMesh.Value;

            converted = null;
            if (frame == null)
                return false;

            // After this, changes to the picked Rhino object re-run the conversion through
            // OnSelectionChanged.
            selection.OnDocumentObjectChanged = OnSelectionChanged;

            // The picked frame comes back in the current value's representation: for example, an
            // Euler value stays Euler, with its rotation read in Z, Y, X axis order. If the
            // current value is none of the three frame types, converted stays null and the method
            // returns false.
            object old = EditedObject;
            if (old is MatrixFrame)
                converted = frame;
            else if (old is EulerFrame)
                converted = new EulerFrame(frame.Position, new EulerRotation(frame.Rotation, Axis.Z, Axis.Y, Axis.X));
            else if (old is QuaternionFrame)
                converted = new QuaternionFrame(frame.Position, new Numerics.Quaternion(frame.Rotation), true);

            return converted != null;
        }

        /// <inheritdoc/>
        public void OnSelectionChanged() => SelectableEditorHelpers.TryConvertSelectionHelper(this);

        #region IAlternateDisplayProvider methods

        public void InitializeDisplay()
        {
            // The display is created only once; later calls keep the existing instance.
            if (Display == null)
                Display = new FrameEditorDisplay(this);
        }

        /// <inheritdoc/>
        /// <param name="refresh">Invalidate alternate displays and request a redraw</param>
        public void ToggleDisplay(bool enable, bool propagateToParent = true, bool propagateToChild = true, bool refresh = true) => SelectableEditorHelpers.ToggleDisplayHelper(this, enable, propagateToParent, propagateToChild, refresh);

        #endregion IAlternateDisplayProvider methods

        #region Gumball methods

        // when  gumball is moved
        private void OnGumballMoved(object sender, GumballEditedEventArgs e)
        {
            // The gumball plane becomes a MatrixFrame and is stored in the edited object's
            // existing representation, using the same Z, Y, X Euler order as TryConvertSelection.
            // When the current value is no known frame type, the move changes nothing.
            GumballFrame frame = e.Gumball.BaseGumball.Frame;
            Plane plane = frame.Plane;
            MatrixFrame result = Converter<MatrixFrame, Plane>.To(plane);

            // get old data
            object old = EditedObject;
            if (old is MatrixFrame)
                EditedObject = result;
            else if (old is EulerFrame)
                EditedObject = new EulerFrame(result.Position, new EulerRotation(result.Rotation, Axis.Z, Axis.Y, Axis.X));
            else if (old is QuaternionFrame)
                EditedObject = new QuaternionFrame(result.Position, new Numerics.Quaternion(result.Rotation), true);
        }

        #endregion Gumball methods

        #region IDisposable methods

        /// <inheritdoc/>
        public override void Dispose()
        {
            // Unsubscribing before base disposal stops later gumball moves from writing into this
            // editor.
            Gumballs.GumballMoved -= OnGumballMoved;
            base.Dispose();
        }

        #endregion IDisposable methods
    }
}
