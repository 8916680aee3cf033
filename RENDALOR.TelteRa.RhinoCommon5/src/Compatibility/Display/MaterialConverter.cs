/*
 * Maps between the toolkit's mesh display style and RhinoCommon's DisplayMaterial in both
 * directions. On the way in, the host's 0-to-1 transparency and shine become 0-to-255 byte values,
 * and on the way out they are turned back into fractions.
 */
using System;

using DisplaySettings = RENDALOR.UI.Display.DisplaySettings;
using RENDALOR.Display;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Display
{
    using System.Drawing;
    using Rhino.Display;
    using RENDALOR.Runtime.Converters;

    public class MaterialConverter : Converter<RENDALOR.Display.MeshDisplayStyle, Rhino.Display.DisplayMaterial>
    {


    #region Methods
        public override RENDALOR.Display.MeshDisplayStyle ToRENDALOR(DisplayMaterial material)
        {
            // Alpha is (1 - Transparency) * 255, and Convert.ToByte rounds to the nearest even
            // value: Transparency 0.25 gives 191.25, stored as 191. A transparency outside 0 to 1
            // leaves the byte range, and Convert.ToByte then throws OverflowException.
            return new MeshDisplayStyle(
                color: System.Drawing.Color.FromArgb(
                    alpha: System.Convert.ToByte((1 - material.Transparency) * 255),
                    baseColor: material.Diffuse),
                ambient: material.Ambient,
                diffuse: material.Emission,
                specular: material.Specular,
                reflection: System.Convert.ToByte((1 - material.Shine) * 255),
                shine: System.Convert.ToByte((1 - material.Shine) * 255),
                reserved: 0);
        }

        public override Rhino.Display.DisplayMaterial FromRENDALOR(MeshDisplayStyle material)
        {
            // Equals with Color.Empty is true only for the Empty value itself, so a fully
            // transparent colour made by Color.FromArgb is kept and not replaced.
            Color color = material.Color;
            // An empty colour falls back to the default part colour, and transparency is taken
            // from the resulting colour's alpha.
            if(Equals(color, Color.Empty))
            {
                color = DisplaySettings.Current.DefaultPartColor;
            }

            // Gloss 255 gives shine 0 and Gloss 0 gives shine 1, and an opaque alpha of 255 gives
            // transparency 0.
            return new DisplayMaterial(
                diffuse: color,
                specular: material.SpecularColor,
                ambient: material.AmbientColor,
                emission: material.EmissiveColor,
                shine: 1 -(material.Gloss / 255d),
                transparency: 1 - (color.A / 255d));
        }
    #endregion

    }
}
