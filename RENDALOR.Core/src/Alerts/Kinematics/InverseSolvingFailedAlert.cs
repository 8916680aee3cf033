using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the kinematic inverse solving failure alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='InverseSolvingFailedAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class InverseSolvingFailedAlert : KinematicAlert
  {
    #region [Constructors]

    /// <param name="innerAlert">An additional alert to be chained.</param>
    [JsonConstructor]
    public InverseSolvingFailedAlert(Alert innerAlert = null) : base(AlertLevel.Error,
      "Inverse kinematic solving failed.", "A satisfactory solution couldn't be found " +
      "using the specified constraints.", innerAlert)
    {
    }

    #endregion [Constructors]
  }
}
