#region

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using RENDALOR.Catalogs.Items;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI;
using RENDALOR.UI.Primitives;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF;
using RENDALOR.UI.WPF.Runtime;
using Grasshopper.Kernel.Attributes;
using System.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
#endregion

namespace RENDALOR.TelteRa.Grasshopper1.Components
	{
	public partial class GHC_Dynamic
		: GHC_BackgroundWorker<Object>, IGH_VariableParameterComponent, IGH_InitCodeAware
		{
		#region PROPERTIES

		#region INSTANCE

		/// <summary>
		///     Configures this <see cref="GHC_Dynamic" /> from the specified <see cref="FunctionSuite" />,
		///     populating <see cref="Templates" /> from the suite's sets and activating the first matching function.
		/// </summary>
		private void CreateComponent(FunctionSuite suite, bool includeObsolete, Guid? activeFunctionIdentity = null)
			{
			_nickname = null;

			List<FunctionSet> sets;
			Function function;
            FunctionSet template;
            sets = new List<FunctionSet>();
            // CountSets fills the list and returns the count; no filter is applied.
            TemplateCount = suite.CountSets(ref sets, null);
            Templates = sets;
            _id = suite.Id;
            // The requested identity is preferred, falling back to the first function according to
            // includeObsolete.
            function = FunctionSet.GetFirstFunction(sets, out template, activeFunctionIdentity, includeObsolete);
            // When no function matches, the component keeps its Templates and Id but has no
            // overload. Name-based properties then return empty or null.
            if (function == null || template == null)
                {
                GrasshopperClient.Notify("Component construction failed: no matching function.");
                return;
                }
                
            ChangeTemplate(template, function, false);
			}

		#region PROPERTIES

		#region OVERRIDES

		/// <summary>
		///     The component's <see cref="System.Guid" />.<br />
		///     IDs <b>must</b> be consistent between runs of the host. We frequently use the guid as a key to map one data
		///     structure to another. <br />
		///     <br />
		/// </summary>
		public override Guid ComponentGuid
            {
            get { return _id; }
            }

		/// <summary>
		///     The component's internal name.
		/// </summary>
		public override string Name
            {
            get
                {
                var prefix = IsObsolete ? GHC_Base.ObsoletePrefix : "";
                return prefix + _overload?.Name;
                }
            }


		/// <summary>
		///     On canvas component name.
		/// </summary>
		public override string NickName
            {
            get
                {
                var name = Attributes is IGHA_ChildWindow ? GHC_Base.ChildWindowPrefix : "";
                return name + (string.IsNullOrEmpty(_nickname) ? _overload?.CondensedName : _nickname);
                }
            set
                {
                // The child-window prefix is stripped before storing, because the getter adds it
                // again based on the attributes.
                _nickname = value.Replace(GHC_Base.ChildWindowPrefix, "");
                }
            }

		/// <summary>
		///     Component's description.
		/// </summary>
		public override string Description
            {
            get
                {
                var suffix = Attributes is IGHA_ChildWindow ? GHC_Base.ChildWindowDescriptionSuffix : "";
                var prefix = IsObsolete ? GHC_Base.ObsoletePrefix : "";
                return prefix + _overload?.Description + suffix;
                }
            }

        /// <summary>
        ///     The entry indicating whether work should start.
        /// </summary>
        protected override int WorkEnablingInputIndex => _workEnablingInputIndex;

        #endregion

		#region INTERFACE IMPLs

		//NORMALIZED PROGRESS

		/// <summary>
		///     The relative progress bar value after the last job is completed.<br />
		///     <br />
		/// </summary>
		protected override double NormalizedProgress { get; set; }

		/// <summary>
		///     A collection of parameters that are set when <see cref="Overload" /> changes.<br />
		///     Gives event handlers some basic information about what a function does.
		/// </summary>
		internal RENDALOR_ParameterSet Parameters
            {
            get { return _parameters; }
            set
                {
                if (value == null) return;
                // Swap is told whether to carry values over. It skips that only right after a
                // template change, when the old parameters belong to a different function set.
                value.Swap(this, !_templateJustChanged);
                _parameters = value;

                // Rendering, document and context-menu capabilities follow from interfaces
                // implemented by the type that declares the method, not from the method itself.
                var declaringType = _parameters.Signature.Method.DeclaringType;
                OverridesRendering = _customRendererType.IsAssignableFrom(declaringType);
                ModifiesHostDocument = _documentModifierType.IsAssignableFrom(declaringType);
                ModifiesContextMenu = _contextMenuModifierType.IsAssignableFrom(declaringType);

                // The work toggle index is resolved only for background-capable overloads. It is
                // -1 when the function has no work-enabling parameter, or when that parameter is
                // not one of the current inputs.
                _workEnablingInputIndex = CanRunInBackground && Parameters.Parameters.TryGetValue(Overload.WorkEnablingParameter, out var param) ? Params.Input.IndexOf(param) : -1;
                }
            }

		/// <summary>
		///     True when the declaring type of the current function provides a custom renderer.
		/// </summary>
		private bool OverridesRendering { get; set; }

		private bool ModifiesHostDocument { get; set; }

		private bool ModifiesContextMenu { get; set; }
		#endregion INTERFACE IMPLs
		#region MENU TREE: TEMPLATES & OVERLOADS

		/// <summary>
		///     The <see cref="FunctionSet" /> collection received from the calling <see cref="FunctionSuite" />.
		///     Subsets of this collection are grouped by <see cref="FunctionSet.Family" />.
		/// </summary>
		private List<FunctionSet> Templates { get; set; }

		/// <summary>
		///     Derived from the suite passed to <see cref="CreateComponent" />.
		///     Reports the count of available closed function templates.
		/// </summary>
		private int TemplateCount { get; set; }

		/// <summary>
		///     The corresponding index value for the current function template, used to access the template options from
		///     <see cref="Templates" />.<br />
		/// </summary>
		private int TemplateIndex => Templates.IndexOf(_template);

		/// <summary>
		///     One of <see cref="Templates" />, and therefore has the signature of
		///     one of the many <see cref="MethodInfo" />s originally loaded from <see cref="Loader_Base" />.
		///     <see cref="Template" />'s <see cref="FunctionSet.Family" /> property reports the MethodInfo's namespace.
		/// </summary>
		internal FunctionSet Template
            {
            get { return _template; }
            private set
                {
                // Despite its name this holds the incoming set. It is captured so the lambda below
                // compares against the new value and not the field being replaced.
                var oldSet = value;
                if (!Equals(oldSet, _template))
                    {
                    // The stored template is looked up in Templates by Id, so the instance kept is
                    // always the one from this component's own list and never the caller's object.
                    // First throws if no template with that Id is present.
                    _template = Templates.First(x => x.Id == oldSet.Id);
                    _templateJustChanged = true;
                    //we need the library's notion of overloads
                    Overloads = _template.GetOrderedChildren<Function>().Where(f => !f.IsObsolete).ToList();
                    // Keeps the current overload position when the new template has enough
                    // overloads, otherwise falls back to the first. Going through the
                    // OverloadIndex setter also applies that overload, for example index 3 with
                    // only two overloads becomes 0.
                    OverloadIndex = OverloadIndex >= OverloadCount ? 0 : _overloadIndex; //if the new Template has fewer Overloads than the prior Template had
                    }
                }
            }

		/// <summary>
		///     <see cref="FunctionOverload" />s of <see cref="Template" />.
		/// </summary>
		protected internal List<Function> Overloads { get; private set; }

		/// <summary>
		///     The number of <see cref="Overloads" />.
		/// </summary>
		protected internal int OverloadCount => Overloads.Count;

		/// <summary>
		///     The index of the current <see cref="Overload" /> within <see cref="Overloads" />.
		/// </summary>
		internal int OverloadIndex
            {
            get { return _overloadIndex; }
            set
                {
                if (value >= 0)
                    {
                    if (value > OverloadCount - 1) return;
                    _overloadIndex = value;
                    ChangeOverload(Overloads[_overloadIndex], true);
                    }
                }
            }



		/// <summary>
		///     The function signature from which this Grasshopper component is constructed
		/// </summary>
		public Function Overload
            {
            get { return _overload; }
            internal set
                {
                var originalView = _overload?.View;
                var hadView = originalView != null;
                _overload = value;
                // The index is recomputed from Overloads. It is -1 when the assigned function is
                // not one of the current template's non-obsolete overloads.
                _overloadIndex = Overloads.IndexOf(_overload);

                // A new overload discards any custom nickname, so the canvas shows the function's
                // condensed name again.
                _nickname = _overload.CondensedName;
                //set the ToolbarIcon in the first toolbar glyph
                var icon = UIClient.Resources.RetrieveIcon(_overload);
                if (icon != null) SetIcon(icon);

                if (_overload.IsBackground)
                    {
                    CanRunInBackground = true;
                    IsSingleJobWorker = true;
                    RunInBackground = true;
                    }
                else
                    {
                    CanRunInBackground = false;
                    IsSingleJobWorker = _overload.FrontendAgent != null;
                    RunInBackground = false;
                    }

                CatalogItemParameter = _overload.Parameters?.FirstOrDefault(p => p.IsFromCatalog);
                Parameters = new RENDALOR_ParameterSet(_overload);

                // The work toggle is created only for a live component on a document. During
                // deserialization the toggle is restored from the saved inputs instead.
                if (CanRunInBackground && !_isDeserializing && IsOnDocument) InstantiateWorkToggle(null);

                // This is reset only after Parameters has been assigned above, because that setter
                // reads the flag.
                _templateJustChanged = false;
                IsObsolete = _overload.IsObsolete;

                var newView = _overload?.View;
                var hasView = newView != null;
                // Attributes are rebuilt only when a view appears, disappears or changes identity.
                // Otherwise the existing canvas attributes are kept, avoiding needless re-layout.
                if (hadView != hasView || (hadView && !originalView.Equals(newView))) CreateAttributes();
                }
            }
		#endregion
		#region CALLBACKS & PARAM CNTRLS

		/// <summary>
		///     Runs when <see cref="Overload" /> changes.
		///     Checks an overload's <see cref="FunctionSignature.Parameters" /> for the presence of an object-derived
		///     catalog-strategy.
		/// </summary>
		internal ParameterSignature CatalogItemParameter
            {
            get { return _catalogItemParameter; }
            set
                {
                if (Equals(_catalogItemParameter, value)) return;
                // This is true when there was no catalog parameter before the change.
                var oldValue = _catalogItemParameter == null;
                _catalogItemParameter = value;
                // Attributes are rebuilt only when the presence of a catalog parameter flips, not
                // when one catalog parameter replaces another.
                if (oldValue ^ (_catalogItemParameter == null)) CreateAttributes();
                }
            }

		/// <summary>
		///     The currently selected <see cref="CatalogItem" />.<br />
		///     Setting an item with a title shows that title as the component's message.
		/// </summary>
		protected internal CatalogItem CatalogItem
            {
            get { return _catalogObject; }
            set
                {
                _catalogObject = value;
                // Clearing the item, or setting one without a title, leaves the previous catalog
                // message in place.
                if (string.IsNullOrEmpty(_catalogObject?.Title)) return;
                _catalogMessage = _catalogObject.Title;
                DisplayMessage(null);
                }
            }

		/// <summary>
		///     The <see cref="Catalogs.ICataloguable" /> instance created from the selected <see cref="CatalogItem" />.<br />
		///     Replacing it removes the previous instance from the session; a new instance without an identity alias
		///     receives the selected <see cref="CatalogItem" />'s title.
		/// </summary>
		protected internal Catalogs.ICataloguable CatalogItemInstance
            {
            get { return _catalogItemInstance; }
            set
                {
                // The previous instance is removed from the session and its clones are dropped
                // before replacement, so stale objects don't linger.
                if (_catalogItemInstance != null)
                    {
                    RemoveFromSession(_catalogItemInstance);
                    ClearInstanceObjects();
                    CatalogItemClones.Clear();
                    }

                _catalogItemInstance = value;

                var identifiable = _catalogItemInstance as IIdentifiable;
                if (identifiable != null)
                    {
                    // An identity alias that is already set is kept. This branch reads
                    // CatalogItem, so a titled item is expected to be selected first.
                    if (string.IsNullOrEmpty(identifiable.Identity.Alias))
                        identifiable.Identity.Alias = CatalogItem.Title;
                    }
                }
            }

		protected VM_Base ViewModel
            {
            get
                {
                var child = Attributes as IGHA_ChildWindow;
                return child?.ViewModel as VM_Base;
                }
            }

		/// <summary>
		/// </summary>
		/// <param name="code"></param>
		public void SetInitCode(string code)
            {
            // Null or empty init code is ignored.
            if (string.IsNullOrEmpty(code)) return;

            var attribute = Attributes as GHCA_Catalog;
            if (attribute != null)
                {
                // For catalog components each space-separated word is selected as a tag, and the
                // window opens instead of switching templates.
                foreach (var tag in code.Trim().Split(' '))
                    attribute.Catalog.SelectTag(tag, false, 3, false);
                _wasJustInitializedViaInitCode = true;
                attribute.ShowWindow();
                return;
                }

            var portions = code.Trim().Split(' ');

            // Only the first word is used to pick a template. It is compared case-insensitively,
            // and further words are ignored.
            var family = portions.First().ToLowerInvariant();
            {
            FunctionSet best = null;

            var length = int.MaxValue;
            foreach (var candidate in Templates)
                {
                if (
                    family.Equals(candidate.Name, StringComparison.InvariantCultureIgnoreCase) ||
                    candidate.Name.ToLowerInvariant().Contains(family))
                    {
                    // Among matches, the one whose name exceeds the typed word by the fewest
                    // characters wins. An exact name match scores 0, so it outranks any longer name
                    // that contains the word; for "arc", "arc" (0) beats "arcthreepoint" (10).
                    var templateLength = candidate.Name.Length - family.Length;
                    if (templateLength >= length) continue;

                    best = candidate;
                    length = candidate.Name.Length - family.Length;
                    }
                }

            if (best != null)
                {
                // Switching from init code is undoable and uses the template's first function.
                ChangeTemplate(best, null, true);
                return;
                }
            }
            }

        #endregion
        #endregion PROPERTIES

        #region EVENT HANDLERS

        /// <summary>
        ///     Changes the current <see cref="Overload" />.
        /// </summary>
        private bool ChangeTemplate(FunctionSet template, Function overload = null, bool canUndo = true)
			{
			if (ChangeTemplate(template, canUndo))
				{
				// Without an explicit overload, the first non-obsolete function of the template is
				// used. The change is not recorded separately, since the template change already
				// holds the undo step.
				return ChangeOverload(overload ?? FunctionSet.GetFirstFunction(template.GetOrderedChildren<Function>(), out template, null, false), false);
				}
			return false;
			}

		internal bool ChangeTemplate(FunctionSet template, int overloadIndex = 0, bool canUndo = true)
			{
            if (ChangeTemplate(template, canUndo))
                {
                // overloadIndex must be within the new template's Overloads, or indexing throws.
                return ChangeOverload(Overloads[overloadIndex], false);
                }
            return false;
			}

        private bool ChangeTemplate(FunctionSet template, bool canUndo = true)
            {
            // Templates are compared by Id and not by reference. A null template or null current
            // Template is handled by comparing nullable Ids.
            if (!Equals(template?.Id, Template?.Id))
                {
                if (canUndo)
                    {
                    // The undo record is added before Template is assigned, so the recorded action
                    // can capture the state from before the change.
                    var record = new GH_UndoRecord("Template Change");
                    record.Actions.Add(new History.GHU_TemplateChange(this));
                    RecordUndoEvent(record);
                    }

                Template = template;
                return true;
                }
            // Reselecting the same template still marks it as just changed, so the following
            // overload change treats its parameters as a fresh template load rather than an
            // in-place swap.
            _templateJustChanged = true;
            return true;
            }

        /// <summary>
        ///     Changes the component to use the next <see cref="Overload" /> from the current <see cref="Template" />.
        /// </summary>
        internal bool ChangeOverloadToNext(bool canUndo = true)
			{
			// At the last overload this does nothing and returns false; it does not wrap around.
			if (OverloadIndex < OverloadCount - 1) return ChangeOverload(Overloads[OverloadIndex + 1], canUndo);
			return false;
			}

		/// <summary>
		///     Changes the component to use the previous <see cref="Overload" /> from the current <see cref="Template" />.
		/// </summary>
		internal bool ChangeOverloadToPrevious(bool canUndo = true)
			{
			// At the first overload this does nothing and returns false.
			if (OverloadIndex > 0) return ChangeOverload(Overloads[OverloadIndex - 1], canUndo);
			return false;
			}
		#endregion EVENT HANDLERS
		#endregion INSTANCE
		#endregion PROPERTIES
		}
    }
