/*
 * Presents a point tied to an IGeometryBased object as Grasshopper point goo. The stored Point3d
 * is refreshed from the based object whenever that object raises ParentChanged. Duplicates share
 * the same based object reference. Write saves the normal point data and adds a compressed JSON
 * form of the based object under a fixed key.
 */
using System;
using System.Linq;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using Grasshopper.Kernel.Types;
using GH_IO;
using GH_IO.Serialization;
using RENDALOR.Helpers;
using Rhino.Geometry;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using Grasshopper.Kernel.Data;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class PointOnWrapper : GH_Point, IGH_Goo, GH_ISerializable, IGH_GeometricGoo, IGH_GeometryBasedWrapper
    {
        private const string SerializedKey = "rendalorGoo";
        private static GH_Path _rootPath = new GH_Path(0);

        /// <summary>
        /// Value is not loaded here. It stays unset until ParentChanged fires or LoadBasedGeometry
        /// is called, whereas the copy constructor loads it immediately.
        /// </summary>
        public PointOnWrapper(IGeometryBased basedPoint)
        {
            GeometryBasedValue = basedPoint;

            GeometryBasedValue.ParentChanged -= OnParentChanged;
            GeometryBasedValue.ParentChanged += OnParentChanged;
        }

        private void OnParentChanged(object sender, GeometryBasedParentChangedArgs e)
        {
            LoadBasedGeometry();
        }

        protected PointOnWrapper(PointOnWrapper clonee)
            : this(clonee.GeometryBasedValue)
        {
            LoadBasedGeometry();
        }

        public IGeometryBased GeometryBasedValue { get; }
        public bool IsGeometryLoaded => false;

        /// <summary>
        /// Because IGH_Goo is listed again in the class's base list, interface calls map to this
        /// method, not to GH_Point's Duplicate.
        /// </summary>
        public new IGH_Goo Duplicate()
        {
            return new PointOnWrapper(this);
        }

        /// <summary>
        /// If the based value is not a Point, or reading it throws, the method returns false and
        /// leaves the previous Value unchanged.
        /// </summary>
        public bool LoadBasedGeometry()
        {
            try
            {
                Value = ((Point)GeometryBasedValue.Value).Location;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void AppendToStructure(dynamic data)
        {
            // Appended as a plain GH_Point on the single branch {0}.
            data.Append((GH_Point)this, _rootPath);
        }

        /// <summary>
        /// This method is reached through GH_ISerializable, which is listed again on the class. If
        /// serialising the based object fails, the key is skipped and only the base write result is
        /// returned.
        /// </summary>
        public new bool Write(GH_IWriter writer)
        {
            var result = base.Write(writer);

            try
            {
                writer.SetByteArray(SerializedKey, GeometryBasedValue.SerializeJsonAndCompress());
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
