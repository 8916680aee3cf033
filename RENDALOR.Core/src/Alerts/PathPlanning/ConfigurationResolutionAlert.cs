/*
 * Reports, as a remark-level Solving alert, that a target can be reached with a joint
 * configuration other than the incoming one. The suggested joint values are written into the
 * message text and also kept as a property. The message lists each position's Value, formatted
 * with ToString(2), joined by ", ".
 */
using RENDALOR.Resources;
using RENDALOR.Units;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning configuration resolution alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='ConfigurationResolutionAlert']/remarks"/>
  /// </remarks>
  internal class ConfigurationResolutionAlert : Alert
  {
    #region [Constructors]

    /// <param name="configurationValues">The resolution for each targets.</param>
    [JsonConstructor]
    public ConfigurationResolutionAlert(IJointPosition[] configurationValues)
      : base(AlertTopics.Solving, AlertLevel.Remark,
             "Target can be reached with a specific configuration " +
             "different from the incoming configuration.",
             "Target can be reached using joint space settings or " +
             "with a preceding additional joint target approaching " +
             $"these values : {String.Join(", ", configurationValues.Select(v => v.Value.ToString(2)))}.")
    {
      // The array reference is kept as given. Later edits to its elements show through
      // ConfigurationValues, while the message, built once in the base call, keeps the old text. A
      // null array throws in Select before this line runs, and an empty one leaves nothing after
      // "these values :".
      this.ConfigurationValues = configurationValues;
    }

    #endregion [Constructors]

    #region [Properties]

    /// <summary>
    /// The required configuration resolution.
    /// </summary>
    [DataMember]
    public IJointPosition[] ConfigurationValues { get; }

    #endregion [Proprerties]
  }
}
