using RENDALOR.Objects.Parts;
using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
  /// <summary>
  /// Defines a collision alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='CollisionAlert']/remarks"/>
  /// </remarks>
  public class CollisionAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates a <see cref="CollisionAlert"/> instance.
    /// </summary>
    /// <param name="partA">The first part.</param>
    /// <param name="partB">The second part.</param>
    public CollisionAlert(Part partA, Part partB)
      : base(AlertTopics.Solving,
             AlertLevel.Error, "Collision.",
             $"{partA} collides with {partB}.")
    {
    }

    #endregion [Constructors]
  }
}
