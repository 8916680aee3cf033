/*
 * Presents an Alert as a confirmation prompt by adding a confirmed flag and a cancel-button
 * caption to the alert-based notification it derives from. Both setters raise a property-changed
 * notification only when the value actually changes, so bindings are not refreshed for repeated
 * assignments. A second constructor builds the alert from just a title and a message.
 */
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.Alerts;
using RENDALOR.Resources;

namespace RENDALOR.UI.WPF.Interactivity.Confirmations;


    /// <summary>
    /// An <see cref="IUserConfirmation" /> provider based upon an <see cref="Alert" />.
    /// </summary>
    public class AlertConfirmation : AlertNotification, IUserConfirmation
    {
        #region Fields

        private bool isConfirmed;
        /// <summary>
        /// "Cancel" is the caption until a caller assigns another one.
        /// </summary>
        private string cancellationButtonTitle = "Cancel";

        #endregion
        #region Ctor

        public AlertConfirmation(Alert alert) : base(alert) { }
        /// <summary>
        /// Builds an alert with unknown topic and level, and null for its last two arguments, so
        /// only the title and message carry information.
        /// </summary>
        public AlertConfirmation(string title, string message) : this(new Alert(AlertTopics.Unknown, AlertLevel.Unknown, title, message, null, null)) { }

        #endregion
        #region Implementation of IUserConfirmation

        /// <inheritdoc />
        public bool IsConfirmed
        {
            get { return isConfirmed; }
            set
            {
                // Assigning the current value returns early and raises no notification.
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
                // string.Equals compares ordinally and treats two nulls as equal, so assigning
                // null twice raises one notification at most.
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
