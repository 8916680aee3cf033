using RENDALOR.Runtime.Converters;
using System.Drawing;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Display {
    /// <summary>
    /// Provides a Grasshopper color converter.
    /// </summary>
    public class GH_ColorConverter : Converter<Color, GH_Colour> {
        /// <summary>
        /// Converts from a GH_Colour to a Color.
        /// </summary>
        /// <param name="color">Color to convert from.</param>
        /// <returns>Converted value.</returns>
        public override Color ToRENDALOR(GH_Colour color) {
            // Only the colour value is taken from the goo; a null goo would throw here.
            return color.Value;
        }

        /// <summary>
        /// Converts from a Color to a GH_Colour.
        /// </summary>
        /// <param name="color">Color to convert from.</param>
        /// <returns>Converted value.</returns>
        public override GH_Colour FromRENDALOR(Color color) {
            // Each call creates a new goo around the colour.
            return new GH_Colour(color);
        }
    }
}
