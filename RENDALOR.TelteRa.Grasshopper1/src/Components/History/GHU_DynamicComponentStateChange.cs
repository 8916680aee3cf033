/*
 * Undo record for a dynamic component's overload index.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;

namespace RENDALOR.TelteRa.Grasshopper1.Components.History
{
    class GHU_DynamicComponentStateChange : GH_ObjectUndoAction
    {
        /// <summary>
        /// Stores the component's overload index at construction.
        /// </summary>
        public GHU_DynamicComponentStateChange(GHC_Dynamic component) : base(component.InstanceGuid)
        {
            OverloadIndex = component.OverloadIndex;
        }

        /// <summary>
        /// Swaps the stored and current indexes, so the same step serves as redo and each call
        /// toggles between the two states; other object types are ignored.
        /// </summary>
        protected override void Object_Undo(GH_Document doc, IGH_DocumentObject obj)
        {
            if (obj is GHC_Dynamic component)
            {
                var overloadIndex = component.OverloadIndex;
                component.OverloadIndex = OverloadIndex;
                OverloadIndex = overloadIndex;
            }
        }

        protected override void Object_Redo(GH_Document doc, IGH_DocumentObject obj)
        {
            Object_Undo(doc, obj);
        }

        protected int OverloadIndex { get; set; }
    }
}
