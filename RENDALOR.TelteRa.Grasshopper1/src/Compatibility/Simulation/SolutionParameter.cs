/*
 * Grasshopper parameter for simulation solutions, built with a fixed GUID in the Simulation
 * category at primary exposure, with its own icon. It relies on the generic base for everything
 * else.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class SolutionParameter : Parameter<SolutionWrapper, RENDALOR.Simulation.Solution>
    {
        public SolutionParameter()
            : base(
                  new Guid("{B95A5A09-10E8-470A-88EB-2BE87881A474}"),
                  false,
                  Toolbar.CategoryName_Simulation,
                  GH_Exposure.primary,
                  ParameterIcons.SolutionParameter
                  )
        {

        }
    }
}
