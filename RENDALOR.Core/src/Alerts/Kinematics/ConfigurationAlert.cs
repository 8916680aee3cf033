using RENDALOR.Objects;
using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the kinematic configuration alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='ConfigurationAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class ConfigurationAlert : KinematicAlert
  {
    #region [Constructors]

    /// <param name="joints">The joints breaching the limit.</param>
    [JsonConstructor]
    public ConfigurationAlert(Joint[] joints) : base(
      AlertLevel.Remark, "The specified joint configuration is out of reach.",
      $"Configuration unreachable for {String.Join(", ", joints.Select(j => j.Identity.Alias))}.")
    {
      // The message lists joint aliases in array order; a null array or joint fails while the
      // message is built, before this assignment.
      this.Joints = joints;
    }

    #endregion [Constructors]

    #region [Properties]

    /// <summary>
    /// The joints bearing position limit.
    /// </summary>
    [DataMember]
    public Joint[] Joints { get; }

    #endregion [Proprerties]
  }
}
