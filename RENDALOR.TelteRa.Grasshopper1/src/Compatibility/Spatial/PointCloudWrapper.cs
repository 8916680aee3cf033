/*
 * Wraps a RENDALOR point cloud as Grasshopper data and keeps a Rhino copy of it for drawing.
 * CastFrom accepts a RENDALOR cloud, a Rhino cloud, or a file path given as GH_String or string,
 * and whatever the outcome it then calls EnsureDisplayCache. That method converts Value to a Rhino
 * cloud once and widens the session's clipping box to the cloud's bounds. DisplayCloud hands the
 * result to PointCloudParameter for drawing.
 */
using RENDALOR.Geometry.Import.PLY;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using RENDALOR.UI.Display;
using System.IO;
using System.Linq;
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using Rhino.Geometry;
using PointCloud = RENDALOR.Spatial.PointCloud;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class PointCloudWrapper : Wrapper<PointCloud>
    {
        /// <summary>
        /// Built lazily by EnsureDisplayCache; once set, it is returned as is.
        /// </summary>
        private Rhino.Geometry.PointCloud _nativeCloud;

        public Rhino.Geometry.PointCloud DisplayCloud
        {
            get
            {
                EnsureDisplayCache();
                return _nativeCloud;
            }
        }

        public PointCloudWrapper()
            : base("Point Cloud", "Point cloud.")
        {}

        public override bool CastFrom(object source)
        {
            try
            {
                var rendalorCloud = source as PointCloud;
                if (rendalorCloud != null)
                    return FromPointCloud(rendalorCloud);

                var stringSource = source as GH_String;
                if (stringSource != null)
                    return FromString(stringSource.Value);

                var pointCloud = source as Rhino.Geometry.PointCloud;
                if (pointCloud != null)
                    return FromPointCloud(pointCloud);

                var path = source as string;

                return path != null && FromString(path);
            }
            finally
            {
                EnsureDisplayCache();
            }
        }

        private bool FromPointCloud(PointCloud pointCloud)
        {
            Value = pointCloud;
            return true;
        }

        private bool FromPointCloud(Rhino.Geometry.PointCloud pointCloud)
        {
            Value = Converter<PointCloud, Rhino.Geometry.PointCloud>.To(pointCloud);
            return true;
        }

        /// <summary>
        /// Only paths ending in ".ply" are imported, and the extension is compared
        /// case-sensitively, so "scan.PLY" and "scan" both return false and leave Value unchanged.
        /// </summary>
        private bool FromString(string @string)
        {
            if (string.IsNullOrEmpty(@string))
                return false;

            var fileType = Path.GetExtension(@string);
            
            if (string.IsNullOrEmpty(fileType))
                return false;

            if (fileType == ".ply")
                Value = PLY.ImportPointCloud(@string, 1d, false);
            else return false;

            return true;
        }

        private void EnsureDisplayCache()
        {
            // Returning early when a cache exists or Value is null makes repeated calls cheap and
            // lets CastFrom call this even after a failed cast.
            if (_nativeCloud != null || Value == null)
                return;

            var nativeCloud = Converter<PointCloud, Rhino.Geometry.PointCloud>.From(Value);
            var visuals = (RhinoVisualMapper) GrasshopperSession.Current.Visuals;
            var box = nativeCloud.GetBoundingBox(false);
            // The eight corners of the cloud's bounding box are passed so that the viewport
            // clipping includes the cloud.
            visuals.UpdateClippingBox(box.GetCorners().ToList());
            _nativeCloud = nativeCloud;
        }
    }
}
