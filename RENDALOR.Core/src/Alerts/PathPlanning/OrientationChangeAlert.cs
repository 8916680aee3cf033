using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning orientation change alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='OrientationChangeAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class OrientationChangeAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="OrientationChangeAlert"/>.
    /// </summary>
    [JsonConstructor]
    public OrientationChangeAlert() : base(AlertTopics.Solving, AlertLevel.Remark,
                                           "Reorientation performed on target",
                                           "The specified target can't be reached with " +
                                           "the given orientation, automatic target " +
                                           "reorientation is performed on this target " +
                                           "with a suitable orientation permitting to " +
                                           "reach the specified target.")
    { }

    #endregion [Constructors]
  }
}
