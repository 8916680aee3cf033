/*
 * Wraps a RENDALOR line for Grasshopper and converts it to and from Rhino and Grasshopper line
 * types. CastFrom stores RENDALOR lines directly, converts Rhino lines through the generic line
 * converter and unwraps other wrappers that hold a line. CastTo builds a GH_Line, GH_Curve,
 * LineCurve or Rhino Line from the stored value.
 */
using System;

using Grasshopper.Kernel.Types;

using RENDALOR.Spatial.Curves;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion;

using RhinoLine = Rhino.Geometry.Line;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
	public class LineWrapper : Wrapper<Line>
	{
		#region Constructors

		public LineWrapper() : base("Line", "Line.") { }

		#endregion

		#region Inherited Methods

		public override bool CastFrom(object source)
		{
			// The checks run in order and the first match stores the value; an unknown source
			// returns false and leaves Value unchanged.
			if (source is LineWrapper other) return FromLine(other.Value);

			if (source is Line sourceLine) return FromLine(sourceLine);

			if (source is RhinoLine rhinoLine) return FromRhinoLine(rhinoLine);

			// Section geometry is accepted only when it holds a line.
			if (source is SectionGeometryWrapper sgw)
				if (sgw.Value is Line sectionLine) return FromLine(sectionLine);

			if (source is GH_Line ghLine) return FromRhinoLine(ghLine.Value);

			if (source is IWrapper wrapper)
				if (wrapper.Wrapped is Line line) return FromLine(line);

			return false;
		}

		/// <summary>
		/// Dispatches on the requested target type, so the incoming result may be null.
		/// </summary>
		public override bool CastTo<TTarget>(ref TTarget result)
		{
			// IsAssignableFrom also matches the base types and interfaces of GH_Line, so a broad
			// target such as object or IGH_Goo receives a GH_Line.
			if (typeof(TTarget).IsAssignableFrom(typeof(GH_Line)))
			{
				result = (TTarget)(object)new GH_Line(RENDALOR.Runtime.Converters.Converter<Line, RhinoLine>.From(Value));
				return true;
			}

			if (typeof(TTarget).IsAssignableFrom(typeof(GH_Curve)))
			{
				result = (TTarget)(object)new GH_Curve(RENDALOR.Runtime.Converters.Converter<Line, RhinoLine>.From(Value).ToNurbsCurve());
				return true;
			}

			if (typeof(TTarget).IsAssignableFrom(typeof(Rhino.Geometry.LineCurve)))
			{
				result = (TTarget)(object)new Rhino.Geometry.LineCurve(RENDALOR.Runtime.Converters.Converter<Line, RhinoLine>.From(Value));
				return true;
			}

			// RhinoLine is a struct, so when TTarget is RhinoLine the default incoming result
			// already passes this test.
			if (result is RhinoLine)
			{
				result = (TTarget)(object)RENDALOR.Runtime.Converters.Converter<Line, RhinoLine>.From(Value);
				return true;
			}

			return base.CastTo(ref result);
		}
		#endregion

		#region Private Methods

		private bool FromLine(Line line)
		{
			Value = line;
			return true;
		}

		private bool FromRhinoLine(RhinoLine line)
		{
			Value = RENDALOR.Runtime.Converters.Converter<Line, RhinoLine>.To(line);
			return true;
		}

		#endregion
	}
}
