using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the kinematic target constraints alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='TargetConstraintsAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class TargetConstraintsAlert : KinematicAlert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="TargetConstraintsAlert"/>.
    /// </summary>
    [JsonConstructor]
    public TargetConstraintsAlert() : base(AlertLevel.Remark,
      "Inverse kinematic solving with target constraints.",
      $"Target constraints have been applied.", null)
    { }

    #endregion [Constructors]
  }
}
