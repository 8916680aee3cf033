/*
 * Draws a Connection in a Rhino display pipeline as frame axes, and in neutral mode also as a
 * dashed line back to its source part and a text label. TrySetRepresentedObject subscribes
 * OnCloned to the connection's Replaced event, OnCloned moves that subscription onto the
 * replacement, and Dispose removes it. Cache fills Location from the target's world frame and
 * InitialLocation through CacheInitialLocation when either is unset. ClearCache drops the dash
 * curves and, unless the connection is already expiring, expires it and the referenced visuals of
 * its source. The render methods then read both locations.
 */
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
  using RENDALOR.Runtime.Converters;
  [Visual(typeof(Connection))]
  public sealed class ConnectionVisual : ObjectGraphEdgeVisual<Connection>, IDisposable
  {
    /// <summary>
    /// Dash curves from the last neutral draw, handed back to VisualHelpers.DrawDashedLine on the
    /// next draw and replaced by the list it returns; Cache and ClearCache null them.
    /// </summary>
    List<Curve> _dashesToParent = null;

    bool IsActiveFlange { get => Represented.IsEndPoint; }
    public override bool CanBeOptimized { get; protected set; }

    public override bool TrySetRepresentedObject(IVisualMapper mapper, Connection represented)
    {
      var set = base.TrySetRepresentedObject(mapper, represented);

      if (set)
      {
        // Removing before adding leaves a single handler when the method runs again for the same
        // connection.
        Represented.Replaced -= OnCloned; Represented.Replaced += OnCloned;

        ((RhinoVisualMapper)Mapper).UpdateClippingBox(new List<Point3d> { InitialLocation.Origin });
      }

      return set;
    }

    private void OnCloned(object sender, EventArgs e)
    {
      var replacement = (ReplacedEdgeArguments)e;

      // Detaching from the outgoing connection first stops it from calling back after the swap.
      Represented.Replaced -= OnCloned;

      Represented = (Connection)replacement.Replacement;

      Represented.Replaced -= OnCloned; Represented.Replaced += OnCloned;
    }

    public override void ClearCache()
    {
      _dashesToParent = null;

      // Skipping this while the connection's cache is already expiring stops the expiry from being
      // triggered again.
      if (!IsRepresentedObjectCacheExpiring)
      {
        Represented.ExpireCache();

        ((RhinoReferencedVisualManager)((RhinoVisualMapper)Mapper).ReferencedVisuals).ClearCacheFrom((Reference)Represented.Source, false);
      }

      base.ClearCache();
    }
    public override bool Cache()
    {
      _dashesToParent = null;

      // An unset plane compares equal to default, so either flag being false means that location
      // still has to be computed.
      var hasInitialLocation = InitialLocation != default;
      var hasLocation = Location != default;

      if (hasInitialLocation & hasLocation) { return true; }

      // The target is cast to ILocatable, and its world frame is converted from MatrixFrame to a
      // Rhino Plane.
      if (!hasLocation) { Location = Converter<MatrixFrame, Plane>.From(((ILocatable)Represented.Target).LocationInWorld(false)); }

      if (!hasInitialLocation) { CacheInitialLocation(); }

      // Returns true only when both planes ended up set, for example false if CacheInitialLocation
      // left InitialLocation unset.
      return InitialLocation != default ? Location != default : false;
    }

    public override void RenderWireframe(DisplayPipeline pipeline, bool neutral)
    {
      // A size of zero or less suppresses the axes and the dashed line, but not the label.
      var size = GetFrameSize();
      var color = IsSelected ? AccentColor : EmphasisColor;

      if (neutral) { DrawDashedLine(); }
      DrawAxes(); DrawText();

      void DrawText() { if (neutral & IsActiveFlange) VisualHelpers.DrawRelativeText(pipeline, Represented.Identity.Alias, InitialLocation, color, null, null, TextJustification.BottomCentered, true, IsSelected ? 3 : 1); else return; }
      // End-point connections get axes twice as thick (2 against 1); neutral mode draws at
      // InitialLocation, otherwise at Location.
      void DrawAxes() { if (size > 0) { var thickness = IsActiveFlange ? 2 : 1; VisualHelpers.DrawFrameAxes(pipeline, neutral ? InitialLocation : Location, size, thickness, thickness, thickness, XColor, YColor, ZColor, false); } else return; }
      // No line is drawn when the source has no visual, its visual is not a PartVisual, or that
      // visual's cache cannot be ensured.
      void DrawDashedLine() { if ( size <= 0 
                                   || !Mapper.TryGetVisual(Represented.Source, out var maybeSourceVisual)
                                   || !( maybeSourceVisual is PartVisual sourceVisual )
                                   || !sourceVisual.EnsureCache() ) { return; }

                              _dashesToParent = VisualHelpers.DrawDashedLine(pipeline,
                                                                             InitialLocation.Origin,
                                                                             sourceVisual.InitialLocation.Origin,
                                                                             size,
                                                                             color,
                                                                             _dashesToParent,
                                                                             1,
                                                                             false);
      }
    }

    /// <summary>
    /// Connections draw no meshes, only wireframe.
    /// </summary>
    public override void RenderMeshes(DisplayPipeline pipeline, bool neutral, DisplayMaterial material = null) { }

    /// <summary>
    /// Unsubscribes from whichever connection is represented now, which after a replacement is the
    /// newest one.
    /// </summary>
    public override void Dispose() { base.Represented.Replaced -= OnCloned; base.Dispose(); }
  }
}
