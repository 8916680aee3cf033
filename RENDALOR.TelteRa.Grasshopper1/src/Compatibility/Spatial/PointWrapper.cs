/*
 * Wraps a RENDALOR position for Grasshopper, stored as a Vector3D, and converts it to and from
 * Rhino points, vectors and planes and their Grasshopper forms. CastFrom also accepts text, which
 * it reads through the public TryParse as three coordinates scaled into system units. When a plane
 * is requested, CastTo builds one at the position with a Z-axis normal.
 */
using System.Globalization;

using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using RENDALOR.Spatial;
using RENDALOR.Units;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
	public class PointWrapper : Wrapper<IPosition>
	{
		#region Constructors

		public PointWrapper() : base("Point", "Point.") { }

		#endregion

		#region Inherited Methods

		public override bool CastFrom(object source)
		{
			if (source is PointWrapper other) return FromPoint(other.Value);

			if (source is Point3d rhinoPoint) return FromRhinoPoint(rhinoPoint);

			// Only the plane's origin is kept, so its orientation is dropped.
			if (source is Plane plane) return FromRhinoPoint(plane.Origin);

			if (source is Vector3d rhinoVector) return FromRhinoVector(rhinoVector);

			if (source is GH_Point ghPoint) return FromRhinoPoint(ghPoint.Value);

			if (source is GH_Plane ghPlane) return FromRhinoPoint(ghPlane.Value.Origin);

			if (source is GH_Vector ghVector) return FromRhinoVector(ghVector.Value);

			if (source is Vector3D vector) return FromPoint(vector);

			if (source is string s) return FromString(s);

			if (source is GH_String gs) return FromString(gs.Value);

			if (source is IWrapper wrapper)
				if (wrapper.Wrapped is IPosition point) return FromPoint(point);

			// An unmatched source returns false and leaves Value unchanged.
			return false;
		}

		public override bool CastTo<TTarget>(ref TTarget result)
		{
			// Exact type equality is used, so a base target such as object skips these branches,
			// fails the struct tests below and goes to the base implementation.
			if (typeof(TTarget) == typeof(GH_Point))
			{
				result = (TTarget)(object)new GH_Point(RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.From(Value));
				return true;
			}

			if (typeof(TTarget) == typeof(GH_Vector))
			{
				result = (TTarget)(object)new GH_Vector(RENDALOR.Runtime.Converters.Converter<Vector3D, Vector3d>.From(Value));
				return true;
			}

			if (typeof(TTarget) == typeof(GH_Plane))
			{
				result = (TTarget)(object)new GH_Plane(new Plane(RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.From(Value), Vector3d.ZAxis));
				return true;
			}

			// Vector3d, Plane and Point3d are structs, so when TTarget is one of them the default
			// incoming result already passes its test.
			if (result is Vector3d)
			{
				result = (TTarget)(object)RENDALOR.Runtime.Converters.Converter<Vector3D, Vector3d>.From(Value);
				return true;
			}

			if (result is Plane plane)
			{
				result = (TTarget)(object)new Plane(RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.From(Value), Vector3d.ZAxis);
				return true;
			}

			if (result is Point3d)
			{
				result = (TTarget)(object)RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.From(Value);
				return true;
			}

			return base.CastTo(ref result);
		}

		#endregion

		#region Private Methods

		private bool FromPoint(IPosition point)
		{
			// The cast requires the position instance to actually be a Vector3D.
			Value = (Vector3D)point;
			return true;
		}

		private bool FromRhinoPoint(Point3d point)
		{
			Value = RENDALOR.Runtime.Converters.Converter<Vector3D, Point3d>.To(point);
			return true;
		}

		private bool FromRhinoVector(Vector3d vector)
		{
			Value = RENDALOR.Runtime.Converters.Converter<Vector3D, Vector3d>.To(vector);
			return true;
		}

		private bool FromString(string @string)
		{
			// Text is always scaled, so bare numbers are read as metres.
			if (!TryParse(@string, true, out var components)) return false;

			Value = new Vector3D(components);
			return true;
		}

		#endregion
		#region Public Static Methods

		public static bool TryParse(string @string, bool scale, out double[] components)
		{
			// The array is created before any check, so a failed parse still hands back three
			// zeros.
			components = new double[3];

			if (string.IsNullOrEmpty(@string)) return false;

			// Strips brackets, braces, parentheses, colons and uppercase X, Y and Z labels, so
			// "{X: 1, Y: 2, Z: 3}" splits into "1", "2" and "3"; lowercase letters remain.
			@string = @string.Replace("]", "").Replace("[", "").Replace("{", "").Replace("}", "").Replace("(", "").Replace(")", "").Replace("X", "").Replace("Y", "").Replace("Z", "").Replace(":", "");
			var parts = @string.Split(new char[] { ' ', ',', '\t', '\n', '\r' }, global::System.StringSplitOptions.RemoveEmptyEntries);

			// Exactly three non-empty parts are required, so "1,2" or "1 2 3 4" fails.
			if (parts.Length != 3) return false;

			for(var i = 0; i < parts.Length; i++)
			{
				// Plain numbers are read in the invariant culture, so the decimal mark is a
				// period; with scale each is taken as metres, so "2" becomes 2 m expressed in
				// system units.
				if (double.TryParse(parts[i], NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
					components[i] = (scale) ? RENDALOR.Runtime.Converters.Converter<RENDALOR.Units.Length.m, double>.To(number).InSystemUnits() : number;
				else
					components[i] = (scale) ? RENDALOR.Units.Helpers.MeasurementFromString(parts[i]).InSystemUnits() : RENDALOR.Units.Helpers.MeasurementFromString(parts[i]).Value;
			}

			return true;
		}

		#endregion
	}
}
