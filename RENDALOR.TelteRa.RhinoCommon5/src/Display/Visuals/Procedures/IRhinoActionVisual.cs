using RENDALOR.Procedures;
using RENDALOR.UI.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Procedures
{
    /// <summary>
    /// The visual of one action of a procedure, cached and drawn by the procedure's visual.
    /// </summary>
    public interface IRhinoActionVisual : IActionVisual, IRhinoVisual
    {
        /// <summary>
        /// Tells the visual which procedure it is drawn for.
        /// </summary>
        void SetProcedure(Procedure procedure);
    }
}
