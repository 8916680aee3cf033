/*
 * Declares a user notification that carries an Alert.
 */
using RENDALOR.Alerts;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.Interactivity
{
    public interface IAlertNotification : IUserNotification
    {
        Alert Alert { get; }
    }
}
