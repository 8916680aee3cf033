/*
 * Wraps a RENDALOR direction as Grasshopper vector data and converts it to and from Rhino and
 * Grasshopper types. CastFrom tries each accepted source in turn: wrapper, RENDALOR Vector3D,
 * Rhino vector or point, their GH_ wrappers and finally text. Every successful path stores a
 * Vector3D in Value, and text is read as three components in system units. CastTo hands the same
 * value back as GH_Point, GH_Vector, Point3d or Vector3d and leaves other targets to the base
 * class.
 */
using System;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RENDALOR.Runtime.Converters;
using RENDALOR.Units;
using RENDALOR.Units.Length;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class ScaledVectorWrapper : Wrapper<RENDALOR.Spatial.IDirection>
    {
        public ScaledVectorWrapper()
            : base("Vector", "3D vector.")
        { }

        public override bool CastFrom(object source)
        {
            var vector = source as ScaledVectorWrapper;
            if (vector != null)
                return FromVector(vector.Value);

            if (source is RENDALOR.Spatial.Vector3D)
                return FromVector((RENDALOR.Spatial.Vector3D)source);

            // Boxed Rhino structs are unwrapped through nullable casts, so a boxed Vector3d or
            // Point3d matches while any other object gives null.
            var rhinoVector = source as Rhino.Geometry.Vector3d?;
            if (rhinoVector != null)
                return FromRhinoVector((Rhino.Geometry.Vector3d)rhinoVector);

            var geoVector = source as GH_Vector;
            if (geoVector != null)
                return FromRhinoVector(geoVector.Value);

            var point = source as Rhino.Geometry.Point3d?;
            if (point != null)
                return FromPoint((Rhino.Geometry.Point3d)point);

            var geoPoint = source as GH_Point;
            if (geoPoint != null)
                return FromPoint(geoPoint.Value);

            var stringVector = source as GH_String;
            if (stringVector != null)
                return FromString(stringVector.Value);

            var path = source as string;
            return path != null && FromString(path);
        }

        private bool FromVector(RENDALOR.Spatial.IDirection vector)
        {
            // The direction is cast to Vector3D, so the stored Value is the concrete vector type
            // here as on the other paths.
            Value = (RENDALOR.Spatial.Vector3D)vector;
            return true;
        }

        private bool FromRhinoVector(Rhino.Geometry.Vector3d vector)
        {
            Value = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Vector3D, Vector3d>.To(vector);
            return true;
        }

        private bool FromPoint(Rhino.Geometry.Point3d point)
        {
            Value = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Vector3D, Point3d>.To(point);
            return true;
        }

        private bool FromString(string @string)
        {
            if (string.IsNullOrEmpty(@string))
                return false;

            // Commas and whitespace both separate components and empty pieces are dropped, so "1,
            // 2  3" gives three pieces while "1,2" or "1,2,3,4" returns false.
            var separated = @string.Split(new[] { ',', ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (separated.Length != 3)
                return false;

            var vectorComps = new double[3];

            for (var i = 0; i < separated.Length; i++)
            {
                var vectorComp = separated[i];
                double vectorValue;
                // A bare number is taken through Converter<m, double> before InSystemUnits, while
                // any other piece goes to Helpers.MeasurementFromString; both branches end as
                // system-unit doubles.
                if (double.TryParse(vectorComp, NumberStyles.Any, CultureInfo.InvariantCulture, out vectorValue))
                    vectorComps[i] = RENDALOR.Runtime.Converters.Converter<m, double>.To(vectorValue).InSystemUnits();
                else
                    vectorComps[i] = RENDALOR.Units.Helpers.MeasurementFromString(vectorComp).InSystemUnits();
            }

            Value = new RENDALOR.Spatial.Vector3D(vectorComps);
            return true;
        }

        public override bool CastTo<TTarget>(ref TTarget result)
        {
            if (typeof(TTarget) == typeof(GH_Point))
            {
                result = (TTarget)(object)new GH_Point(RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(Value));
                return true;
            }
            if (typeof(TTarget) == typeof(GH_Vector))
            {
                result = (TTarget)(object)new GH_Vector(RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Vector3D, Vector3d>.From(Value));
                return true;
            }
            // Point3d and Vector3d are structs, so result is never null for them and this runtime
            // test picks out those two targets; any other target type falls through to the base
            // cast.
            if (!(result is Point3d || result is Vector3d))
            {
                return base.CastTo(ref result);
            }
            if (result is Point3d)
            {
                result = (TTarget)(object)RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(Value);
                return true;
            }
            result = (TTarget)(object)RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Vector3D, Vector3d>.From(Value);
            return true;
        }
    }
}
