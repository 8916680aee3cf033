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
    /// Represents data storage of a surface-on_data object inside Grasshopper.
    /// </summary>
    public class SurfaceOnWrapper : GH_Surface, IGH_GeometryBasedWrapper
    {
        #region Fields
        /// <summary>
        /// A private static field containing a path of the surface information within the grasshopper trees.
        /// </summary>
        private static GH_Path _rootPath = new GH_Path(0);
        /// <summary>
        /// A private field containing a serialization key for storage of serialized information.
        /// </summary>
        private const string SerializedKey = "rendalorGoo";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SurfaceOnWrapper"/> class.
        /// </summary>
        /// <param name="basedSurface">The grasshopper-based based surface.</param>
        public SurfaceOnWrapper(IGeometryBased basedSurface)
        {
            GeometryBasedValue = basedSurface;
            // This ties the wrapper's lifetime to the based object's event; no unsubscribe exists
            // here.
            GeometryBasedValue.ParentChanged += OnParentChanged;
        }
       
        /// <summary>
        /// Watch the parent of the surface for changed events and reloads the grasshopper value of the based surface.
        /// </summary>
        /// <param name="sender">Object reference.</param>
        /// <param name="e">Geometry based event args.</param>
        private void OnParentChanged(object sender, GeometryBasedParentChangedArgs e)
        {
            // The return value is ignored, so the previous brep is kept on failure.
            LoadBasedGeometry();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SurfaceOnWrapper"/> class.
        /// </summary>
        /// <param name="clonee">Other surface to be cloned.</param>
        protected SurfaceOnWrapper(SurfaceOnWrapper clonee) : this(clonee.GeometryBasedValue)
        {
            // The clone shares the source's based object and loads its own brep here.
            LoadBasedGeometry();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the based surface of this wrapper.
        /// </summary>
        public IGeometryBased GeometryBasedValue { get; }

        /// <summary>
        /// Gets a value indicating whether the geometry is loaded.
        /// </summary>
        public bool IsGeometryLoaded => false;
        #endregion

        #region Methods
        /// <summary>
        /// Creates a duplicate of this SurfaceOnWrapper instance.
        /// </summary>
        /// <returns>A duplicate </returns>
        public override IGH_Goo Duplicate() => new SurfaceOnWrapper(this);

        /// <summary>
        /// Attempts to remove cached values and reload them from the GeometryBasedValue.
        /// </summary>
        /// <returns> True on success, false on failure. </returns>
        public bool LoadBasedGeometry()
        {
            try
            {
                // The surface is converted to a new Brep because the base class stores breps;
                // changes to the brep do not flow back.
                Value = ((Surface)GeometryBasedValue.Value).ToBrep();
                
                return true;
            }
            catch
            {
                // A failed cast or conversion leaves Value unchanged and returns false.
                return false;
            }
        }

        /// <summary>
        /// Appends this wrapper to a data structure.
        /// </summary>
        /// <param name="data">Data tree to add this object to.</param>
        public void AppendToStructure(object data)
        {
            // Any object with a compatible Append(object, GH_Path) works; mismatches throw at
            // runtime.
            dynamic goo = data;
            // All wrappers share the single branch {0}.
            goo.Append(this, _rootPath);
        }

        /// <summary>
        /// Serializes this GH_Goo data object to a persistent data stream.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override bool Write(GH_IWriter writer)
        {
            // The base brep is written first and stands alone if the extra payload fails.
            var result = base.Write(writer);

            try
            {
                // The shared key holds compressed JSON of the based object.
                writer.SetByteArray(SerializedKey, SerializationHelpers.SerializeJsonAndCompress(GeometryBasedValue));
            }
            catch (Exception ex)
            {
                
            }
               
            // Errors from the payload step are discarded; only the base result is reported.
            return result;
        }
        #endregion
    }
}
