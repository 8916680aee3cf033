using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.Helpers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity.Selections;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    public partial class RhinoSelector : HierarchicalSelectorBase, IDisposable, IAlternateDisplayProvider
    {
        public const string SelectorSuite = "{d5485612-867d-4c3a-828a-c22aa1c96df2}";
        public const string GenericSelectorSet = "{a26b3645-f081-4aa5-82e4-cb6c27c20d6d}";

        #region Creation
        /// <summary>
        /// Obtain an <see cref="ISelector"/> that can be used to conduct interactive selections in Rhino.
        /// </summary>
        /// <param name="eligibleType">The type(s) of objects that are acceptable for selection. <see cref="SelectableRhinoType.Anything"/> by default.</param>
        /// <param name="minimum">The minimum number of objects that must be selected to complete interaction. 1 by default.</param>
        /// <param name="maximum">The maximum number of objects that can be selected, by 0 by default. Omit this argument or specify 0 to indicate that any number of objects may be selected.</param>
        /// <param name="instructions">An optional message to be printed in the command area when selection is prompted. If omitted, instructions will be constructed automatically.</param>
        /// <param name="description">An optional 'friendly name' which will be used to communicate the purpose of user selections when necessary. If none is specified, a relevant description will be constructed automatically.</param>
        /// <param name="zoomOnSelection">Whether or not to zoom on selected objects when available and valid selections are made.</param>
        /// <param name="acceptSubObjects">Determines whether sub-objects (such as surfaces or polysurfaces of selected breps) will be considered eligible.</param>
        /// <param name="restrictToSubObjects">Determines whether sub-objects of any object (natural or referred to via <paramref name="parentId"/>/<paramref name="parentType"/>) will be the only eligible items.</param>
        /// <param name="parentType">The required type of parent objects. If specified sub-objects of any parent (natural or referred to via <paramref name="parentId"/>) of this type will be eligible.</param>
        /// <param name="parentId">An optional collection of identifiers pointing to specific objects whose subobjects should be considered eligible. This is dependant on the given <paramref name="parentType"/>.</param>
        /// <param name="selector">The constructed <see cref="ISelector"/>.</param>
        public static void Create(
            [Default(SelectableRhinoType.Anything)]
            SelectableRhinoType eligibleType,
            [Default(1)]
            int minimum,
            [Default(0)]
            int maximum,
            [Default(null)]
            string instructions,
            [Default(null)]
            string description,
            [Default(false)]
            bool zoomOnSelection,
            [Default(true)]
            bool acceptSubObjects,
            [Default(false)]
            bool restrictToSubObjects,
            [Default(SelectableRhinoType.Anything)]
            SelectableRhinoType parentType,
            [Default(null)]
            List<Guid> parentId,
            out ISelector selector)
        {
            // The single eligible and parent kinds are each wrapped in a one-item collection, so
            // later additions to EligibleTypes or ParentTypes widen the selector. parentId is
            // copied into a set, so duplicate identifiers collapse and a null list stays null.
            selector = new RhinoSelector(new ObservableCollection<SelectableRhinoType>() { eligibleType }, null, minimum, maximum, instructions, description, zoomOnSelection, acceptSubObjects, restrictToSubObjects, new ObservableCollection<SelectableRhinoType>() { parentType }, null, parentId != null ? new HashSet<Guid>(parentId) : null);
        }

        /// <summary>
        /// Retrieve user-selected objects from the <paramref name="selector"/>.
        /// </summary>
        /// <param name="selector">The <see cref="ISelector"/> from which the selection will be retrieved.</param>
        /// <param name="currentSelection">The objects added to the existing selection by this <see cref="ISelector"/>.</param>
        public static void GetProperties(ISelector selector, out IList<ISelectable> currentSelection)
        {
            currentSelection = selector.CurrentSelection;
        }
        #endregion

        #region Chained Edges
        /// <summary>
        /// Obtain an <see cref="ISelector"/> that can be used to conduct interactive selections in Rhino with an additional layer of validation to ensure matching curve geometry and/or chained edges.
        /// </summary>
        /// <param name="positionTolerance">The tolerance by which two or more Curves must match in position.</param>
        /// <param name="tangencyTolerance">The tolerance by which two or more Curves must match in tangency.</param>
        /// <param name="planarityTolerance">The tolerance by which two or more planar Curves must match in Plane.</param>
        /// <param name="minimum">The minimum number of objects that must be selected to complete interaction. 1 by default.</param>
        /// <param name="maximum">The maximum number of objects that can be selected, by 0 by default. Omit this argument or specify 0 to indicate that any number of objects may be selected.</param>
        /// <param name="instructions">An optional message to be printed in the command area when selection is prompted. If omitted, instructions will be constructed automatically.</param>
        /// <param name="description">An optional 'friendly name' which will be used to communicate the purpose of user selections when necessary. If none is specified, a relevant description will be constructed automatically.</param>
        /// <param name="zoomOnSelection">Whether or not to zoom on selected objects when available and valid selections are made.</param>
        /// <param name="parentId">The identifier of the object from which the <paramref name="selector"/>'s user selection will originate (commonly a Brep).</param>
        /// <param name="selector">The constructed <see cref="ISelector"/>.</param>
        public static void Create(
            [Default(null)]
            Length positionTolerance,
            [Default(null)]
            Angle tangencyTolerance,
            [Default(null)]
            Angle planarityTolerance,
            [Default(1)]
            int minimum,
            [Default(0)]
            int maximum,
            [Default(null)]
            string instructions,
            [Default(null)]
            string description,
            [Default(false)]
            bool zoomOnSelection,
            [Default(null)]
            List<Guid> parentId,
            out ISelector selector)
        {
            // Edges must chain with both position and tangency continuity. Null tolerances are
            // passed through to the edge selector unchanged.
            selector = new ChainedBrepEdgeSelector(ChainedBrepEdgeSelector.EdgeContinuity.Position | ChainedBrepEdgeSelector.EdgeContinuity.Tangency, positionTolerance, tangencyTolerance, planarityTolerance, null, minimum, maximum, instructions, description, zoomOnSelection, null, parentId != null ? new HashSet<Guid>(parentId) : null);
        }
        #endregion

        public RhinoObjectPicker Picker { get; protected set; }
        public ObservableCollection<SelectableRhinoType> EligibleTypes { get; }
        public ObservableCollection<SelectableRhinoType> ParentTypes { get; }
        public bool ZoomOnSelection { get; set; }
        public IAlternateDisplay Display { get; protected set; }
        public Action OnDocumentObjectChanged { get; set; }

        protected override void OnInstructionsChanged()
        {
            base.OnInstructionsChanged();
            Picker?.SetCommandPrompt(Instructions);
        }

        public override ISelector Clone()
        {
            return new RhinoSelector(this);
        }
        public override IList<ISelectable> Select(IList<ISelectable> selection = null, IList<ISelectable> eligibles = null)
        {
            // CurrentSelection is cleared before the early-return check, so a selection that is
            // already complete leaves no state from an earlier call.
            CurrentSelection = null;
            int count = selection?.Count ?? 0;
            // When the given selection already meets the count rules, it is returned as is: the
            // selector shows no prompt and the document is left untouched.
            if (IsSelectionComplete(count, out int required, eligibles?.Count))
                return selection;
            selection = selection ?? new List<ISelectable>();
            CurrentSelection = selection;
            CurrentEligibles = eligibles;
            var objectManager = RhinoDoc.ActiveDoc.Objects;
            // The construction plane is saved here because the pick loop moves its origin after
            // every pick. The finally block puts it back.
            Plane plane = DisplayHelpers.CurrentViewport.ConstructionPlane(); //current c-plane so it can be restored
            // Existing document selections are cleared so that only picks made in this call are
            // highlighted.
            objectManager.UnselectAll();
            // The user's snap settings are saved before the temporary overrides below, so that
            // they can be restored exactly afterwards.
            ModelAidSettingsState oldOsnaps = ModelAidSettings.GetCurrentState();
            try
            {
                // The display is built lazily on the first Select. It is reused by later calls on
                // this instance.
                if (Display == null)
                    InitializeDisplay();
                SelectionDisplay selectionDisplay = Display as SelectionDisplay;
                if (selectionDisplay != null)
                {
                    selectionDisplay.Selection = CurrentSelection;
                    selectionDisplay.Eligibles = CurrentEligibles;
                    selectionDisplay.ParentIdentities = ParentIdentities;
                    ToggleDisplay(true);
                }
                // Point and frame picks need snapping so that the user can land on exact
                // locations. These modes are added to the user's own snap modes, not put in place
                // of them.
                if (Picker.EligibleType.HasFlag(SelectableRhinoType.Point) || Picker.EligibleType.HasFlag(SelectableRhinoType.Frame))
                {
                    //Temporarily override OSNAPs
                    ModelAidSettings.OsnapModes |= OsnapModes.Point;
                    ModelAidSettings.OsnapModes |= OsnapModes.Center;
                    ModelAidSettings.OsnapModes |= OsnapModes.End;
                    ModelAidSettings.OsnapModes |= OsnapModes.Intersection;
                    ModelAidSettings.OsnapModes |= OsnapModes.Knot;
                    ModelAidSettings.OsnapModes |= OsnapModes.Midpoint;
                    // Vertex snapping is only added when the parent kind includes meshes, because
                    // for point picks on meshes the vertices are the relevant locations.
                    if (Picker.ParentType.HasFlag(SelectableRhinoType.Mesh))
                        ModelAidSettings.OsnapModes |= OsnapModes.Vertex;
                }
                // The loop ends only when the count rules are met, or when the picker returns
                // anything other than Success, for example when the user cancels. On cancel, a
                // partial selection is returned.
                while (!IsSelectionComplete(CurrentSelection.Count, out required, CurrentEligibles?.Count))
                {
                    // The default prompt is rebuilt on each pass because it depends on how many
                    // more picks are still required.
                    if (!HasExplicitInstructions)
                        Picker.SetCommandPrompt(GetDefaultInstructions(required));
                    Picker.Get(true);
                    if (Picker.CommandResult() != Result.Success)
                        break;
                    // A pick on an item that is already selected removes it (see TrySelect), so
                    // the loop lets the user toggle items.
                    if (Picker.TryGetHoveredObject(out ISelectable newSelection))
                        TrySelect(newSelection);
                    if (selectionDisplay != null)
                    {
                        selectionDisplay.Selection = CurrentSelection;
                        selectionDisplay.Eligibles = CurrentEligibles; //reset eligibles in the display
                        // The construction plane origin follows the centre of the current
                        // selection's bounding box. If nothing is selected, the bounds may be
                        // empty.
                        var bounds = selectionDisplay.GetBoundingBox(false);
                        Plane newcPlane = DisplayHelpers.CurrentViewport.ConstructionPlane();
                        newcPlane.Origin = bounds.Center;
                        DisplayHelpers.CurrentViewport.SetConstructionPlane(newcPlane);
                        if (ZoomOnSelection)
                            DisplayHelpers.ZoomOn(DisplayHelpers.CurrentViewport, bounds, 10);
                    }
                }
            }
            finally
            {
                // The finally block runs on exceptions and on cancel too, so snaps, plane, display
                // and document selection are always restored.
                objectManager.UnselectAll(); //remove virg selections
                DisplayHelpers.CurrentViewport.SetConstructionPlane(plane);
                ModelAidSettings.OsnapModes = oldOsnaps.OsnapModes; //restore osnaps
                ToggleDisplay(false);
            }
            // State is cleared so that the display and the hover logic hold no references to the
            // returned list.
            CurrentSelection = null;
            CurrentEligibles = null;
            return selection;
        }
        protected virtual bool TrySelect(ISelectable item, bool enableDeselection = true)
        {
            // When the item was already selected it is removed and false is returned, so a
            // deselection never counts as a selection.
            if (enableDeselection)
                if (TryDeselect(item))
                    return false;
            // A null eligibles list means any item is allowed. Otherwise, only items in that list
            // can be added.
            if (CurrentEligibles != null && !CurrentEligibles.Contains(item))
                return false;
            if (!(item is RhinoSelectable rhinoSelectable))
                return false;
            // The change callback is handed to the item so that it can react to document edits
            // while it is selected.
            rhinoSelectable.OnDocumentObjectChanged = OnDocumentObjectChanged;
            CurrentSelection.Add(item);
            return true;
        }
        protected virtual bool TryDeselect(ISelectable item)
        {
            return CurrentSelection.Remove(item);
        }
        protected virtual void OnEligibleTypesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Picker != null)
            {
                // The collection's flags are merged into a single value for the picker. An empty
                // collection gives Nothing, which the picker then treats as no eligible kinds.
                Picker.EligibleType = EligibleTypes.ConcatenateFlags<SelectableRhinoType>(out string eligibleTypeNames, SelectableRhinoType.Nothing);
                EligibleTypeName = eligibleTypeNames;
            }
            else EligibleTypeName = string.Join(",", EligibleTypes.Select(g => g.ToString()));
        }
        protected virtual void OnParentTypesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Picker != null)
                Picker.ParentType = ParentTypes.ConcatenateFlags<SelectableRhinoType>(out _, SelectableRhinoType.Nothing);
        }

        public virtual void InitializeDisplay()
        {
            Display = new SelectionDisplay();
        }
        public void ToggleDisplay(bool enable, bool propagateToParent = true, bool propagateToChild = true, bool refresh = true)
        {
            if (Display != null)
                Display.Enabled = enable;
            // Refresh is only attempted when a display exists. The propagate arguments are not
            // used by this implementation.
            if (refresh)
                Display?.Refresh();
        }

        public void Dispose()
        {
            EligibleTypes.CollectionChanged -= OnEligibleTypesChanged;
            ParentTypes.CollectionChanged -= OnEligibleTypesChanged;
        }
    }
}
