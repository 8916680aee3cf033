/*
 * Wraps an IControllerState for Grasshopper, labelled "Controller State" with a short description.
 */
using RENDALOR.Control;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class ControllerStateWrapper : Wrapper<IControllerState>
  {
    public ControllerStateWrapper() : base("Controller State", "Controller state.")
    {
    }
  }
}
