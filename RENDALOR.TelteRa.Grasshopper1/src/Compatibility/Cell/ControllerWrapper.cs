using RENDALOR.Control;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell {
    /// <summary>
    /// Provides a Grasshopper wrapper for a controller instance.
    /// </summary>
    public class ControllerWrapper : Wrapper<IController> {
        /// <summary>
        /// Initializes the controller wrapper.
        /// </summary>
        public ControllerWrapper() : base("Controller", "Controller.") { }
    }
}
