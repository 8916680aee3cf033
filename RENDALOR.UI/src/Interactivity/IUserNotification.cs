/*
 * Declares a message with a title, shown to the user and aware of the region manager, with a
 * settable close-on-acknowledge flag, optional copying to the clipboard through a command, and a
 * title for the validation button.
 */
using System.Windows.Input;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.Interactivity
{
    public interface IUserNotification : IRegionManagerAware
    {
        string Title { get; }
        string Message { get; }
        bool CloseOnAcknowledgement { get; set; }
        bool CanCopyToClipboard { get; set; }
        ICommand CopyToClipboardCommand { get; }
        string ValidationButtonTitle { get; }

        void CopyToClipboard();
    }
}
