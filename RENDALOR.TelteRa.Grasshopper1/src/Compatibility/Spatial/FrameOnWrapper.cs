using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <summary>
    /// Represents data storage of a frame-on_data object inside Grasshopper.
    /// </summary>
    public class FrameOnWrapper : GH_Plane, IGH_GeometryBasedWrapper
    {
        #region Fields
        /// <summary>
        /// A private static field containing a path of the frame information within the grasshopper trees.
        /// </summary>
        private static GH_Path _rootPath = new GH_Path(0);
        /// <summary>
        /// A private field containing a serialization key for storage of serialized information.
        /// </summary>
        private const string SerializedKey = "rendalorGoo";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FrameOnWrapper"/> class.
        /// </summary>
        /// <param name="basedFrame">Based frame containing the grasshopper plane.</param>
        public FrameOnWrapper(IGeometryBased basedFrame)
        {
            // The handler keeps a reference to this wrapper alive for as long as the based object
            // lives; nothing shown unsubscribes it.
            GeometryBasedValue = basedFrame;
            // Subscribing here means every later parent change refreshes the cached Value from the
            // based frame.
            GeometryBasedValue.ParentChanged += OnParentChanged;
        }
       
        /// <summary>
        /// Watch the parent of the frame for changed events and reloads the grasshopper value of the based frame.
        /// </summary>
        /// <param name="sender">Object reference.</param>
        /// <param name="e">Geometry based event args.</param>
        private void OnParentChanged(object sender, GeometryBasedParentChangedArgs e)
        {
            // The boolean result is dropped, so a failed reload leaves the previous Value in
            // place.
            LoadBasedGeometry();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameOnWrapper"/> class.
        /// </summary>
        /// <param name="clonee">Other frame to be cloned.</param>
        protected FrameOnWrapper(FrameOnWrapper clonee) : this(clonee.GeometryBasedValue)
        {
            // The chained constructor only subscribes, so the clone loads its plane here; both
            // clones share the same based object.
            LoadBasedGeometry();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the based frame of this wrapper.
        /// </summary>
        public IGeometryBased GeometryBasedValue { get; }

        /// <summary>
        /// Gets a value indicating whether the geometry is loaded.
        /// </summary>
        public bool IsGeometryLoaded => false;
        #endregion

        #region Methods
        /// <summary>
        /// Creates a duplicate of this FrameOnWrapper instance.
        /// </summary>
        /// <returns>A duplicate </returns>
        public override IGH_Goo Duplicate() => new FrameOnWrapper(this);

        /// <summary>
        /// Attempts to remove cached values and reload them from the GeometryBasedValue.
        /// </summary>
        /// <returns> True on success, false on failure. </returns>
        public bool LoadBasedGeometry()
        {
            try
            {
                // The cast throws when the based value is not a MatrixFrame, and that failure
                // lands in the catch below.
                Value = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From((MatrixFrame) GeometryBasedValue.Value);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure in the cast or the conversion is reported as false instead of being
                // thrown, and Value keeps its earlier plane.
                return false;
            }
        }

        /// <summary>
        /// Appends this wrapper to a data structure.
        /// </summary>
        /// <param name="data">Data tree to add this object to.</param>
        public void AppendToStructure(object data)
        {
            // The target type is resolved at runtime, so any object exposing Append(object,
            // GH_Path) is accepted; anything else throws at runtime.
            dynamic goo = data;
            // Every wrapper goes to the same branch, path {0}.
            goo.Append(this, _rootPath);
        }

        /// <summary>
        /// Serializes this GH_Goo data object to a persistent data stream.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override bool Write(GH_IWriter writer)
        {
            // The base plane is written first, so a failure in the extra payload still leaves the
            // plain plane stored.
            var result = base.Write(writer);

            try
            {
                // This key is shared by all wrapper types, and the payload is compressed JSON of
                // the based object.
                writer.SetByteArray(SerializedKey, SerializationHelpers.SerializeJsonAndCompress(GeometryBasedValue));
            }
            catch (Exception ex)
            {
                
            }
               
            // The result reflects only the base write; an error while storing the extra payload is
            // swallowed and does not change it.
            return result;
        }
        #endregion
    }
}
