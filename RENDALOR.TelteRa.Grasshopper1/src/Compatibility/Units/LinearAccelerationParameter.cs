/*
 * Grasshopper parameter for LinearAcceleration, held in m_s2 by LinearAccelerationWrapper. Its
 * default unit follows the length unit type reported by RhinoConverters, so the acceleration unit
 * matches the length unit. The mm, Centimetre, Foot and Inch length types map to their
 * per-second-squared counterparts. Any other length type keeps m_s2.
 */
using RENDALOR.Units.Acceleration;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.Units.Length;
using cm = RENDALOR.Units.Length.Centimetre;
using ft = RENDALOR.Units.Length.Foot;
using inch = RENDALOR.Units.Length.Inch;
using mm_s2 = RENDALOR.Units.Acceleration.MillimetresPerSecondSquared;
using cm_s2 = RENDALOR.Units.Acceleration.CentimetresPerSecondSquared;
using ft_s2 = RENDALOR.Units.Acceleration.FootPerSecondSquared;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class LinearAccelerationParameter : MeasurementParameter<LinearAccelerationWrapper, LinearAcceleration, m_s2>
    {
        public LinearAccelerationParameter() :
            base(new Guid("{6D81B412-3D32-42D7-B605-8D9F79904DE0}"),
                ParameterIcons.LinearAccelerationPatameter)
        { }

        /// <summary>
        /// LengthUnitType is read fresh on each access and compared in order, and the first match
        /// wins. For example, Foot returns FootPerSecondSquared. A type not listed, such as m,
        /// reaches the final return and gives m_s2.
        /// </summary>
        protected internal override Type DefaultUnit
        {
            get
            {
                if (RhinoConverters.LengthUnitType == typeof(mm))
                    return typeof(mm_s2);

                if (RhinoConverters.LengthUnitType == typeof(cm))
                    return typeof(cm_s2);

                if (RhinoConverters.LengthUnitType == typeof(ft))
                    return typeof(ft_s2);

                if (RhinoConverters.LengthUnitType == typeof(inch))
                    return typeof(inch_s2);

                return typeof(m_s2);
            }
        }
    }
}
