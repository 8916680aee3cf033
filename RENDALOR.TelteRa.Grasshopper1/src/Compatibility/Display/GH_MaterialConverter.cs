using Grasshopper.Kernel.Types;
using RENDALOR.Display;
using RENDALOR.Runtime.Converters;
using Rhino.Display;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Display {
    /// <summary>
    /// Provides a Grasshopper material converter.
    /// </summary>
    public class GH_MaterialConverter : Converter<MeshDisplayStyle, GH_Material> {
        /// <summary>
        /// Converts from a <see cref="GH_Material"/> to a <see cref="MeshDisplayStyle"/>.
        /// </summary>
        /// <param name="material">Material to convert from.</param>
        /// <returns>Converted value.</returns>
        public override MeshDisplayStyle ToRENDALOR(GH_Material material) {
            // The material conversion is handed to the display material converter, so this
            // converter only wraps and unwraps the Grasshopper goo.
            return Converter<MeshDisplayStyle, DisplayMaterial>.To(material.Value);
        }

        /// <summary>
        /// Converts from a <see cref="MeshDisplayStyle"/> to a <see cref="GH_Material"/>.
        /// </summary>
        /// <param name="material">Material to convert from.</param>
        /// <returns>Converted value.</returns>
        public override GH_Material FromRENDALOR(MeshDisplayStyle material) {
            // The style becomes a display material first, and the goo is then built around that
            // material.
            return new GH_Material(Converter<MeshDisplayStyle, DisplayMaterial>.From(material));
        }
    }
}
