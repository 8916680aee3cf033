/*
 * A plain-text confirmation prompt that adds the same confirmed flag and cancel caption as the
 * alert-based version, but builds on UserNotification's title and message. Each setter notifies
 * only on a real change.
 */
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.WPF.Interactivity.Notifications;

namespace RENDALOR.UI.WPF.Interactivity.Confirmations;


    /// <summary>
    /// A general-purpose user confirmation.
    /// </summary>
    public class UserConfirmation : UserNotification, IUserConfirmation
    {
        #region Fields

        private bool isConfirmed;
        private string cancellationButtonTitle = "Cancel";

        #endregion
        #region Ctor

        /// <summary>
        /// Lets subclasses build an instance without a title or message; the base protected
        /// constructor still creates the copy command.
        /// </summary>
        protected UserConfirmation() { }

        public UserConfirmation(string title, string message) : base(title, message) { }

        #endregion
        #region Implementation of IUserConfirmation

        /// <inheritdoc />
        public bool IsConfirmed
        {
            get { return isConfirmed; }
            set
            {
                // An unchanged value returns before the notification is raised.
                if (isConfirmed == value)
                {
                    return;
                }

                isConfirmed = value;
                this.OnPropertyChanged(nameof(IsConfirmed));
            }
        }

        /// <inheritdoc />
        public string CancellationButtonTitle
        {
            get { return cancellationButtonTitle; }
            set
            {
                // Uses ordinal comparison; null is equal to null, so no event is raised in that
                // case.
                if (string.Equals(cancellationButtonTitle, value))
                {
                    return;
                }

                cancellationButtonTitle = value;
                this.OnPropertyChanged(nameof(CancellationButtonTitle));
            }
        }

        #endregion
    }
