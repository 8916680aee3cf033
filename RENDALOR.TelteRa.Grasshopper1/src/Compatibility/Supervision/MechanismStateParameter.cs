/*
 * Registers a Grasshopper parameter for mechanism states in the monitoring category, on the
 * primary toolbar section with its own icon; unlike the geometry parameters it draws nothing in
 * the viewport and passes false where they pass true.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision {
    using global::System;
    using RENDALOR.Objects.Mechanisms;
    using RENDALOR.TelteRa.Grasshopper1.Resources;
    using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
    using Rhino.Display;
    using Rhino.Geometry;

    public class MechanismStateParameter : Parameter<MechanismStateWrapper, IMechanismState> {
        public MechanismStateParameter() : base(
            new Guid("{C6A8ABDE-97DA-4C86-B357-2EACD30001C3}"), false,
            Toolbar.CategoryName_Monitoring, Grasshopper.Kernel.GH_Exposure.primary, ParameterIcons.StateParameter) {
        }
    } // Supervision.MechanismStateParameter
} // MechanismStateParameter!
