using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using RENDALOR.Display;

namespace RENDALOR.Geometry.Import.Collada
{
    /// <summary>
    /// Reads the text lists and effects of a Collada file.
    /// </summary>
    public static class Helpers
    {
        private static readonly char[] Separators = { ' ', '\t', '\r', '\n' };

        /// <summary>
        /// Splits a whitespace separated list of numbers, e.g. "0 1.5 -2", read in the invariant culture.
        /// </summary>
        public static double[] SplitToDoubleArray(string text)
        {
            return text.Split(Separators, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
        }

        public static int[] SplitToIntArray(string text)
        {
            if (text == null)
                return Array.Empty<int>();
            return text.Split(Separators, StringSplitOptions.RemoveEmptyEntries).Select(v => int.Parse(v, NumberStyles.Integer, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// The display style of an effect's common profile: the diffuse colour is the mesh colour,
        /// ambient, specular and emission are taken where the shading gives them.
        /// </summary>
        public static MeshDisplayStyle ToMeshDisplayStyle(effect effect)
        {
            var technique = effect.profile_COMMON?.technique;
            var shading = technique?.phong ?? technique?.blinn ?? technique?.lambert ?? technique?.constant;

            var style = new MeshDisplayStyle(ToColor(shading?.diffuse) ?? Color.White);
            if (shading == null)
                return style;

            style.AmbientColor = ToColor(shading.ambient) ?? style.AmbientColor;
            style.SpecularColor = ToColor(shading.specular) ?? style.SpecularColor;
            style.EmissiveColor = ToColor(shading.emission) ?? style.EmissiveColor;
            return style;
        }

        private static Color? ToColor(common_color_or_texture_type value)
        {
            if (value?.color?.Text == null)
                return null;

            // r g b [a], each from 0 to 1
            var rgba = SplitToDoubleArray(value.color.Text);
            if (rgba.Length < 3)
                return null;

            int Channel(int i) => Math.Max(0, Math.Min(255, (int)Math.Round(255 * (i < rgba.Length ? rgba[i] : 1))));
            return Color.FromArgb(Channel(3), Channel(0), Channel(1), Channel(2));
        }
    }
}
