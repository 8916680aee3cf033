/*
 * Grasshopper parameter for imported replacement rules, created with a fixed GUID in the
 * Programming category at hidden exposure, with its own icon. It adds nothing to the generic base
 * parameter.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming
{
    public class ReplacementRuleParameter : Parameter<ReplacementRuleWrapper, RENDALOR.Linguistics.Import.ReplacementRules.ReplacementRule>
    {
        public ReplacementRuleParameter()
            : base(
                  new Guid("7bf58931-ff89-4ca8-a465-88817714b901"),
                  false,
                  Toolbar.CategoryName_Programming,
                  GH_Exposure.hidden,
                  ParameterIcons.ReplacementRuleParameter
                  )
        {

        }
    }
}
