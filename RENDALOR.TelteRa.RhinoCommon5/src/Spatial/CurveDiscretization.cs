/*
 * Two ways to approximate a curve, each tagged with a readable description.
 */
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial
{
    public enum CurveDiscretization
        {

        [EnumDescription("arcs and lines")]
            ArcsAndLines = 0,
        
        [EnumDescription("lines")]
            Lines = 1
        }
}
