using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{

  /// <summary>
  /// Defines the path planning motion schedule alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='SequenceSchedulingAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class SequenceSchedulingAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="SequenceSchedulingAlert"/> instance.
    /// </summary>
    [JsonConstructor]
    public SequenceSchedulingAlert(AlertLevel severity, String title, String message) :
      base(AlertTopics.Solving, severity, title, message)
    {
    }

    #endregion [Constructors]
  }
}
