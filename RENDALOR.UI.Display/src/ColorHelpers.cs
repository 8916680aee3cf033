/*
 * Extension methods on System.Drawing.Color: one inverts each RGB channel, and the other blends
 * two colors channel by channel with Numerics.Helpers.Interpolate after clamping the blend
 * parameter.
 */
using System;
using System.Drawing;
using RENDALOR.Numerics;

namespace RENDALOR.UI.Display
{
    public static class ColorHelpers
    {
        /// <summary>
        /// For example, (10, 200, 255) becomes (245, 55, 0); the three-argument FromArgb always
        /// yields alpha 255.
        /// </summary>
        public static Color GetOpposite(this Color color) => Color.FromArgb(255 - color.R, 255 - color.G, 255 - color.B);

        public static Color Interpolate(this Color firstColor, Color secondColor, double parameter)
        {
            // Clamping keeps the parameter in [0, 1], so 1.5 acts as 1.
            if (parameter < 0)
                parameter = 0;

            if (parameter > 1)
                parameter = 1;

            // Convert.ToInt32 rounds each interpolated channel to the nearest integer, with ties
            // going to even.
            return Color.FromArgb
                   (
                       Convert.ToInt32(Numerics.Helpers.Interpolate(parameter, firstColor.A, secondColor.A)),
                       Convert.ToInt32(Numerics.Helpers.Interpolate(parameter, firstColor.R, secondColor.R)),
                       Convert.ToInt32(Numerics.Helpers.Interpolate(parameter, firstColor.G, secondColor.G)),
                       Convert.ToInt32(Numerics.Helpers.Interpolate(parameter, firstColor.B, secondColor.B))
                   );
        }
    }
}
