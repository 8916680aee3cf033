/*
 * Removes points closer than a length tolerance and reports, for each surviving point, the index
 * of the nearest point in the input sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Units.Length;
using Rhino.Collections;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers {
    using RENDALOR.Runtime.Converters;
    public static class PointHelpers {
        public static Point3d[] CullDuplicates(this IEnumerable<Point3d> points, Length proximity, out int[] culledIndices) {
            var tolerance = Converter<Length, double>.From(proximity);
            var culled = Point3d.CullDuplicates(points, tolerance);
            var indices = new List<int>();
            var point3dList = new Point3dList(points);
            // culledIndices runs parallel to the result: survivors (0,0,0) and (5,0,0) from inputs
            // (0,0,0), (0.001,0,0), (5,0,0) map to 0 and 2.
            for (var i = 0; i < culled.Length; i++) {
                indices.Add(point3dList.ClosestIndex(culled[i]));
            }

            culledIndices = indices.ToArray();
            return culled.ToArray();
        }
    }
}
