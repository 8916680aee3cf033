/*
 * Declares the primary-exposure Grasshopper parameter for RhinoCommon GeometryBase values, wrapped
 * by GeometryWrapper, in the geometry toolbar category with its own icon.
 */
using System;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class GeometryParameter : Parameter<GeometryWrapper, GeometryBase>
    {
        public GeometryParameter()
            : base(new Guid("{086C0A1E-E13A-46B7-8E7E-EADE3ACF357F}"), true, Toolbar.CategoryName_Geometry, GH_Exposure.primary,
                ParameterIcons.GeometryParameter) { }
    }
}
