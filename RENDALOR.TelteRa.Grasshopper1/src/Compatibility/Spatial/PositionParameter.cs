/*
 * Defines a hidden Grasshopper parameter that holds RENDALOR positions as PointWrapper items,
 * previews them as Rhino points and reuses the built-in point parameter's icon.
 */
using System;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Spatial;
using System.Drawing;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
	public class PositionParameter : Parameter<PointWrapper, IPosition>
	{
		#region Private Constants
		
		static readonly Bitmap _nativeIcon = ((IGH_PersistentParam)new Param_Point()).Icon_24x24;
		
		#endregion

		#region Constructors

		/// <summary>
		/// The GUID identifies this parameter type in saved definitions and must stay fixed.
		/// </summary>
		public PositionParameter() : base(new Guid("{3d613d4e-94ae-4a21-8477-b98855a31fdc}"), true, Toolbar.CategoryName_Geometry, GH_Exposure.hidden, _nativeIcon) { }
		
		#endregion

		#region Inherited Methods

		public override void DrawViewportWires(IGH_PreviewArgs args)
		{
			// Items are converted lazily as DrawPoints enumerates them, and AllData(true) skips
			// null items.
			var points = VolatileData.AllData(true).Cast<PointWrapper>().Select(w => RENDALOR.Runtime.Converters.Converter<Vector3D, Rhino.Geometry.Point3d>.From(w.Value));

			var style = Grasshopper.CentralSettings.PreviewPointStyle;
			// Points use the user's preview point style at size 5, coloured by whether the
			// top-level attributes are selected.
			args.Display.DrawPoints(points, style, 5, (Attributes.GetTopLevel.Selected) ? args.WireColour_Selected : args.WireColour);
		}

		#endregion
	}
}
