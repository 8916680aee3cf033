/*
 * Wraps a JointState for Grasshopper, labelled "Joint State" with a description.
 */
using RENDALOR.Objects;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Supervision
{
  public class JointStateWrapper : Wrapper<JointState>
  {
    public JointStateWrapper() : base("Joint State", "Joint state.")
    {
    }
  }
}
