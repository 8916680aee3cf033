/*
 * Info-level System alert announcing an updated component, whose title goes into the message; the
 * component stays available through Component.
 */
using RENDALOR.Catalogs.Extensions;

namespace RENDALOR.Alerts
{
    public class UpdateAvailableAlert : Alert
    {
        public UpdateAvailableAlert(ExtensionItem component)
            : base(RENDALOR.Resources.AlertTopics.System, AlertLevel.Info, "An update is available.", "The framework component " + component.Title + " has been updated.")
        {
            Component = component;
        }

        public ExtensionItem Component { get; }
    }
}
