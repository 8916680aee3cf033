/*
 * Declares a service that shows notifications and confirmations, optionally attached to a parent
 * shell and run on a given synchronization context, and then invokes an optional callback with the
 * same object. It can also wrap a notification in a pop-up shell that it returns.
 */
using RENDALOR.UI.Shells;
using System;
using System.Threading;

namespace RENDALOR.UI.Interactivity
{
    public interface INotificationService
    {
        void Notify(
            IUserNotification notification,
            Action<IUserNotification> callback = null,
            IShell parentShell = null,
            bool blocking = false,
            SynchronizationContext context = null);

        /// <summary>
        /// Its blocking parameter defaults to true, whereas Notify's defaults to false.
        /// </summary>
        void Confirm(
            IUserConfirmation confirmation,
            Action<IUserConfirmation> callback = null,
            IShell parentShell = null,
            bool blocking = true,
            SynchronizationContext context = null);

        IShell CreatePopUp(IUserNotification notification, IShell parentShell = null);
    }
}
