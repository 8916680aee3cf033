/*
 * Grasshopper parameter for imported code lines, built with a fixed GUID in the Programming
 * category at hidden exposure, with its own icon. It relies entirely on the generic base
 * parameter.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming
{
    public class CodeLineParameter : Parameter<CodeLineWrapper, RENDALOR.Linguistics.Import.CodeLine>
    {
        public CodeLineParameter()
            : base(
                  new Guid("cec72b5b-9034-42ec-a22e-cd32009d1bc6"),
                  false,
                  Toolbar.CategoryName_Programming,
                  GH_Exposure.hidden,
                  ParameterIcons.CodeLineParameter
                  )
        {

        }
    }
}
