using RENDALOR.Resources;
using System;

namespace RENDALOR.Alerts
{
  /// <summary>
  /// Defines a motion solving alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='RENDALOR_MotionSolvingAlert']/remarks"/>
  /// </remarks>
  internal class RENDALOR_MotionSolvingAlert : Alert
  {
    #region [Constructors]

    /// <inheritdoc/>
    internal RENDALOR_MotionSolvingAlert()
    { }

    /// <inheritdoc/>
    internal RENDALOR_MotionSolvingAlert(String title, String condition) : this(AlertTopics.Solving,
                                                                           AlertLevel.Error,
                                                                           title,
                                                                           $"Condition: {condition}.")
    { }

    /// <inheritdoc/>
    internal RENDALOR_MotionSolvingAlert(String topic, AlertLevel severity, String title, String message) :
      base(topic, severity, title, message)
    { }

    /// <inheritdoc/>
    internal RENDALOR_MotionSolvingAlert(String topic, AlertLevel severity, String title, String message, Alert innerAlert) :
      base(topic, severity, title, message, innerAlert)
    { }

    #endregion [Constructors]
  }
}
