using System.Linq;
using RENDALOR.Objects;

namespace RENDALOR.Motion
{
  public abstract partial class JointMeasurements<T, TAngular, TLinear>
  {
    /// <summary>
    /// Gives every revolute joint the angular measurement and every prismatic joint the linear
    /// one, with their ranges; a missing measurement is taken at its default.
    /// </summary>
    protected JointMeasurements(JointType[] jointTypes, TAngular revolute, TLinear prismatic) :
      this(jointTypes,
        jointTypes.Select(t => t == JointType.Revolute ? (revolute ?? new TAngular()).ToDouble() : (prismatic ?? new TLinear()).ToDouble()),
        jointTypes.Select(t => t == JointType.Revolute ? (revolute ?? new TAngular()).Range.Min.Value : (prismatic ?? new TLinear()).Range.Min.Value),
        jointTypes.Select(t => t == JointType.Revolute ? (revolute ?? new TAngular()).Range.Max.Value : (prismatic ?? new TLinear()).Range.Max.Value))
    {
    }
  }
}
