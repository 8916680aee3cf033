using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the kinematic position reach alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='PositionOutOfReachAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class PositionOutOfReachAlert : KinematicAlert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="PositionOutOfReachAlert"/>.
    /// </summary>
    [JsonConstructor]
    public PositionOutOfReachAlert() : base(AlertLevel.Error,
      "Specified position out of reach.",
      $"The mechanism cannot reach the specified position.", null)
    {
    }

    #endregion [Constructors]
  }
}
