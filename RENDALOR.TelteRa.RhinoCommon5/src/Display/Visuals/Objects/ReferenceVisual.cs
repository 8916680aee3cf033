using System;
using System.Linq;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;
using Rhino.Display;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
	using RENDALOR.Runtime.Converters;
	/// <summary>
	/// Defines a visual representation of a <see cref="RENDALOR.Objects.Reference"/> object.
	/// </summary>
	[Visual(typeof(RENDALOR.Objects.Reference))]
	public class ReferenceVisual : ObjectGraphVertexVisual<RENDALOR.Objects.Reference>
	{

		/// <summary>
		/// States whether this visual object can be optimized to increase rendering performance or not.
		/// </summary>
		public override bool CanBeOptimized { get; protected set; }

		/// <summary>
		/// Caches the values required for rendering this visual. Returns whether that succeeded or not (<c>false</c>).
		/// </summary>
		public override bool Cache()
		{
			// A default Plane counts as not yet cached; both frames must be set before the cache
			// is considered complete.
			var hasInitialLocation = InitialLocation != default(Plane);
			var hasLocation = Location != default(Plane);
			// Both frames already cached, so children are not refreshed here; ReferenceMoved
			// clears the cache first to force a full pass.
			if (hasInitialLocation & hasLocation)
			{
				return true;
			}

			if (!hasLocation)
			{
				// Computed from the current world location, not the neutral one.
				Location = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Represented.LocationInWorld(false));
			}

			if (!hasInitialLocation)
			{
				CacheInitialLocation();
			}

			// On the first pass the current location only becomes the baseline, so children are
			// never moved by it.
			var wasCacheEmpty = LastLocationKnownByChildren == null;
			if (wasCacheEmpty)
			{
				LastLocationKnownByChildren = Location;
			}
			else
			{
				var lastLocation = LastLocationKnownByChildren.Value;
				if (!Location.Equals(lastLocation))
				{
					// Children are shifted by the plane-to-plane transform from the last location
					// they saw to the new one, so a repeated call with an unchanged location moves
					// nothing.
					RefreshChildrenLocation(Transform.PlaneToPlane(lastLocation, Location));
				}
			}

			// Still false if either conversion produced a default Plane, so the visual reports
			// failure instead of drawing at the origin.
			return InitialLocation != default(Plane) && Location != default(Plane);
		}

		/// <summary>
		/// Called by the initial <see cref="RENDALOR.Objects.Reference">reference</see> when it needed to move, to make
		/// the visual object that represents it refresh itself. May also be called to inform the visual that it is
		/// about to be moved.
		/// </summary>
		public override void ReferenceMoved(RENDALOR.Objects.Reference reference, Nullable<Transform> toNewReferenceLocation)
		{
			// Clearing first makes Cache recompute both locations and refresh children rather than
			// returning early on the old values.
			ClearCache();
			Cache();
		}

		/// <summary>
		/// Renders the geometric representation of the referenced item in wireframe.
		/// </summary>
		public override void RenderWireframe(DisplayPipeline pipeline, bool neutral)
		{
			// Neutral rendering draws the initial frame; otherwise the current one.
			var frame = neutral ? InitialLocation : Location;
			if (frame == Plane.Unset)
			{
				return;
			}

			if (frame.IsValid)
			{
				var size = GetFrameSize();
				DrawParent(pipeline, frame, size, neutral);
				// The parent link is drawn even at zero size; only the axes need a positive size.
				if (size > 0)
				{
					// Axes are drawn at 1.5 times the frame size, e.g. size 10 gives axes of
					// length 15.
					DrawFrame(pipeline, frame, size * 1.5);
				}

				VisualHelpers.DrawRelativeText(pipeline, Represented.Identity.Alias, frame, emphasisColor: EmphasisColor,
					justification: TextJustification.BottomCentered);
			}
		}

		private void DrawParent(DisplayPipeline pipeline, Plane frame, double size, bool neutral)
		{
			// A reference without a parent gets no dashed link.
			var parent = Session.Current.ObjectGraph.GetParent(Represented);
			if (parent != null)
			{
				VisualHelpers.DrawDashedLine(pipeline, frame.Origin, 
					Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(parent.LocationInWorld(neutral).Position), size, 
					color: EmphasisColor);
			}
		}
		private void DrawFrame(DisplayPipeline pipeline, Plane frame, double size)
		{
			var lineThickness = 1;
			var spheresIncrements = 4;

			var points = VisualHelpers.DrawFrameAxes(pipeline, frame, size, lineThickness, lineThickness, lineThickness,
				XColor, YColor, ZColor, !IsSelected);

			// Endpoint circles scale with the axes, e.g. size 15 gives radius 0.3.
			var radii = size / 50;
			VisualHelpers.DrawCirclesTowardsScreen(pipeline, points.ToList(), radii, AxesColors.ToList(), spheresIncrements);
			// The short thick stubs reuse the increment count as line thickness.
			VisualHelpers.DrawFrameAxes(pipeline, frame, size * 0.3, spheresIncrements, spheresIncrements, spheresIncrements, XColor, YColor, ZColor, false);
		}

		/// <summary>
		/// Renders the geometric representation of the referenced item in shaded meshes.
		/// </summary>
		/// <param name="pipeline">The <see cref="DisplayPipeline"/> that performs all rendering in Rhino.</param>
		/// <param name="neutral"></param>
		/// <param name="material"><b>Optional.</b> The material to be used.</param>
		public override void RenderMeshes(DisplayPipeline pipeline, bool neutral, DisplayMaterial material = null)
		{
			if (GetFrameSize() > 0)
			{
				// Sphere radius is 7% of the frame size, e.g. size 10 gives radius 0.7.
				pipeline.DrawMeshShaded(Mesh.CreateFromSphere(
					new Sphere(neutral ? InitialLocation.Origin : Location.Origin, GetFrameSize() * 0.07), 12, 12),
					material ?? RhinoDisplaySettings.Current.DefaultMaterial);
			}
		}

	}
}
