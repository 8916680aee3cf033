/*
 * Declares a notification that records whether the user confirmed it and gives the cancel button
 * its title.
 */
namespace RENDALOR.UI.Interactivity
{
    public interface IUserConfirmation : IUserNotification
    {
        bool IsConfirmed { get; set; }
        string CancellationButtonTitle { get; }
    }
}
