/*
 * Grasshopper parameter for torque, which binds TorqueWrapper, the Torque measurement and the
 * NewtonMeter unit into MeasurementParameter with a fixed Guid and the torque icon.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Units.Torque;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class TorqueParameter : MeasurementParameter<TorqueWrapper, Torque, NewtonMeter>
    {
        public TorqueParameter() : base(new Guid("{8EA7504B-966A-40D1-9807-4B31674400B3}"),
                                        ParameterIcons.TorqueParameter)
        { }
    }
}
