using RENDALOR.Motion.Settings;
using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning space conversion alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='SpaceConversionAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class SpaceConversionAlert : Alert
  {
    #region [Constructors]

    /// <param name="space">The conversion space.</param>
    [JsonConstructor]
    public SpaceConversionAlert(MotionSpace space) : base(AlertTopics.Solving, AlertLevel.Remark,
                                                            "Space conversion performed on target.",
                                                            $"{(space == MotionSpace.Joint ? "Target converted from Cartesian space to joint space using inverse kinematics." : "Target converted from joint space to Cartesian space using forward kinematics.")} ")
    {
      // Joint means the target was solved by inverse kinematics; any other value is reported as a
      // forward kinematics conversion into Cartesian space.
      this.Space = space;
    }

    #endregion [Constructors]

    #region [Properties]

    /// <summary>
    /// [Joint] target to joint space conversion.
    /// [Cartesian] target to Cartesian space conversion.
    /// </summary>
    [DataMember]
    public MotionSpace Space { get; }

    #endregion [Proprerties]
  }
}
