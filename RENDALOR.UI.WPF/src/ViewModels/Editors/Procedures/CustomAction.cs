/*
 * An action set whose rendered content is overridden by a procedure template converted from an
 * expression string; clones copy it through the protected copy constructor.
 */
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class CustomAction : ActionSet
    {
        public CustomAction(string expression, string? alias = null) : base(alias, true)
        {
            this.RenderContentOverride = (ProcedureTemplate)expression;
        }

        protected internal CustomAction(CustomAction clonee, bool keepIdentity = false) : base(clonee, keepIdentity)
        {

        }

        public override Action Clone()
        {
            // keepIdentity is left at its default of false here.
            return new CustomAction(this);
        }

    }
}
