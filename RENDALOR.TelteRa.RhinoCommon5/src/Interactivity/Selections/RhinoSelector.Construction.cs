using RENDALOR.UI.Interactivity.Selections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    public partial class RhinoSelector
    {
        #region Constructors
        /// <summary>
        /// The picker follows the eligible and parent kinds: later changes to either collection
        /// reach it. subSelect lets parts of a parent object be picked, showSelectableOnly allows
        /// nothing but those parts.
        /// </summary>
        public RhinoSelector(ObservableCollection<SelectableRhinoType> eligibleTypes, Func<object, bool> filter = null, int minimum = 1, int maximum = 0,
            string instructions = null, string description = null, bool zoomOnSelection = false, bool subSelect = true, bool showSelectableOnly = false,
            ObservableCollection<SelectableRhinoType> parentTypes = null, Func<object, bool> parentFilter = null, HashSet<Guid> parentIdentities = null)
            : base(filter, minimum, maximum, instructions, description, null, subSelect, showSelectableOnly, parentFilter, parentIdentities)
        {
            EligibleTypes = eligibleTypes ?? new ObservableCollection<SelectableRhinoType>();
            ParentTypes = parentTypes ?? new ObservableCollection<SelectableRhinoType>();
            ZoomOnSelection = zoomOnSelection;
            Picker = new RhinoObjectPicker(this);
            if (HasExplicitInstructions)
                Picker.SetCommandPrompt(Instructions);

            EligibleTypes.CollectionChanged += OnEligibleTypesChanged;
            ParentTypes.CollectionChanged += OnParentTypesChanged;
            OnEligibleTypesChanged(EligibleTypes, null);
            OnParentTypesChanged(ParentTypes, null);
        }

        protected RhinoSelector(RhinoSelector clonee)
            : this(new ObservableCollection<SelectableRhinoType>(clonee.EligibleTypes), clonee.Filter, clonee.Minimum, clonee.Maximum,
                clonee.HasExplicitInstructions ? clonee.Instructions : null, clonee.Description, clonee.ZoomOnSelection, clonee.AcceptsSubObjects,
                clonee.RestrictedToSubObjects, new ObservableCollection<SelectableRhinoType>(clonee.ParentTypes), clonee.ParentFilter, clonee.ParentIdentities)
        {
            OnDocumentObjectChanged = clonee.OnDocumentObjectChanged;
        }
        #endregion
    }
}
