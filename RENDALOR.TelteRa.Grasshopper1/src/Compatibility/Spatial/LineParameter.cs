/*
 * Defines a hidden Grasshopper parameter that holds RENDALOR lines as LineWrapper items, previews
 * them as Rhino lines in the viewport and reuses the built-in line parameter's icon.
 */
using System;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Spatial.Curves;
using System.Drawing;

using RhinoLine = Rhino.Geometry.Line;

using RENDALOR.UI.Display;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
	public class LineParameter : Parameter<LineWrapper, Line>
	{
		#region Private Constants

		/// <summary>
		/// Created once per type from a throwaway Param_Line, so every instance shares the native
		/// icon.
		/// </summary>
		static readonly Bitmap _nativeIcon = ((IGH_PersistentParam)new Param_Line()).Icon_24x24;

		#endregion

		#region Constructors

		/// <summary>
		/// The GUID identifies this parameter type in saved Grasshopper definitions, so it must
		/// stay fixed.
		/// </summary>
		public LineParameter() : base(new Guid("{3D37D80A-0198-4B9C-A85E-455F6D1BE817}"), true, Toolbar.CategoryName_Geometry, GH_Exposure.hidden, _nativeIcon) { }

		#endregion

		#region Inherited Methods

		public override void DrawViewportWires(IGH_PreviewArgs args)
		{
			if (!CanDraw) return;

			// A selected parameter draws in the accent colour at width 2, and an unselected one in
			// the faint colour at width 1.
			var color = (Attributes.Selected)
						? DisplaySettings.Current.AccentColor
						: DisplaySettings.Current.FaintColor;

			var thickness = (Attributes.Selected) ? 2 : 1;

			// AllData(true) skips null items, and each remaining wrapper is converted to a Rhino
			// line before drawing.
			foreach (var wrapper in VolatileData.AllData(true).Cast<LineWrapper>())
				args.Display.DrawLine(RENDALOR.Runtime.Converters.Converter<Line, RhinoLine>.From(wrapper.Value), color, thickness);
		}

		#endregion

	}
}
