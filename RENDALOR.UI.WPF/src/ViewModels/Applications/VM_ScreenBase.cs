using System;
using System.ComponentModel;
using System.Linq;
using RENDALOR.UI.Display;
using RENDALOR.UI.ViewModels;
using Prism.Regions;

namespace RENDALOR.UI.WPF.ViewModels.Applications
{
    /// <summary>
    /// A view model base class from which screens, such as Wizard pages and dashboards, can inherit.
    /// </summary>
    public abstract class VM_ScreenBase : VM_Base, INavigationAware, INavigationAwareExtended
    {
        VM_ScreenBase parent;

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        [Browsable(false)]
        public virtual VM_ScreenBase Parent { get => parent;
            set {
                // Notification fires only on an actual change, so assigning the same parent again
                // raises no PropertyChanged.
                if(!Equals(parent, value))
                {
                    parent = value;
                    OnPropertyChanged(nameof(Parent));
                }
            }
        }

        Action<NavigationContext> onNavigatedFromAction;
        /// <summary>
        /// Gets or sets the on navigated from action.
        /// </summary>
        /// <value>The on navigated from action.</value>
        [Browsable(false)]
        public Action<NavigationContext> OnNavigatedFromAction { get => onNavigatedFromAction; 
            set {
                if (!Equals(onNavigatedFromAction, value))
                {
                    onNavigatedFromAction = value;
                    OnPropertyChanged(nameof(OnNavigatedFromAction));
                }
            }
        }
        Action<NavigationContext> onNavigatedToAction;
        /// <summary>
        /// Gets or sets the on navigated to action.
        /// </summary>
        /// <value>The on navigated to action.</value>
        [Browsable(false)]
        public Action<NavigationContext> OnNavigatedToAction { get => onNavigatedToAction;
            set {
                if (!Equals(onNavigatedToAction, value))
                {
                    onNavigatedToAction = value;
                    OnPropertyChanged(nameof(OnNavigatedToAction));
                }
            }
        }

        bool isShown;
        /// <summary>
        /// Gets a value indicating whether this instance is shown.
        /// </summary>
        /// <value><c>true</c> if this instance is shown; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsShown { get => isShown; private set {
                if(isShown != value)
                {
                    isShown = value;
                    OnPropertyChanged(nameof(IsShown));
                }
            }
        }
        /// <summary>
        /// Determines if this view model is able to act as the navigation target for the given navigation context.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns><c>true</c> if this instance [can navigate to] the specified navigation context; otherwise, <c>false</c>.</returns>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this existing instance for every navigation to its view
            // instead of creating a new one.
            return true;
        }

        /// <summary>
        /// Called when this view model is being navigated away from (deactivated).
        /// </summary>
        /// <param name="navigationContext">The context for the navigation.</param>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // IsShown is cleared before the display toggle and the callback run, so both already
            // see the screen as hidden.
            IsShown = false;
            if(this is IAlternateDisplayProvider dispProv)
                dispProv.ToggleDisplay(false, true, true, true);
            // The callback is optional; with none assigned, leaving only updates IsShown and the
            // alternate display.
            OnNavigatedFromAction?.Invoke(navigationContext);
        }

        /// <summary>
        /// Called when this view model is navigated-to.
        /// </summary>
        /// <param name="navigationContext">The context for the navigation.</param>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Only screens that implement IAlternateDisplayProvider have their display toggled;
            // others skip straight to the callback.
            if (this is IAlternateDisplayProvider dispProv)
                dispProv.ToggleDisplay(true, true, true, true);
            OnNavigatedToAction?.Invoke(navigationContext);
            // IsShown turns true only after the display toggle and the callback have run, so
            // observers of IsShown find the screen already prepared.
            IsShown = true;
        }
    }
}
