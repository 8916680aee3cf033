/*
 * Reports, as a remark-level Solving alert, that a target could be reached with an orientation
 * other than its initial one. The axis and the angle appear in the message and are kept as
 * properties. The message shows angle.Value cast to deg, while the property holds the Angle
 * exactly as passed. Both parts of the text are fixed when the base constructor runs.
 */
using RENDALOR.Resources;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning orientation resolution alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='OrientationResolutionAlert']/remarks"/>
  /// </remarks>
  internal class OrientationResolutionAlert : Alert
  {
    #region [Constructors]

    /// <param name="angle">The required orientation resolution.</param>
    /// <param name="axis">The orientation axis.</param>
    [JsonConstructor]
    public OrientationResolutionAlert(Angle angle, Axis axis) : base(AlertTopics.Solving, AlertLevel.Remark,
                                                              "Target can be reached with a specific orientation " +
                                                              "different from the initial orientation.",
                                                              $"Target can be reached using additional target orientation constraints " +
                                                              $"or applying target transformation on the {axis} axis with a value of" +
                                                              $" {(deg)angle.Value} degree.")
    {
      // Only the message uses the deg cast; the property is stored as passed.
      this.Angle = angle;
      // The same axis value was already written into the message by its string form, so the
      // property and the text name the same axis.
      this.Axis = axis;
    }

    #endregion [Constructors]

    #region [Properties]

    /// <summary>
    /// The required orientation resolution.
    /// </summary>
    [DataMember]
    public Angle Angle { get; }

    /// <summary>
    /// The orientation axis.
    /// </summary>
    [DataMember]
    public Axis Axis { get; }

    #endregion [Proprerties]
  }
}
