/*
 * Reads a mesh document object into a toolkit mesh with its display style: the geometry goes
 * through the mesh converter and the object's material through the material converter. Only mesh
 * objects are read, and the reverse direction throws.
 */
using System;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using RENDALOR.TelteRa.RhinoCommon5.Display;
    using Rhino.Display;
    using Rhino.Geometry;
    using Rhino.DocObjects;
    using RENDALOR.Runtime.Converters;

    public class MeshObjectConverter : Converter<RENDALOR.Spatial.Mesh, RhinoObject>
    {


    #region Methods
        public override RENDALOR.Spatial.Mesh ToRENDALOR(RhinoObject item)
        {
            // Other object types give null rather than an exception, as does a mesh that fails
            // conversion.
            if(item.ObjectType != ObjectType.Mesh) { return null; }

            RENDALOR.Spatial.Mesh result = Converter<RENDALOR.Spatial.Mesh, Rhino.Geometry.Mesh>.To((Rhino.Geometry.Mesh)item.Geometry);
            if (result == null) { return null; }

            DisplayMaterial material = RhinoDisplaySettings.Current.DefaultMaterial;
            // When GetMaterial returns a material, the object's own material replaces the display
            // settings default.
            Material itemMaterial = item.GetMaterial(true);
            if (itemMaterial != null)
            {
                material = new DisplayMaterial(itemMaterial);
            }
            result.DisplayStyle = Converter<RENDALOR.Display.MeshDisplayStyle, DisplayMaterial>.To(material);

            return result;
        }

        /// <summary>
        /// A document object is only made by adding geometry to a document, so only the way into the
        /// toolkit is open.
        /// </summary>
        public override bool CanConvertFrom => false;

        public override RhinoObject FromRENDALOR(RENDALOR.Spatial.Mesh item) => throw new NotSupportedException();
    #endregion

    }
}
