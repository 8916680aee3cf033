/*
 * Hidden Grasshopper parameter holding ScaledVectorWrapper items. It is shown with the icon of
 * Grasshopper's own vector parameter, which is read into a static field from a new Param_Vector.
 */
using Grasshopper.Kernel;
using RENDALOR.Spatial;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class ScalableVectorParameter : Parameter<ScaledVectorWrapper, IDirection>
    {
        public ScalableVectorParameter()
            : base(global::System.Guid.Parse("{B196A744-99DC-4175-904A-BA2F598A6AD7}"), true,
                Resources.Toolbar.CategoryName_Geometry, GH_Exposure.hidden, _nativeIcon)
        { }

        private static readonly global::System.Drawing.Bitmap _nativeIcon =
            new Grasshopper.Kernel.Parameters.Param_Vector().Icon_24x24;
    }
}
