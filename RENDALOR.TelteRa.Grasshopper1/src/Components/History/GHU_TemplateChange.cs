/*
 * Undo record for a dynamic component's template change, capturing the template along with the
 * overload index that the base stores.
 */
using RENDALOR.Reflection;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Components.History
{
    class GHU_TemplateChange : GHU_DynamicComponentStateChange
    {
        public GHU_TemplateChange(GHC_Dynamic component) : base(component)
        {
            Template = component.Template;
        }

        /// <summary>
        /// Restores the stored template and index through ChangeTemplate and keeps the replaced
        /// pair, so redo repeats the same swap.
        /// </summary>
        protected override void Object_Undo(GH_Document doc, IGH_DocumentObject obj)
        {
            if (obj is GHC_Dynamic component)
            {
                var template =  component.Template;
                var overloadIndex = component.OverloadIndex;
                component.ChangeTemplate(Template, OverloadIndex, false);
                OverloadIndex = overloadIndex;
                Template = template;
            }
        }

        protected override void Object_Redo(GH_Document doc, IGH_DocumentObject obj)
        {
            Object_Undo(doc, obj);
        }

        protected FunctionSet Template { get; set; }
    }
}
