using RENDALOR.Resources;
using System;

namespace RENDALOR.Alerts
{
  /// <summary>
  /// Defines a program loading alert.
  /// </summary>
  //------------------------------------------------------------------------------------
  /// <remarks>
  /// <inheritdoc path="/systemRemarks/generatedBy[@file='RENDALOR.SystemDoc.xml']/type[@name='ProgramLoadingAlert']/remarks"/>
  /// </remarks>
  public class ProgramLoadingAlert : Alert
  {
    #region [Constructors]

    /// <inheritdoc/>
    public ProgramLoadingAlert()
    { }

    /// <inheritdoc/>
    public ProgramLoadingAlert(AlertLevel severity, String title, String message) : base(AlertTopics.Program, severity, title, message)
    { }

    /// <inheritdoc/>
    public ProgramLoadingAlert(AlertLevel severity, String title, String message, Alert innerAlert) :
      base(AlertTopics.Program, severity, title, message, innerAlert)
    { }

    #endregion [Constructors]
  }
}
