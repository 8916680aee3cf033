/*
 * Draws the dynamic component's viewport preview and, once per type, caches reflection handles for
 * the rest of the class. Both draw overrides do nothing when there have been no iterations or the
 * component is hidden or locked; otherwise they call the base preview first. When
 * OverridesRendering is set, they go through CachedObjects, and every output value implementing
 * IGH_Render draws itself. The wireframe pass also copies the component's selection state into the
 * child window's display highlighting.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    using global::Grasshopper;
    using global::Grasshopper.Kernel;
    using global::Grasshopper.Kernel.Types;
    using RENDALOR.TelteRa.Grasshopper1.Compatibility;
    using RENDALOR.TelteRa.Grasshopper1.Reflection;
    using RENDALOR.Reflection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware
    {
        #region Constructors
        /// <summary>
        /// Runs once before the type is first used. GetDeclaredMethod looks only at members
        /// declared on GHC_Dynamic itself, so an inherited Cast is not found, and it throws
        /// AmbiguousMatchException if Cast is overloaded.
        /// </summary>
        static GHC_Dynamic()
        {
            CastMethod =
                typeof(GHC_Dynamic)
                    .GetTypeInfo()
                    .GetDeclaredMethod(nameof(Cast))
                ;
            // These are open generic definitions with no type arguments bound.
            _dataTreeType = typeof(DataTree<>);
            _listType = typeof(List<>);
            _defaultNativeWrapperType = typeof(IGH_Goo);
            _defaultWrapperType = typeof(IWrapper);
            _identifiableType = typeof(IIdentifiable);
        }
        #endregion

        #region Methods
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (this.Iterations < 1)
                return;
            if (base.Hidden)
                return;
            if (this.Locked)
                return;
            base.DrawViewportWires(args);
            if (!this.Locked)
            {
                // Each as-cast yields null on a mismatch, so highlighting is synced only when the
                // attributes, view model and display all have the expected types.
                var attributes = base.Attributes as UI.GHCA_DynamicChildWindow;
                if (attributes != null)
                {
                    var vmBase = attributes.ViewModel as RENDALOR.UI.Display.IAlternateDisplayProvider;
                    if (vmBase != null)
                    {
                        var rhinoDisplayBase = vmBase.Display as RENDALOR.TelteRa.RhinoCommon5.Display.RhinoDisplayBase;
                        if (rhinoDisplayBase != null)
                            rhinoDisplayBase.ForceHighlighting = base.Attributes.Selected;
                    }
                }
            }
            if (!this.OverridesRendering)
                return;
            if (this.CachedObjects == null || this.CachedObjects.Count < 1)
                return;
            // OfType drops null values and values of any other type, so only dictionaries keyed by
            // ParameterSignature are drawn.
            foreach (var outputs in this.CachedObjects.Values.OfType<Dictionary<ParameterSignature, object>>())
                foreach (var ghRender in outputs.Values.OfType<IGH_Render>())
                    ghRender.RenderWireframe(this, args);
        }
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (this.Iterations < 1)
                return;
            if (base.Hidden)
                return;
            if (this.Locked)
                return;
            base.DrawViewportMeshes(args);
            if (!this.OverridesRendering)
                return;
            if (this.CachedObjects == null || this.CachedObjects.Count < 1)
                return;
            // Same walk as the wireframe pass, but it calls RenderMeshes and leaves highlighting
            // untouched.
            foreach (var outputs in this.CachedObjects.Values.OfType<Dictionary<ParameterSignature, object>>())
                foreach (var ghRender in outputs.Values.OfType<IGH_Render>())
                    ghRender.RenderMeshes(this, args);
        }
        #endregion
    }
}
