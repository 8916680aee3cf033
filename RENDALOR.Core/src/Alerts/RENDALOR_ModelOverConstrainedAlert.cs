using System;
using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
  /// <summary>
  /// Defines a model over constrained alert.
  /// </summary>
  //-----------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='RENDALOR_ModelOverConstrainedAlert']/remarks"/>
  /// </remarks>
  internal class RENDALOR_ModelOverConstrainedAlert : Alert
  {
    #region [Constructors]

    /// <inheritdoc/>
    internal RENDALOR_ModelOverConstrainedAlert()
    { }

    /// <inheritdoc/>
    internal RENDALOR_ModelOverConstrainedAlert(AlertLevel severity, String title, String message) :
      base(AlertTopics.Modeling, severity, title, message)
    {
    }

    /// <inheritdoc/>
    internal RENDALOR_ModelOverConstrainedAlert(AlertLevel severity, String title, String message, Alert innerAlert) :
      base(AlertTopics.Modeling, severity, title, message, innerAlert)
    {
    }

    #endregion [Constructors]
  }
}
