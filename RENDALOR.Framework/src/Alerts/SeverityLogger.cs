/*
 * Base for loggers that filter alerts by a numeric severity threshold.
 */
namespace RENDALOR.Alerts
{
    public abstract class SeverityLogger : ILogger
    {
        protected SeverityLogger()
            : base()
        {            
        }

        public int Severity { get; set; } = -1;

        public bool IsActive { get; set; } = true;

        public abstract bool Log(Alert alert);        

        /// <summary>
        /// Logs when the level is at or above Severity; the default of -1 passes any level numbered
        /// -1 or higher.
        /// </summary>
        public virtual bool WillLog(int level)
        {
            return Severity <= level;
        }

        public bool WillLog(AlertLevel level)
        {
            return WillLog((int)level);
        }
    }
}
