/*
 * Grasshopper parameter that carries execution controls, built with a fixed GUID in the Simulation
 * category at secondary exposure, with its own icon. The generic base supplies all of its
 * behaviour.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation
{
    public class ExecutionControlParameter : Parameter<ExecutionControlWrapper, ExecutionControl>
    {
        public ExecutionControlParameter()
            : base(
                  new Guid("{18AADF23-D313-4531-A2A3-4159510EE145}"),
                  false,
                  Toolbar.CategoryName_Simulation,
                  GH_Exposure.secondary,
                  ParameterIcons.ExecutionControlParameter
                  )
        {

        }
    }
}
