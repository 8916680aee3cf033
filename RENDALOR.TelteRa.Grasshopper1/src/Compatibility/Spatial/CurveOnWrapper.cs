using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <summary>
    /// Represents data storage of a curve-on_data object inside Grasshopper.
    /// </summary>
    public class CurveOnWrapper : GH_Curve, IGH_GeometryBasedWrapper
    {
        #region Fields
        /// <summary>
        /// A private static field containing a path of the spline information within the grasshopper trees.
        /// </summary>
        private static GH_Path _rootPath = new GH_Path(0);
        /// <summary>
        /// A private field containing a serialization key for storage of serialized information.
        /// </summary>
        private const string SerializedKey = "rendalorGoo";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CurveOnWrapper"/> class.
        /// </summary>
        /// <param name="basedCurve">The based spline for this wrapper object.</param>
        public CurveOnWrapper(IGeometryBased basedCurve)
        {
            GeometryBasedValue = basedCurve;
            // Every later parent change reloads the cached curve; the subscription is never
            // removed in this class.
            GeometryBasedValue.ParentChanged += OnParentChanged;
        }
       
        /// <summary>
        /// Watch the parent of the spline for changed events and reloads the grasshopper value of the based spline.
        /// </summary>
        /// <param name="sender">Object reference.</param>
        /// <param name="e">Geometry based event args.</param>
        private void OnParentChanged(object sender, GeometryBasedParentChangedArgs e)
        {
            // Reload failures are ignored here, so the last successfully loaded curve remains as
            // Value.
            LoadBasedGeometry();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveOnWrapper"/> class.
        /// </summary>
        /// <param name="clonee">Other spline to be cloned.</param>
        protected CurveOnWrapper(CurveOnWrapper clonee) : this(clonee.GeometryBasedValue)
        {
            // Clone and source share one based object, so both react to the same parent changes.
            LoadBasedGeometry();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the based spline of this wrapper.
        /// </summary>
        public IGeometryBased GeometryBasedValue { get; }

        /// <summary>
        /// Gets a value indicating whether the geometry is loaded.
        /// </summary>
        public bool IsGeometryLoaded => false;
        #endregion

        #region Methods
        /// <summary>
        /// Creates a duplicate of this CurveOnWrapper instance.
        /// </summary>
        /// <returns>A duplicate </returns>
        public override IGH_Goo Duplicate() => new CurveOnWrapper(this);

        /// <summary>
        /// Attempts to remove cached values and reload them from the GeometryBasedValue.
        /// </summary>
        /// <returns> True on success, false on failure. </returns>
        public bool LoadBasedGeometry()
        {
            try
            {
                // The based Curve instance is assigned directly without duplication, so edits
                // through Value reach the based geometry.
                Value = (Curve) GeometryBasedValue.Value;
                
                return true;
            }
            catch
            {
                // A wrong type or a null based value gives false, and Value stays unchanged.
                return false;
            }
        }

        /// <summary>
        /// Appends this wrapper to a data structure.
        /// </summary>
        /// <param name="data">Data tree to add this object to.</param>
        public void AppendToStructure(object data)
        {
            // Dispatch is dynamic; a target without a matching Append method fails only at
            // runtime.
            dynamic goo = data;
            // All wrappers append into the fixed path {0}.
            goo.Append(this, _rootPath);
        }

        /// <summary>
        /// Serializes this GH_Goo data object to a persistent data stream.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override bool Write(GH_IWriter writer)
        {
            // The standard curve data is written before the extra payload, so it survives a
            // failure in serialization.
            var result = base.Write(writer);

            try
            {
                // This uses the same key name as the other wrappers; the data is compressed JSON
                // of the based object.
                writer.SetByteArray(SerializedKey, SerializationHelpers.SerializeJsonAndCompress(GeometryBasedValue));
            }
            catch (Exception ex)
            {
                
            }
               
            // Only the base write decides the result; payload errors are silently swallowed.
            return result;
        }
        #endregion
    }
}
