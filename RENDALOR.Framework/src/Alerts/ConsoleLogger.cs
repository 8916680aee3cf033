/*
 * Writes alerts that pass the inherited severity threshold to the console.
 */
using System;

namespace RENDALOR.Alerts
{
    public class ConsoleLogger : SeverityLogger
    {
        /// <summary>
        /// Returns false for a null alert or one below the threshold. Otherwise it prints the alert
        /// and then, recursively, the text of each inner exception, and returns true.
        /// </summary>
        public override bool Log(Alert alert)
        {
            if (alert != null)
            {
                if (WillLog(alert.Severity))
                {
                    return Log((Exception)alert);
                }    
            }

            return false;
        }

        private static bool Log(Exception exception)
        {
            Console.WriteLine(exception.ToString());

            if (exception.InnerException != null)
            {
                Log(exception.InnerException);
            }

            return true;
        }
    }
}
