using RENDALOR.Resources;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Alerts.PathPlanning
{
  /// <summary>
  /// Defines the path planning kinematic conversion alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='KinematicConversionAlert']/remarks"/>
  /// </remarks>
  [DataContract]
  public class KinematicConversionAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="KinematicConversionAlert"/>.
    /// </summary>
    [JsonConstructor]
    public KinematicConversionAlert() : base(AlertTopics.Solving, AlertLevel.Remark,
                                             "Kinematic conversion performed on target.",
                                             "Target has been converted applying additional " +
                                             "kinematic constraints from kinematic settings.")
    { }

    #endregion [Constructors]
  }
}
