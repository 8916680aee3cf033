/*
 * Alert for an invalid license, always with topic Licensing and level Error.
 */
using RENDALOR.Resources;

namespace RENDALOR.Alerts
{
    public class LicenseInvalidAlert : Alert
    {
        public LicenseInvalidAlert(string title, string message)
            : base(AlertTopics.Licensing, AlertLevel.Error, title, message)
        {
        }
    }
}
