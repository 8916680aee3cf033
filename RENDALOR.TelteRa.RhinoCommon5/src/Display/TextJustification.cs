/*
 * Nine anchor positions for placing text, each tagged with a readable description through
 * EnumDescription.
 */
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.TelteRa.RhinoCommon5.Display
{
    /// <summary>
    /// Values run column by column, and each column runs top, centre, bottom, so value = 3 × column
    /// + row; for example BottomCentered = 3 × 1 + 2 = 5.
    /// </summary>
    public enum TextJustification
        {

        [EnumDescription("top left")]
            TopLeft = 0,
        
        [EnumDescription("centered left")]
            CenteredLeft = 1,
        
        [EnumDescription("bottom left")]
            BottomLeft = 2,
        
        [EnumDescription("top centered")]
            TopCentered = 3,
        
        [EnumDescription("centered")]
            Centered = 4,
        
        [EnumDescription("bottom centered")]
            BottomCentered = 5,
        
        [EnumDescription("top right")]
            TopRight = 6,
        
        [EnumDescription("centered right")]
            CenteredRight = 7,
        
        [EnumDescription("bottom right")]
            BottomRight = 8
        }
}
