namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Alerts;
  using Rhino;
  using Rhino.ApplicationSettings;
  using Rhino.Geometry;
  using RENDALOR.Runtime.Converters;
  using Units.Length;

  /// <summary>
  /// Helper methods for the Rhino Brep class. 
  /// </summary>
  public static class BrepHelpers
  {
    /// <summary>
    /// Standardizes and compacts the brep geometry.
    /// </summary>
    /// <param name="brep">Brep instance.</param>
    public static void Clean(this Brep brep)
    {
      brep.Standardize();
      brep.Compact();
    }

    /// <summary>
    /// Ensures that the brep is orientated as desired.
    /// </summary>
    /// <param name="brep">Brep instance.</param>
    /// <param name="orientation">Desired brep solid orientation.</param>
    public static bool EnsureOrientation(this Brep brep, BrepSolidOrientation orientation = BrepSolidOrientation.Outward)
    {
      if (brep is null || brep.IsValid is false)
      {
        return false;
      }

      // Open or undetermined breps have no solid orientation to flip toward, so they fail instead.
      if (brep.SolidOrientation == BrepSolidOrientation.None || brep.SolidOrientation == BrepSolidOrientation.Unknown)
      {
        return false;
      }

      // Flipping reverses every face, so an inward solid becomes outward and vice versa; the
      // result is checked again below.
      if (brep.SolidOrientation != orientation)
      {
        brep.Flip();
      }

      return brep.SolidOrientation == orientation;
    }

    /// <summary>
    /// Gets the closest component of the given brep 
    /// with its specific coordinates on the given point. If possible, 
    /// the closest point is snapped to a brep vertex.
    /// </summary>
    /// <param name="brep">Brep.</param>
    /// <param name="point">Point 3d.</param>
    /// <param name="closestPoint">Closest point on the brep.</param>
    /// <param name="useSnaps">
    /// A boolean that indicates whether the point snapping should be used or not. 
    /// </param>
    /// <returns>
    /// A double array containing the identification of the points on input brep.
    /// Array Index Cases:
    ///   0.: Topology.
    ///       0. Type of Component.
    ///       1. Topology Index.
    ///   1: Surface-like Topology.
    ///       0. Component Index.
    ///       1. U Parameter.
    ///       2. V Parameter.
    ///       
    /// Component Index Cases:
    ///   VERTEX.
    ///   CURVE_KINK.
    ///   CURVE.
    ///   SURFACE.
    /// </returns>
    public static double[] ClosestPoint(this Brep brep, Point3d point, out Point3d closestPoint, bool useSnaps = true)
    {
      var modelAidState = ModelAidSettings.GetCurrentState();

      // snaps for osnaps activated at +/- ~1 mm
      var snapTolerance = RENDALOR.Runtime.Converters.Converter<m, double>.From((m)0.001d);

      // Maximum distance 0 means no search limit, so the call always finds a component; the normal
      // output is discarded here.
      brep.ClosestPoint(point, out closestPoint, out var componentIndex, out var s, out var t, 0d, out _);

      var result = new List<double>();

      // all cases - topology
      var type = componentIndex.ComponentIndexType;

      // Snapping applies only when the caller allows it and Rhino has object snaps on with the
      // Point mode enabled; all three must hold.
      var isSnapping = useSnaps && modelAidState.Osnap && modelAidState.OsnapModes.HasFlag(OsnapModes.Point);

      switch (type)
      {
        case ComponentIndexType.BrepVertex:
          // A vertex hit yields a one-element array holding just the vertex index, with no
          // parameters.
          result.Add(componentIndex.Index);
          return result.ToArray();
        case ComponentIndexType.BrepEdge:
          if (isSnapping)
          {
            var edge = brep.Edges[componentIndex.Index];

            var ends = new List<Point3d>
            {
              edge.PointAtStart,
              edge.PointAtEnd
            };

            var osnapVertices = new List<int>() { edge.StartVertex.VertexIndex, edge.EndVertex.VertexIndex };

            // With exactly two candidates this picks whichever edge end lies nearer the query
            // point; the index maps into both lists because they share order.
            var index = new PointCloud(ends).ClosestPoint(point);

            var osnapPoint = ends[index];

            // snap to nearest val if close enough
            if (osnapPoint.DistanceTo(point) <= snapTolerance)
            {
              result.Add(osnapVertices[index]);
              return result.ToArray();
            }
          }

          // Unsnapped edge result is the edge index plus the curve parameter s.
          result.Add(componentIndex.Index);
          result.Add(s);
          return result.ToArray();
        case ComponentIndexType.BrepFace:
          break;
        // Only vertex, edge and face results are expected; any other component type ends in an
        // exception.
        default: throw new ArgumentInvalidAlert("Point on Brep creation failed.", "component type");
      }

      // all cases - surface-like topology
      if (isSnapping)
      {
        var face = brep.Faces[componentIndex.Index];

        var v = new List<Point3d>();

        var indexList = new List<int>();

        // Only the outer loop is scanned, so vertices on inner loops of the face are never snap
        // candidates; shared vertices may appear twice, which is harmless for a nearest search.
        foreach (var trim in face.OuterLoop.Trims)
        {
          // there is a possibility for rhing that a trim might have a point
          // in addition to an edge - almost similar to 3dm file issue. therefore,
          // we need to make sure that the current trim really has an edge that we could
          // use to get the start and end points.

          if (trim.Edge is null) continue;

          v.Add(trim.Edge.StartVertex.Location);
          indexList.Add(trim.Edge.StartVertex.VertexIndex);

          v.Add(trim.Edge.EndVertex.Location);
          indexList.Add(trim.Edge.EndVertex.VertexIndex);
        }

        // If every trim lacked an edge, the list is empty and the nearest lookup has no valid
        // candidate.
        var pIndex = new PointCloud(v).ClosestPoint(point);

        var nearestVertex = v[pIndex];

        // snap to nearest val if close enough
        if (nearestVertex.DistanceTo(point) <= snapTolerance)
        {
          result.Add(indexList[pIndex]);
          return result.ToArray();
        }
      }

      // Face result is the face index followed by the surface parameters s and t.
      result.Add(componentIndex.Index);
      result.Add(s);
      result.Add(t);

      return result.ToArray();
    }

    /// <summary>
    /// Gets the normal of the brep at the given point.
    /// </summary>
    /// <param name="brep">Brep.</param>
    /// <param name="point">Point on brep.</param>
    public static Vector3d GetNormal(this Brep brep, Point3d point)
    {
      Vector3d normal;

      brep.ClosestPoint(point, out var closestPoint, out var _, out _, out _, 0d, out var closestNormal);

      var possibleEdges = new List<BrepEdge>();

      var minDistance = double.MaxValue;

      foreach (var brepEdge in brep.Edges)
      {
        brepEdge.ClosestPoint(closestPoint, out var t);

        var edgePoint = brepEdge.PointAt(t);

        var distance = closestPoint.DistanceTo(edgePoint);

        // The closest point counts as lying on an edge when within the active document's absolute
        // tolerance; this needs an active document.
        if (distance <= RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
        {
          possibleEdges.Add(brepEdge); continue;
        }

        if (minDistance > distance)
        {
          minDistance = distance;
        }
      }

      // Away from every edge, the face normal returned by the brep closest-point call is used
      // directly.
      if (possibleEdges.Count <= 0)
      {
        normal = closestNormal;
      }
      else
      {
        var orientationTolerance = 0.1;

        var normalVec = Vector3d.Zero;

        var possibleNormals = new List<Vector3d>();

        foreach (var brepEdge in possibleEdges)
        {
          var indexes = brepEdge.AdjacentFaces();

          for (var i = 0; i < indexes.Length; i++)
          {
            var index = indexes[i];

            var brepFace = brep.Faces[index];

            // Get the face parameters at the closest point.
            brepFace.ClosestPoint(closestPoint, out var u, out var v);

            var faceNormal = brepFace.NormalAt(u, v);

            if (brepFace.OrientationIsReversed) faceNormal.Reverse();

            // Normals already within 0.1 of a collected one are skipped, so two faces meeting
            // tangentially are not counted twice in the sum.
            if (possibleNormals.Any(n => n.IsSimilarTo(faceNormal, orientationTolerance)))
            {
              continue;
            }

            possibleNormals.Add(faceNormal);
            normalVec += faceNormal;
          }
        }

        // The normal becomes the normalized sum of distinct adjacent face normals, e.g. two
        // perpendicular faces (1,0,0) and (0,1,0) give about (0.707,0.707,0).
        normalVec.Unitize();

        normal = normalVec;
      }

      return normal;
    }
  }
}
