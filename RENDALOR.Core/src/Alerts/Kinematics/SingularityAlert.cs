using RENDALOR.Objects;
using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the mechanism singularity alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='SingularityAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class SingularityAlert : KinematicAlert
  {
    #region [Constructors]

    /// <param name="innerAlert">An additional alert to be chained.</param>
    [JsonConstructor]
    public SingularityAlert(Alert innerAlert = null) : base(
      AlertLevel.Warning, "Singular position reached.",
      $"The mechanism passes through a singularity.", innerAlert)
    {
    }

    /// <param name="joints">The involved joints.</param>
    public SingularityAlert(Joint[] joints) : base(AlertLevel.Warning,
      "Singular position reached.", $"Singularity reached for " +
      $"{String.Join(", ", joints.Select(j => j.Identity.Alias))}.")
    {
      // Only this constructor sets Joints, so after the innerAlert constructor it stays null.
      this.Joints = joints;
    }

    #endregion [Constructors]

    #region [Properties]

    /// <summary>
    /// The joints involved in the singularity.
    /// </summary>
    public Joint[] Joints { get; }

    #endregion [Proprerties]
  }
}
