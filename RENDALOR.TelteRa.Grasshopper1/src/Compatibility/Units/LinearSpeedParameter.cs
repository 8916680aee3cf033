/*
 * Grasshopper parameter for LinearSpeed, held in m_s by LinearSpeedWrapper. Its default unit
 * follows the length unit type reported by RhinoConverters, so the speed unit matches the length
 * unit. The mm, Centimetre, Foot and Inch length types map to their per-second counterparts. Any
 * other length type keeps m_s.
 */
using RENDALOR.Units.Speed;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.Units.Length;
using cm = RENDALOR.Units.Length.Centimetre;
using ft = RENDALOR.Units.Length.Foot;
using inch = RENDALOR.Units.Length.Inch;
using mm_s = RENDALOR.Units.Speed.MillimetrePerSecond;
using cm_s = RENDALOR.Units.Speed.CentimetrePerSecond;
using ft_s = RENDALOR.Units.Speed.FeetPerSecond;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class LinearSpeedParameter : MeasurementParameter<LinearSpeedWrapper, LinearSpeed, m_s>
    {
        public LinearSpeedParameter() :
            base(new Guid("{0C824FC5-F61A-402C-A979-2AA2DBB3E3F0}"),
                ParameterIcons.LinearSpeedParameter)
        { }

        /// <summary>
        /// LengthUnitType is read fresh on each access and compared in order, and the first match
        /// wins. For example, Centimetre returns CentimetrePerSecond. An unlisted type such as m
        /// falls through to m_s.
        /// </summary>
        protected internal override Type DefaultUnit
        {
            get
            {
                if (RhinoConverters.LengthUnitType == typeof(mm))
                    return typeof(mm_s);

                if (RhinoConverters.LengthUnitType == typeof(cm))
                    return typeof(cm_s);

                if (RhinoConverters.LengthUnitType == typeof(ft))
                    return typeof(ft_s);

                if (RhinoConverters.LengthUnitType == typeof(inch))
                    return typeof(inch_s);

                return typeof(m_s);
            }
        }
    }
}
