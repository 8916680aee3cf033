/*
 * Grasshopper parameter for Angle values in rad, built on AngleWrapper. Its Guid is kept in an
 * internal static field so other code in the assembly can reach it.
 */
using RENDALOR.Units.Angle;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;
using System.Runtime.CompilerServices;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AngleParameter : MeasurementParameter<AngleWrapper, Angle, rad>
    {
        public AngleParameter() :
            base(Id, ParameterIcons.AngleParameter)
        { }
        internal static Guid Id = new Guid("{0D09F183-9C12-4756-9EA5-F56A3A1097C7}");
    }
}
