using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the general kinematic alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='KinematicAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class KinematicAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="KinematicAlert"/>.
    /// </summary>
    [JsonConstructor]
    public KinematicAlert(AlertLevel severity, String title, String message,
      Alert innerAlert = null) : base(AlertTopics.Solving, severity, title,
      message, innerAlert)
    {
    }

    #endregion [Constructors]
  }
}
