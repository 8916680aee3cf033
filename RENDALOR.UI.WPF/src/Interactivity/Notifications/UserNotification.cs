/*
 * A notification view model holding a title, a message, button captions and behaviour flags, each
 * of which raises property-changed through the base class only on a real change. Both constructors
 * go through the protected one, so CopyToClipboardCommand is always set. Navigation overrides
 * connect the model to the UI: Navigate asks the assigned RegionManager to show a view in the
 * "Content" region, while OpenShell opens a view through the application-wide shell service. The
 * copy command places the title and message on the Windows Forms clipboard as Markdown-styled
 * text.
 */
using System.Windows;
using System.Windows.Input;

using RENDALOR.UI.Composition;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.WPF.Runtime;

using Prism.Commands;
using Prism.Regions;

using System.Windows.Forms;

namespace RENDALOR.UI.WPF.Interactivity.Notifications;





    /// <summary>
    /// A general-purpose user notification.
    /// </summary>
    public class UserNotification : SM_Base, IRegionManagerAware, IUserNotification
    {
        #region Fields

        /// <summary>
        /// Starts as null and stays null until something assigns RegionManager; Navigate
        /// dereferences it.
        /// </summary>
        private IExtendedRegionManager regionManager;
        private string title;
        private string message;
        private bool canCopyToClipboard = true;
        private bool closeOnAcknowledgement = true;
        private string validationButtonTitle = "OK";

        #endregion
        #region Ctor

        protected UserNotification()
        {
            // The DelegateCommand has no can-execute predicate, so it is always enabled whatever
            // the value of CanCopyToClipboard.
            CopyToClipboardCommand = new DelegateCommand(CopyToClipboard);
        }
        public UserNotification(string title, string message) : this()
        {
            Title = title;
            Message = message;
        }

        #endregion
        #region Properties - IUserNotification

        /// <inheritdoc />
        public IExtendedRegionManager RegionManager
        {
            get { return regionManager; }
            set
            {
                // The static object Equals uses the region manager's own equality, and treats two
                // nulls as equal.
                if (Equals(regionManager, value))
                {
                    return;
                }

                regionManager = value;
                this.OnPropertyChanged(nameof(RegionManager));
            }
        }
    
        /// <inheritdoc />
        /// <remarks>
        /// Hides the set from <see cref="IUserNotification" />.
        /// </remarks>
        public virtual object Content { get { return this; } }
    
        /// <inheritdoc />
        public virtual string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value))
                {
                    return;
                }

                title = value;
                this.OnPropertyChanged(nameof(Title));
            }
        }
    
        /// <inheritdoc />
        /// <remarks>
        /// Type narrows from <see cref="object" />; hides the set from <see cref="IUserNotification" />.
        /// </remarks>
        public virtual string Message
        {
            get { return message; }
            // Because the setter is protected, only the constructor and subclasses can change
            // Message once the object exists.
            protected set
            {
                if (string.Equals(message, value))
                {
                    return;
                }

                message = value;
                this.OnPropertyChanged(nameof(Message));
            }
        }
    
        /// <inheritdoc />
        public virtual bool CanCopyToClipboard
        {
            get { return canCopyToClipboard; }
            set
            {
                if (canCopyToClipboard == value)
                {
                    return;
                }

                canCopyToClipboard = value;
                this.OnPropertyChanged(nameof(CanCopyToClipboard));
            }
        }

        /// <inheritdoc />
        public virtual ICommand CopyToClipboardCommand { get; }

        /// <inheritdoc />
        public bool CloseOnAcknowledgement
        {
            get { return closeOnAcknowledgement; }
            set
            {
                if (closeOnAcknowledgement == value)
                {
                    return;
                }

                closeOnAcknowledgement = value;
                this.OnPropertyChanged(nameof(CloseOnAcknowledgement));
            }
        }

        /// <inheritdoc />
        public string ValidationButtonTitle
        {
            get { return validationButtonTitle; }
            set
            {
                if (string.Equals(validationButtonTitle, value))
                {
                    return;
                }

                validationButtonTitle = value;
                this.OnPropertyChanged(nameof(ValidationButtonTitle));
            }
        }

        #endregion
        #region Overridden Implementations

        protected override void OpenShell(string viewName)
        {
            UIClient.ShellService.Show(viewName);
        }
        protected override void Navigate(string viewName)
        {
            // Requires RegionManager to have been assigned; otherwise this line throws
            // NullReferenceException.
            RegionManager.RequestNavigate("Content", viewName);
        }

        #endregion
        #region Instance Command Methods

        /// <summary>
        /// Copies <see cref="Title" /> and <see cref="Message" /> to the clipboard.
        /// </summary>
        public virtual void CopyToClipboard()
        {
            // With Title "Error" and Message "Disk full", the clipboard receives "###
            // Error\n**Disk full**"; the inner interpolation only produces the heading line.
            System.Windows.Forms.Clipboard.SetText($"{$"### {Title}\n"}**{Message}**");
        }

        #endregion
    }
