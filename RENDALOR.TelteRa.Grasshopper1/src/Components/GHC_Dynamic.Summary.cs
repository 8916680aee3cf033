using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// Represents a dynamic component in the Grasshopper environment that adapts its behavior based on a specified catalog item and function signature.
    /// </summary>
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware
    {
    }
}
