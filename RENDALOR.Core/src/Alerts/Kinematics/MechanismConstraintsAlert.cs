using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the kinematic mechanism constraints alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='MechanismConstraintsAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class MechanismConstraintsAlert : KinematicAlert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="MechanismConstraintsAlert"/>.
    /// </summary>
    [JsonConstructor]
    public MechanismConstraintsAlert() : base(AlertLevel.Remark,
      "Inverse kinematic solving with mechanism constraints.",
      $"Mechanism constraints have been applied.", null)
    { }

    #endregion [Constructors]
  }
}
