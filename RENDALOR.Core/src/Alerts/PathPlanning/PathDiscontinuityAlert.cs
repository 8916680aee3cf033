using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning discontinuity alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='PathDiscontinuityAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class PathDiscontinuityAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="PathDiscontinuityAlert"/>.
    /// </summary>
    [JsonConstructor]
    public PathDiscontinuityAlert() : base(AlertTopics.Solving, AlertLevel.Warning,
                                           "Path discontinuity detected.",
                                           "Path discontinuity resulting from blending through " +
                                           "ambiguously configured Cartesian to joint space conversion " +
                                           "(Cartesian target in joint space or vice versa). " +
                                           "Try using zeroed blend on preceding motion.")
    { }

    #endregion [Constructors]
  }
}
