using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
  /// <summary>
  /// Defines an alert for arguments that do not agree with each other or with their target.
  /// </summary>
  public class ArgumentViolationAlert : Alert
  {
    #region [Constructors]

    /// <summary>
    /// Creates an <see cref="ArgumentViolationAlert"/> instance.
    /// </summary>
    /// <param name="title">The title of the alert.</param>
    public ArgumentViolationAlert(string title)
      : base(AlertTopics.Argument,
             AlertLevel.Error, title,
             "The arguments violate the constraints of the operation.")
    {
    }

    #endregion [Constructors]
  }
}
