/*
 * Grasshopper parameter for Length values, stored in m by LengthWrapper, with its Guid in an
 * internal static field. Its default unit does not stay m: it is whatever type
 * RhinoConverters.LengthUnitType reports when DefaultUnit is read.
 */
using RENDALOR.Units.Length;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class LengthParameter : MeasurementParameter<LengthWrapper, Length, m>
    {
        public LengthParameter() :
            base(Id, ParameterIcons.LengthParameter)
        { }
        internal static Guid Id = new Guid("{A4F0836C-EF8A-43D0-85AF-361FA6721230}");

        protected internal override Type DefaultUnit => RhinoConverters.LengthUnitType;
    }
}
