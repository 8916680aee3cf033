/*
 * Defines alert severities and three small contracts. A logger can be switched on or off and
 * reports a bool for each Alert it logs. A notification source exposes its alerts with one level,
 * and an emitter exposes an AlertRegistry.
 */
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;

namespace RENDALOR.Alerts
{
    #region Enums
    /// <summary>
    /// Levels rise with severity from None at zero to Error at 4, and Unknown sits below them at
    /// -1.
    /// </summary>
    public enum AlertLevel
    {
        [EnumDescription("unknown")]
        Unknown = -1,
        [EnumDescription("none")]
        None = 0,
        [EnumDescription("info")]
        Info = 1,
        [EnumDescription("remark")]
        Remark = 2,
        [EnumDescription("warning")]
        Warning = 3,
        [EnumDescription("error")]
        Error = 4
    }
    #endregion
    #region Interfaces
    public interface ILogger
    {
        bool IsActive { get; set; }
        bool Log(Alert alert);
    }
    public interface INotificationSource
    {
        List<Alert> Notifications { get; }
        AlertLevel NotificationLevel { get; }
    }
    public interface IAlertEmitter
    {
        AlertRegistry Alerts { get; }
    }
    #endregion
}
