/*
 * Wraps acceleration settings for Grasshopper. CastFrom accepts settings objects, other settings
 * wrappers, or any input a linear acceleration wrapper can read. In that last case it loads
 * default settings and replaces only their position acceleration with the value that was read.
 */
using System;

using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Motion.Settings;
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;

using RhinoPoint = Rhino.Geometry.Point3d;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings
{
     public class AccelerationSettingsWrapper : Wrapper<AccelerationSettings>
    {
        public AccelerationSettingsWrapper()
            : base("Acceleration Settings", "Set of acceleration settings constraining a motion.")
        {
            
        }

        public override bool CastFrom(object source)
        {
            AccelerationSettings movementSettings = source as AccelerationSettings;

            if(movementSettings is not null)
            {
                Value = movementSettings;
                return true;
            }

            AccelerationSettingsWrapper wrapper = source as AccelerationSettingsWrapper;

            if(wrapper is not null)
            {
                Value = wrapper.Value;
                return true;
            }

            // Any exception thrown in this fallback is swallowed, so input that cannot be
            // converted ends at the base cast instead of failing.
            try
            {
                LinearAccelerationParameter parameter = new LinearAccelerationParameter();

                // Value is set to the defaults before the magnitude cast is tried. If that attempt
                // fails, Value still holds the defaults when the base cast runs.
                Value = DefaultSettings.Get<AccelerationSettings>(true);
                parameter.SelectedUnit = parameter.DefaultUnit;

                LinearAccelerationWrapper magnitude = new LinearAccelerationWrapper();

                if(magnitude.CastFrom(source) && parameter.AddVolatileData(new Grasshopper.Kernel.Data.GH_Path(0), 0, magnitude))
                {
                    Value.PositionAcceleration = magnitude.Value;
                    return true;
                }
            }
            catch(Exception)
            {

            }

            return base.CastFrom(source);
        }
    }
}
