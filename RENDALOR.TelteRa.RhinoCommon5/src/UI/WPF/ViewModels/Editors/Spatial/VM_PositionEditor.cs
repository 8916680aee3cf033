/*
 * Edits a single position vector that can be picked in Rhino as one point, either a standalone
 * point object or a point on a curve, a brep or a mesh. TryConvertSelection turns the picked
 * point's location into a Vector3D. It also hooks the selection, so that document changes re-run
 * the conversion through OnSelectionChanged and the shared selectable-editor helpers. Entering the
 * view switches the viewport display on and leaving it switches the display off. The selection,
 * display and navigation methods are virtual so that a derived editor can replace them.
 */
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.ViewModels.Editors.Spatial;
using Prism.Regions;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Vector3D = RENDALOR.Spatial.Vector3D;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Spatial
{
    using RENDALOR.Runtime.Converters;
    [DataContract]
    public class VM_PositionEditor : RENDALOR.UI.WPF.ViewModels.Editors.Spatial.VM_PositionEditor, IAlternateDisplayProvider, INavigationAware, IRhinoSelectableEditor
    {
        #region Fields

        private IAlternateDisplay _display;
        /// <summary>
        /// Backing field for Gumballs. It is null unless a derived class assigns it through the
        /// protected setter.
        /// </summary>
        private GumballManager _gumballs;
        /// <summary>
        /// Backing field for Selection, filled in the constructor.
        /// </summary>
        private RhinoSelection _selection;
        private bool _wasItemJustSelected = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// One point is picked, on a curve, a brep or a mesh.
        /// </summary>
        public VM_PositionEditor()
        {
            // The selector accepts at most one point, and only a point whose parent is a Curve,
            // Volume or Mesh. The field is assigned directly, so the Selection setter's
            // reconversion does not run here.
            _selection = new RhinoSelection(new RhinoSelector(
                new ObservableCollection<SelectableRhinoType> { SelectableRhinoType.Point }, maximum: 1,
                parentTypes: new ObservableCollection<SelectableRhinoType> { SelectableRhinoType.Curve, SelectableRhinoType.Volume, SelectableRhinoType.Mesh }));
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
                if (!Equals(_display, value))
                {
                    _display = value;
                    OnPropertyChanged();
                }
            }
        }

        [Browsable(false)]
        public GumballManager Gumballs
        {
            get => _gumballs;
            protected set
            {
                if (!Equals(_gumballs, value))
                {
                    _gumballs = value;
                    OnPropertyChanged();
                }
            }
        }

        [Browsable(false)]
        public RhinoSelection Selection
        {
            get => _selection;
            protected set
            {
                // Replacing the selection re-runs the conversion through OnSelectionChanged before
                // listeners are told that the property changed.
                if (!Equals(_selection, value))
                {
                    _selection = value;
                    OnSelectionChanged();
                    OnPropertyChanged();
                }
            }
        }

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

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            // Unlike the frame editor, this editor passes no plane to the helper.
            SelectableEditorHelpers.OnEditedObjectSet(this);
        }

        /// <inheritdoc/>
        public override void Select(IShell shell) => SelectableEditorHelpers.SelectHelper(this, shell);

        /// <inheritdoc/>
        public virtual bool TryConvertSelection(IRhinoSelectable selection, out object converted)
        {
            // A standalone point object is read straight from its geometry, and points on a curve,
            // brep or mesh come from the selectable's value. Any other selection leaves point
            // null.
            Point point = null;

            if (selection is RhinoSelectable rhinoSelectable && rhinoSelectable.Value.ObjectType == Rhino.DocObjects.ObjectType.Point)
                point = (Point)rhinoSelectable.Value.Geometry;
            else if (selection is PointOnCurve pointOnCurve)
                point = pointOnCurve.Value;
            else if (selection is PointOnBrep pointOnBrep)
                point = pointOnBrep.Value;
            else if (selection is PointOnMesh pointOnMesh)
                point = pointOnMesh.Value;

            // On failure the output is Vector3D.Invalid rather than null, and the document-change
            // callback is attached only when a point was found.
            converted = point == null ? Vector3D.Invalid : Converter<Vector3D, Point3d>.To(point.Location);
            if (point != null)
                selection.OnDocumentObjectChanged = OnSelectionChanged;

            return point != null;
        }

        /// <inheritdoc/>
        public virtual void OnSelectionChanged() => SelectableEditorHelpers.TryConvertSelectionHelper(this);

        #region IAlternateDisplayProvider methods

        public virtual void InitializeDisplay()
        {
            // The display is created only once; later calls keep the existing instance.
            if (Display == null)
                Display = new PointEditorDisplay(this);
        }

        /// <inheritdoc/>
        /// <param name="refresh">Invalidate alternate displays and request a redraw</param>
        public virtual void ToggleDisplay(bool enable, bool propagateToParent = true, bool propagateToChild = true, bool refresh = true)
            => SelectableEditorHelpers.ToggleDisplayHelper(this, enable, propagateToParent, propagateToChild, refresh);

        #endregion IAlternateDisplayProvider methods

        #region INavigationAware methods

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to its view; entering
        /// and leaving the view then turn the display on and off.
        /// </summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public virtual void OnNavigatedTo(NavigationContext navigationContext) => ToggleDisplay(true);

        public virtual void OnNavigatedFrom(NavigationContext navigationContext) => ToggleDisplay(false);

        #endregion INavigationAware methods
    }
}
