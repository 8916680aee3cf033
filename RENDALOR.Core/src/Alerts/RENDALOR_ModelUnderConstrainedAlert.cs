using RENDALOR.Resources;
using System;

namespace RENDALOR.Alerts
{
  /// <summary>
  /// Defines a model under constrained alert.
  /// </summary>
  //-----------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='RENDALOR_ModelUnderConstrainedAlert']/remarks"/>
  /// </remarks>
  internal class RENDALOR_ModelUnderConstrainedAlert : Alert
  {
    #region [Constructors]

    /// <inheritdoc/>
    internal RENDALOR_ModelUnderConstrainedAlert()
    { }

    /// <inheritdoc/>
    internal RENDALOR_ModelUnderConstrainedAlert(AlertLevel severity, String title, String message) :
      base(AlertTopics.Modeling, severity, title, message)
    {
    }

    /// <inheritdoc/>
    internal RENDALOR_ModelUnderConstrainedAlert(AlertLevel severity, String title, String message, Alert innerAlert) :
      base(AlertTopics.Modeling, severity, title, message, innerAlert)
    {
    }

    #endregion [Constructors]
  }
}
