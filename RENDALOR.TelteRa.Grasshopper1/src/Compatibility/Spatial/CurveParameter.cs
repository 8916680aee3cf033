/*
 * Declares a hidden Grasshopper parameter that carries ICurve values through CurveWrapper, filed
 * under the geometry category and showing the icon of Grasshopper's own curve parameter.
 */
using System;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Spatial.Curves;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class CurveParameter : Parameter<CurveWrapper, ICurve>
    {
        private static readonly global::System.Drawing.Bitmap _nativeIcon = new Grasshopper.Kernel.Parameters.Param_Curve().Icon_24x24;
        public CurveParameter()
            : base(new Guid("{FB919246-AEF6-46B1-AE6C-9CCA57B19EC8}"), true, Toolbar.CategoryName_Geometry, GH_Exposure.hidden, _nativeIcon) { }
    }
}
