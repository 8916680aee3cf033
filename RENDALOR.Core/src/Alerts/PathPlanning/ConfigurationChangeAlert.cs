using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning configuration change alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='ConfigurationChangeAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class ConfigurationChangeAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="ConfigurationChangeAlert"/>.
    /// </summary>
    [JsonConstructor]
    public ConfigurationChangeAlert() : base(AlertTopics.Solving, AlertLevel.Remark,
                                             "Configuration change performed on target",
                                             "The specified target can't be reached from the incoming " +
                                             "configuration, automatic configuration change is performed in " +
                                             "joint space on this target with a suitable joint configuration " +
                                             "permitting to reach the specified target.")
    { }

    #endregion [Constructors]
  }
}
