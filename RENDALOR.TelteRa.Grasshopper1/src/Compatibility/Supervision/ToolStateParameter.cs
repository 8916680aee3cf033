/*
 * Registers a Grasshopper parameter for tool states in the monitoring category, on the primary
 * toolbar section with its own icon; like the mechanism state parameter it draws nothing and
 * passes false where the geometry parameters pass true.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision {
    using global::System;
    using RENDALOR.Objects.Mechanisms.Processes;
    using RENDALOR.TelteRa.Grasshopper1.Resources;
    using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
    using Rhino.Display;
    using Rhino.Geometry;

    public class ToolStateParameter : Parameter<ToolStateWrapper, IToolState> {
        public ToolStateParameter() : base(
            new Guid("{8F5B963C-4DE7-42DA-A5DC-B44ECE954889}"), false,
            Toolbar.CategoryName_Monitoring, Grasshopper.Kernel.GH_Exposure.primary, ParameterIcons.ToolStateParameter) {
        }
    } // Supervision.ToolStateParameter
} // ToolStateParameter!
