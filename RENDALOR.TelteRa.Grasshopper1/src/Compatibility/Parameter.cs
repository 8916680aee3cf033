/*
 * Defines a base Grasshopper persistent parameter whose goo type wraps a TWrapped value, and keeps
 * its nickname, preview drawing and saved state consistent. The constructor builds the parameter's
 * names from a shared prototype wrapper, registers the instance and subscribes to its own change
 * events. When the parameter is floating and not renamed by the user, the nickname is "implied":
 * UpdateImpliedName derives it through ParameterHelpers, and the NickName setter, the change
 * handler and data collection all route back through that method. For preview, DrawViewportWires
 * rebuilds the shared Wrappers and Visuals lists, and DrawViewportMeshes reuses whatever that last
 * pass left behind. Read and Write raise flags around base serialization, and the implied flag is
 * stored under its own key.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.UI.Display;
using NuGet.Versioning;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    public abstract class Parameter<TWrapper, TWrapped>
        : GH_PersistentParam<TWrapper>, IGH_PreviewObject, IDisposable, IParameter
        where TWrapper : GH_Goo<TWrapped>, IWrapper, new()
    {
        /// <summary>
        /// Created once per closed generic type; the constructor's base call reads TypeName and
        /// TypeDescription from it, because instance members are not yet available there.
        /// </summary>
        private static readonly TWrapper WrapperPrototype = Activator.CreateInstance<TWrapper>();

        /// <summary>
        /// Filled on first access with the Pascal-cased base TypeName and reused afterwards.
        /// </summary>
        private string _typeName;
        private readonly GH_Exposure _exposure;
        internal Bitmap _icon;
        private bool _hidden = false;
        /// <summary>
        /// Holds the last nickname accepted as implied, so that a user entry equal to it, ignoring
        /// case, keeps the nickname implied.
        /// </summary>
        private string _defaultNickName = null;
        /// <summary>
        /// Guards against re-entry, because UpdateImpliedName assigns NickName, and that setter can
        /// reach UpdateImpliedName again through recipients or the change handler.
        /// </summary>
        private bool _isUpdatingImpliedName = false;
        /// <summary>
        /// While Read runs, the NickName setter stores raw values and OnParameterChanged ignores
        /// events.
        /// </summary>
        private bool _isDeserializing;
        private bool _isSerializing;

        /// <summary>
        /// True when the nickname is derived by UpdateImpliedName rather than typed by the user; it
        /// is saved by Serialize.
        /// </summary>
        public bool IsNickNameImplied { get; set; } = true;
        protected List<IIdentifiable> Wrappers { get; set; } = new();
        protected List<IVisual> Visuals { get; set; } = new();

        protected Parameter(Guid id,
            bool displayCapable,
            string category = default,
            GH_Exposure exposure = GH_Exposure.obscure,
            Bitmap icon = null)
            : base(new GH_InstanceDescription(
                nickname: WrapperPrototype.TypeName.ApplyStringConvention(StringConvention.Camel),
                name: WrapperPrototype.TypeName.ApplyStringConvention(StringConvention.Sentence),
                description: WrapperPrototype.TypeDescription,
                category: TelteRa.Grasshopper1.Resources.Toolbar.ToolbarName_Parameters,
                subCategory: Grasshopper1.UI.ToolbarManager.GetOrderedSubcategoryName(category)))
        {
            ComponentGuid = id;
            _icon = icon;
            IsPreviewCapable = displayCapable;
            _exposure = exposure;

            // Registration happens on every construction, including prototypes Grasshopper creates
            // for the toolbar.
            GrasshopperClient.Parameters.RegisterParameter(this);

            // Removing the handler before adding it keeps it attached only once.
            ObjectChanged -= OnParameterChanged;
            ObjectChanged += OnParameterChanged;
        }

        public override string TypeName
        {
            get => _typeName ??= base.TypeName.ApplyStringConvention(StringConvention.Pascal);
        }
        public override GH_Exposure Exposure
        {
            // Hides the parameter from the toolbar whenever the toolbar manager turns parameters
            // off, whatever exposure was passed in.
            get => ToolbarManager.ShowParameters ? _exposure : GH_Exposure.hidden;
        }
        public override Guid ComponentGuid { get; }
        public Bitmap BitmapIcon => Icon;
        protected override Bitmap Icon => _icon;

        public virtual bool Hidden
        {
            // A parameter that cannot preview always reports hidden, and its setter cannot unhide
            // it.
            get => IsPreviewCapable ? _hidden : true;
            set => _hidden = !IsPreviewCapable || value;
        }

        public bool IsPreviewCapable { get; }
        public virtual BoundingBox ClippingBox => ((RhinoVisualMapper)GrasshopperSession.Current.Visuals).ClippingBox;

        public override string NickName
        {
            get { return base.NickName; }
            set
            {
                // Saved nicknames are restored exactly as stored, without any implied-name
                // bookkeeping.
                if (_isDeserializing)
                {
                    base.NickName = value;
                    return;
                }
                // Clearing the nickname hands naming back to UpdateImpliedName.
                if (string.IsNullOrEmpty(value))
                {
                    IsNickNameImplied = true;
                    UpdateImpliedName();
                    return;
                }

                var nickname = CentralSettings.CanvasFullNames
                    ? value
                    : value.ApplyStringConvention(StringConvention.Sentence);

                // If the default is "Radius", typing "radius" keeps the nickname implied and
                // "Width" makes it explicit; when no default is recorded yet, any entry counts as
                // implied and becomes the new default at the step below.
                if (string.IsNullOrEmpty(_defaultNickName) || string.Equals(nickname, _defaultNickName, StringComparison.OrdinalIgnoreCase))
                {
                    IsNickNameImplied = true;
                    _defaultNickName = null;
                }
                else
                {
                    IsNickNameImplied = false;
                }

                base.NickName = nickname;
                if (IsNickNameImplied && string.IsNullOrEmpty(_defaultNickName))
                {
                    _defaultNickName = NickName;
                }
                // Floating parameters also take a Pascal-cased Name built from the nickname.
                if (Kind == GH_ParamKind.floating)
                {
                    Name = nickname.ApplyStringConvention(StringConvention.Pascal);
                }

                // Floating number sliders feeding this parameter have their layouts expired so
                // they redraw after the name change.
                foreach (var p in Sources.OfType<GH_NumberSlider>().Where(p => p.Kind == GH_ParamKind.floating))
                {
                    p.Attributes?.ExpireLayout();
                }
                // Each downstream floating parameter that still has an implied nickname recomputes
                // it and relays out.
                foreach (var p in Recipients.OfType<IParameter>().Where(p => ((IGH_Param)p).Kind == GH_ParamKind.floating && p.IsNickNameImplied))
                {
                    p.UpdateImpliedName();
                    ((IGH_DocumentObject)p).Attributes?.ExpireLayout();
                }
            }
        }

        public bool CanDraw
        {
            // Checks run in order: locked, global visual drawing off, then the selected-only
            // preview filter, which decides on selection alone; after that the parameter must be
            // visible, not hidden, and hold data.
            get
            {
                if (Locked)
                {
                    return false;
                }
                if (DisplaySettings.Current.DrawVisuals == false)
                {
                    return false;
                }
                if (Grasshopper.Instances.IsDocumentEditor && Grasshopper.Instances.ActiveCanvas.Document.PreviewFilter == GH_PreviewFilter.selected)
                {
                    return Attributes.GetTopLevel.Selected;
                }

                var visible = Attributes.IsTopLevel;
                // A parameter embedded in a component is visible only while that component is
                // neither hidden nor locked.
                if (Attributes.IsTopLevel == false && Attributes.GetTopLevel.DocObject is GH_Component c)
                {
                    visible = !c.Hidden && !c.Locked;
                }
                if (!Hidden & visible)
                {
                    return !m_data.IsEmpty;
                }

                return false;
            }
        }

        public Type WrappedType => typeof(TWrapped);

        public override void RemovedFromDocument(GH_Document document)
        {
            // Drops the cached values and visuals before the base removal so nothing from the old
            // document is kept.
            Wrappers.Clear();
            Visuals.Clear();

            base.RemovedFromDocument(document);
        }

        /// <summary>
        /// Reacts only to nickname changes made outside deserialization while the nickname is still
        /// implied.
        /// </summary>
        private void OnParameterChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            if (_isDeserializing)
            {
                return;
            }
            if (e.Type != GH_ObjectEventType.NickName)
            {
                return;
            }
            if (!IsNickNameImplied)
            {
                return;
            }

            UpdateImpliedName();
        }

        public virtual void SetDefaultValue(object value)
        {
            // Replaces all persistent data with the single value, then re-derives the implied
            // nickname.
            Script_ClearPersistentData();
            SetPersistentData(new object[] { value });

            UpdateImpliedName();
        }

        protected override void OnVolatileDataCollected()
        {
            // Each time volatile data is collected, an implied nickname is refreshed against the
            // new data.
            base.OnVolatileDataCollected();
            if (IsNickNameImplied)
            {
                UpdateImpliedName();
            }
        }
        public void UpdateImpliedName()
        {
            // Only floating parameters derive names; parameters inside components keep theirs.
            if (Kind != GH_ParamKind.floating)
            {
                return;
            }

            try
            {
                if (_isUpdatingImpliedName)
                {
                    return;
                }
                if (!IsNickNameImplied)
                {
                    return;
                }

                if (ParameterHelpers.TryGetImpliedName(this, out var impliedName, out var impliedNickName))
                {
                    _isUpdatingImpliedName = true;
                    // Clearing the default makes the setter treat the new nickname as implied. For
                    // an implied nickname "Length", the setter stores "Length" and records it as
                    // the default, then Name is overwritten with the implied name.
                    _defaultNickName = null;
                    NickName = impliedNickName;
                    Name = impliedName;
                }
            }
            finally
            {
                // Clears the guard even if deriving or assigning the name throws.
                _isUpdatingImpliedName = false;
            }
        }

        public bool TryGetUniqueValue(out object value) => ParameterHelpers.TryGetUniqueValue(this, PersistentData, out value);

        protected override GH_GetterResult Prompt_Singular(ref TWrapper value)
        {
            // Accepts without showing any prompt and leaves the value unchanged.
            return GH_GetterResult.accept;
        }

        protected override GH_GetterResult Prompt_Plural(ref List<TWrapper> values)
        {
            return GH_GetterResult.accept;
        }

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            // Floating parameters, and any parameter that cannot preview, get the full menu;
            // preview-capable parameters inside a component get only messages, wire display and
            // help.
            if (Attributes.IsTopLevel || !IsPreviewCapable)
            {
                Menu_AppendReverseParameter(menu);
                Menu_AppendObjectName(menu);
                Menu_AppendExtractParameter(menu);

                AppendAdditionalMenuItems(menu);
                Menu_AppendSeparator(menu);

                Menu_AppendFlattenParameter(menu);
                Menu_AppendGraftParameter(menu);
                Menu_AppendSimplifyParameter(menu);

                Menu_AppendEnableItem(menu);
                Menu_AppendDisconnectWires(menu);

                // When wired, a floating parameter offers the preview toggle and an embedded one
                // offers the principal-parameter option.
                if (Sources.Count > 0)
                {
                    if (Attributes.IsTopLevel)
                    {
                        Menu_AppendPreviewItem(menu);
                    }
                    else
                    {
                        Menu_AppendPrincipalParameter(menu);
                    }
                }
            }

            Menu_AppendRuntimeMessages(menu);
            Menu_AppendSeparator(menu);
            Menu_AppendWireDisplay(menu);

            if (Sources != null)
            {
                Menu_AppendSeparator(menu);
                Menu_AppendObjectHelp(menu);
            }

            return true;
        }

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu) { }
        protected override void Menu_AppendExtractParameter(ToolStripDropDown menu)
        {
            // Extraction is enabled only when nothing feeds this parameter.
            Menu_AppendItem(menu, "Extract parameter", OnExtractParameterClicked, SourceCount == 0);
        }

        private void OnExtractParameterClicked(object sender, EventArgs args)
        {
            ParameterHelpers.Extract(this);
        }

        public override void CreateAttributes()
        {
            Attributes = new GHPA_Floating(this);
        }

        protected virtual void GetCache()
        {
            Visuals.Clear();
            // Collects every non-null item across all branches and keeps only wrapped values that
            // are IIdentifiable; Visuals is cleared first, so an early return leaves no stale
            // visuals.
            Wrappers = VolatileData.AllData(true)
                .Cast<TWrapper>()
                .Where(wrapper => wrapper.Wrapped is IIdentifiable)
                .Select(w => w.Wrapped)
                .Cast<IIdentifiable>()
                .ToList();

            if (Wrappers.Count < 1)
            {
                Wrappers.Clear();
                return;
            }
            if (!CanDraw)
            {
                return;
            }

            // Visuals are built only when CanDraw allows it.
            Visuals = new List<IVisual>(Wrappers.Count);

            var visualMapper = GrasshopperSession.Current.Visuals;
            foreach (var wrapper in Wrappers)
            {
                // An existing visual from the session mapper is preferred; otherwise a default one
                // is created, and values with neither are skipped, so Visuals can be shorter than
                // Wrappers.
                if (visualMapper.TryGetVisual(wrapper, out var sceneElement) == false)
                {
                    if (TryCreateDefaultVisual(wrapper, out sceneElement) == false)
                    {
                        continue;
                    }
                }
                Visuals.Add(sceneElement);
            }
        }

        protected virtual bool TryCreateDefaultVisual(IIdentifiable toDisplay, out IVisual visual)
        {
            // A null result from the mapper means no default visual exists for this value.
            visual = GrasshopperSession.Current.Visuals.CreateVisualInstance(toDisplay);
            return visual is not null;
        }

        public virtual void DrawViewportWires(IGH_PreviewArgs args)
        {
            // The cache is rebuilt on every wire pass, which is what DrawViewportMeshes later
            // draws from.
            GetCache(); 

            if (Visuals.Count < 1 || Visuals == null || !CanDraw)
            {
                return;
            }

            // Only visuals that can render in Rhino are colored and drawn.
            foreach (var visual in Visuals.OfType<IRhinoVisual>())
            {
                Colorize(visual);
                DrawWireframe(args, visual);
            }
        }
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (!CanDraw)
            {
                return;
            }
            if (Visuals == null || Visuals.Count < 1)
            {
                return;
            }
            // Reuses the Visuals built by the latest DrawViewportWires call without rebuilding.
            foreach (var visual in Visuals.OfType<IRhinoVisual>())
            {
                DrawMeshes(args, visual);
            }
        }

        protected virtual void DrawWireframe(IGH_PreviewArgs args, IRhinoVisual visual)
        {
            if (visual == null)
            {
                return;
            }

            visual.TryRenderWireframe(args.Display);
        }

        protected virtual void DrawMeshes(IGH_PreviewArgs args, IRhinoVisual visual)
        {
            if (visual == null)
            {
                return;
            }

            // A visible, selected parameter renders with the selected material; otherwise null is
            // passed.
            visual.TryRenderMeshes(args.Display, !Hidden && Attributes.Selected ? RhinoDisplaySettings.Current.SelectedMaterial : null);
        }

        /// <summary>
        /// Selection swaps the palette: emphasis and neutral take the accent color, and accent
        /// takes the strong color; the faint color is the same in both states.
        /// </summary>
        protected void Colorize(IVisual visual)
        {
            var shouldSelect = CanDraw && Attributes.Selected;
            visual.EmphasisColor = shouldSelect ? DisplaySettings.Current.AccentColor : DisplaySettings.Current.StrongColor;
            visual.AccentColor = shouldSelect ? DisplaySettings.Current.StrongColor : DisplaySettings.Current.AccentColor;
            visual.NeutralColor = shouldSelect ? DisplaySettings.Current.AccentColor : DisplaySettings.Current.MediumColor;
            visual.FaintColor = shouldSelect ? DisplaySettings.Current.FaintColor : DisplaySettings.Current.FaintColor;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                _isDeserializing = true;
                // The non-short-circuit & runs Deserialize even when base.Read fails, and the flag
                // stays raised for both calls so their nickname assignments are stored raw.
                return base.Read(reader) & Deserialize(reader);
            }
            finally
            {
                _isDeserializing = false;
            }
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            try
            {
                _isSerializing = true;
                // As in Read, Serialize runs even if base.Write returns false.
                return base.Write(writer) & Serialize(writer);
            }
            finally
            {
                _isSerializing = false;
            }
        }

        protected virtual bool Serialize(GH_IO.Serialization.GH_IWriter writer)
        {
            // Written under the same key that Deserialize reads back.
            writer.SetBoolean(IsNickNameImpliedKey, IsNickNameImplied);
            return true;
        }

        protected virtual bool Deserialize(GH_IO.Serialization.GH_IReader reader)
        {
            var isNickNameImplied = true;
            // When the key is absent, IsNickNameImplied keeps its current value.
            if (reader.TryGetBoolean(IsNickNameImpliedKey, ref isNickNameImplied))
            {
                IsNickNameImplied = isNickNameImplied;
            }
            // For floating parameters, the saved name and nickname are split by
            // ComponentHelpers.Undecorate; the nickname is set while the deserializing flag is
            // still raised.
            if (Attributes?.IsTopLevel == true)
            {
                ComponentHelpers.Undecorate(this, out var name, out var nickName);
                Name = name;
                NickName = nickName;
            }

            return true;
        }
        private const string IsNickNameImpliedKey = "isNickNameImplied"; 

        /// <summary>
        /// Unsubscribes the change handler attached in the constructor.
        /// </summary>
        public void Dispose()
        {
            ObjectChanged -= OnParameterChanged;
        }
    }
}
