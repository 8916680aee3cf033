using RENDALOR.Objects;
using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.Kinematics
{
  /// <summary>
  /// Defines the mechanism joint position limit alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='JointLimitAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class JointLimitAlert : KinematicAlert
  {
    #region [Constructors]

    /// <param name="joints">The joints breaching the limit.</param>
    [JsonConstructor]
    public JointLimitAlert(Joint[] joints) : base(AlertLevel.Warning,
      "Joint limit position reached.",
      $"Position limit reached for {String.Join(", ", joints.Select(j => j.Identity.Alias))}.")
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
