/*
 * Translates point clouds in both directions between RhinoCommon's PointCloud and the RENDALOR
 * PointCloud, point by point. Locations go through Converter<Vector3D, Point3d> and normals
 * through Converter<Vector3D, Vector3d>. Normals and colours are carried over only when the source
 * cloud has them.
 */
using System.Drawing;
using System.Linq;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using Rhino.Geometry;
using PointCloud = RENDALOR.Spatial.PointCloud;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <inheritdoc />
    /// <summary>
    /// Converts point clouds between Rhino and RENDALOR.
    /// </summary>
    public class PointCloudConverter : Converter<PointCloud, Rhino.Geometry.PointCloud>
    {
        public override PointCloud ToRENDALOR(Rhino.Geometry.PointCloud pointCloud)
        {
            var vertices = new Vector3D[pointCloud.Count];
            // Normal and colour arrays are allocated only when the Rhino cloud holds them;
            // otherwise null is passed to the PointCloud constructor in their place.
            Vector3D[] normals = pointCloud.ContainsNormals ? new Vector3D[pointCloud.Count] : null;
            Color[] colors = pointCloud.ContainsColors ? new Color[pointCloud.Count] : null;

            for (var i = 0; i < pointCloud.Count; i++)
            {
                vertices[i] = Converter<Vector3D, Point3d>.To(pointCloud[i].Location);

                if (pointCloud.ContainsNormals)
                    normals[i] = Converter<Vector3D, Vector3d>.To(pointCloud[i].Normal);

                if (!pointCloud.ContainsColors)
                    continue;

                colors[i] = pointCloud[i].Color;
            }

            return new PointCloud(vertices, normals, colors);
        }

        public override Rhino.Geometry.PointCloud FromRENDALOR(PointCloud pointCloud)
        {
            var returnCloud = 
                new Rhino.Geometry.PointCloud(
                    pointCloud.Vertices.Vertices.Select(v => Converter<Vector3D, Point3d>.From(v)));

            // The Rhino cloud is built from vertices alone, so normals and colours are set
            // afterwards by index; Normals[i] and Colors[i] must line up with Vertices[i].
            for (var i = 0; i < returnCloud.Count; i++)
            {
                var pointCloudItem = returnCloud[i];

                if (pointCloud.HasNormals)
                    pointCloudItem.Normal = 
                        Converter<Vector3D, Vector3d>.From(pointCloud.Normals[i]);

                if (!pointCloud.HasColors)
                    continue;

                pointCloudItem.Color = pointCloud.Colors[i];
            }

            return returnCloud;
        }
    }
}
