using System.Collections.Generic;
using System.Linq;
using RENDALOR.Diagnosis.Collisions;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using RENDALOR.Runtime.Converters;
using RENDALOR.UI.Display;
using Rhino.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Diagnosis
{
	/// <summary>
	/// Defines a visual representation of a <see cref="CollisionDiagnostic"/> object.
	/// </summary>
	[RENDALOR.UI.Attributes.Visual(typeof(RENDALOR.Diagnosis.Collisions.CollisionDiagnostic))]
	public class CollisionVisual : RhinoVisual<RENDALOR.Diagnosis.Collisions.CollisionDiagnostic>
	{
		private List<PartVisual> Colliding { get; set; }
		private List<PartVisual> Collided { get; set; }
		private IEnumerable<Line> Locations { get; set; }

		/// <summary>
		/// States whether this visual object can be optimized to increase rendering performance or not.
		/// </summary>
		public override bool CanBeOptimized { get; protected set; }

		/// <summary>
		/// Caches the values required for rendering this visual. Returns whether that succeeded or not (<c>false</c>).
		/// </summary>
		public override bool Cache()
		{
			if (Represented.Colliding != null)
			{
				if (Represented.Colliding.Count >= 1)
				{
					// Both lists are rebuilt on every cache, so parts no longer colliding drop
					// out.
					Colliding = new List<PartVisual>(Represented.Colliding.Count);
					Collided = new List<PartVisual>();

					foreach (var key in Represented.Colliding)
					{
						// Keys or collided items without a mapped PartVisual are skipped silently;
						// a part may appear in both lists or more than once.
						if (Mapper.TryGetVisual(key.Key, out IVisual visual))
						{
							PartVisual pv = visual as PartVisual;
							if (pv != null)
							{
								Colliding.Add(pv);

								foreach (var collision in key.Value)
								{
									if (Mapper.TryGetVisual(collision, out IVisual collidedVisual))
									{
										PartVisual collidedPV = collidedVisual as PartVisual;
										if (collidedPV != null)
										{
											Collided.Add(collidedPV);
										}
									}
								}
							}
						}
					}

					// Location may be null; then only meshes are highlighted and no contact lines
					// are drawn.
					Locations = Represented.Location?.Select(Converter<RENDALOR.Spatial.Curves.Line, Line>.From);

					return true;
				}
			}

			// An empty or null collision set reports failure and keeps any previously cached
			// lists.
			return false;
		}

		/// <summary>
		/// Renders the geometric representation of the represented object.
		/// </summary>
		protected override void RenderWireframe(DisplayPipeline pipeline)
		{
			if (Locations != null)
			{
				foreach (var location in Locations)
				{
					// Line thickness is the error emphasis scaled by DPI, truncated to an integer.
					pipeline.DrawLine(location, DisplaySettings.Current.ErrorColor, (int)((double)RhinoDisplaySettings.DpiScaling * (int)VisualHelpers.GetEmphasis(RENDALOR.Alerts.AlertLevel.Error)));
				}
			}
		}

		/// <summary>
		/// Renders the geometric representation of the represented object.
		/// </summary>
		protected override void RenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null)
		{
			// Collided is only walked when Colliding has entries, as both are filled together in
			// Cache.
			if (Colliding?.Count > 0)
			{
				foreach (var visual in Colliding)
				{
					visual.TryRenderMeshes(pipeline, RhinoDisplaySettings.Current.CollidingMaterial);
				}

				foreach (var visual in Collided)
				{
					visual.TryRenderMeshes(pipeline, RhinoDisplaySettings.Current.CollidingMaterial);
				}
			}
		}

	}
}
