using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Debugging {
    /// <summary>
    /// Provides a Grasshopper wrapper for a visual instance.
    /// </summary>
    public class VisualWrapper : Wrapper<IRhinoVisual> {
        /// <summary>
        /// Initializes the visual wrapper.
        /// </summary>
        public VisualWrapper() : base("Visual Representation", "Visualizes an object in the viewport.") { }
    }
}
