using RENDALOR.Catalogs.Items;
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs
{
    /// <summary>
    /// Catalog item component
    /// </summary>
    internal class SelectableCatalogItem : ObjectBuilderInputBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableCatalogItem"/> class.
        /// </summary>
        public SelectableCatalogItem(IGH_ObjectBuilder builder, GHC_Dynamic catalogComponent, string alias = null, string description = null, int order = -1, string category = null)
            : base(builder, typeof(CatalogItem), alias ?? catalogComponent.CatalogItem.Type.Title, description ?? catalogComponent.CatalogItem.Type.Description, order, category)
        {
            // The component must be set before Boundary is read from its attributes; a null
            // component has already failed in the base constructor call when alias or description
            // is null.
            CatalogComponent = catalogComponent;
            // The boundary is captured once at construction and does not follow later moves of the
            // component.
            Boundary = CatalogComponent.Attributes.Bounds;
        }

        /// <summary>
        /// Gets the catalog component.
        /// </summary>
        /// <value>The catalog component.</value>
        private GHC_Dynamic CatalogComponent { get; }

        /// <summary>
        /// Returns a string that represents the component.
        /// </summary>
        /// <returns>
        /// A string that represents the component.
        /// </returns>
        public override string ToString()
        {
            // Null-conditional access returns null rather than throwing when the component or its
            // item is missing.
            return CatalogComponent?.CatalogItem?.Title;
        }

        /// <summary>
        /// Gets the value of this catalog item.
        /// </summary>
        public override object GetValue()
        {
            // The value is always the component's current catalog item, and SetValue ignores its
            // argument, so the Value setter announces a change without storing anything.
            return CatalogComponent.CatalogItem;
        }

        /// <summary>
        /// Sets the data of this component.
        /// </summary>
        public override void SetValue(object value)
        { }

        /// <summary>
        /// Called when live-editing of the input is enabled
        /// </summary>
        public override void OnLiveEditEnabled()
        { }

        /// <summary>
        /// Called when live-editing of the input is disabled
        /// </summary>
        public override void OnLiveEditDisabled()
        { }
    }
}
