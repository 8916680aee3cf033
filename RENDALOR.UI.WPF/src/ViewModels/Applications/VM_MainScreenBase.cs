using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows.Markup;
using Prism.Regions;
using RENDALOR.UI.ViewModels;






namespace RENDALOR.UI.WPF.ViewModels.Applications
{
    /// <summary>
    /// Abstract base for one screen per application instead of a bunch of scattered elements, like toolbars, etc.
    /// </summary>
    [DataContract]
    public abstract class VM_MainScreenBase : VM_ScreenBase, IDisposable
    {
        /// <summary>
        /// Abstraction: user can get a list of all screens.
        /// </summary>
        protected abstract ObservableCollection<VM_Base> ListAllScreens();

        #region Project

        private VM_ProjectToolbarBase _projectToolbar;


        /// <summary>
        /// VM of toolbar, specific to project load/unload
        /// </summary>
        public VM_ProjectToolbarBase ProjectToolbar
        {
            get => _projectToolbar;
            protected set
            {
                if (!Equals(_projectToolbar, value))
                {
                    _projectToolbar = value;
                    OnPropertyChanged();
                }
            }
        }

        private ObservableCollection<VM_Base> _screens;


        /// <summary>
        /// List of view-models that are being able to be shown on this actual screen
        /// </summary>
        public ObservableCollection<VM_Base> Screens
        {
            get => _screens;
            protected set
            {
                if (!Equals(_screens, value))
                {
                    _screens = value;
                    // The index is raised too, since the selected screen may sit at a different
                    // position in the new list or be absent from it.
                    OnPropertyChanged(nameof(SelectedScreenIndex));
                    OnPropertyChanged();
                }
            }
        }

        [DependsOn(nameof(SelectedScreen))]
        public int SelectedScreenIndex
        {
            // Returns -1 when nothing is selected or the selected screen is not in Screens, since
            // IndexOf gives -1 for a missing item.
            get => SelectedScreen == null ? -1 : Screens.IndexOf(SelectedScreen);
            set
            {
                // Comparing against the derived index means setting the current position again
                // does nothing and sends no notifications.
                if (SelectedScreenIndex != value)
                {
                    // Any negative index clears the selection; an index past the end makes the
                    // list indexer throw.
                    SelectedScreen = value < 0 ? null : Screens[value];
                    OnPropertyChanged();
                }
            }
        }

        private VM_Base _selectedScreen;

        /// <summary>
        /// View model of a new screen the user was switching to.
        /// </summary>
        public VM_Base SelectedScreen
        {
            get => _selectedScreen;
            set
            {
                if (!Equals(_selectedScreen, value))
                {
                    // The old screen is told it is being left before the field changes, so it
                    // still sees itself as selected during OnNavigatedFrom.
                    if (_selectedScreen is INavigationAware navFrom)
                    {
                        // No navigation context exists here, so screens implementing
                        // INavigationAware must accept a null context.
                        navFrom.OnNavigatedFrom(null);
                    }

                    _selectedScreen = value;
                    OnPropertyChanged(nameof(SelectedScreenIndex));
                    OnPropertyChanged();

                    // The new screen is entered only after the change notifications, so bindings
                    // already show it when OnNavigatedTo runs.
                    if (_selectedScreen is INavigationAware navTo)
                    {
                        navTo.OnNavigatedTo(null);
                    }
                }
            }
        }

        public void Dispose()
        {
            // Screens that do not implement IDisposable are skipped; a null Screens list throws
            // here.
            foreach(var screen in Screens)
            {
                if(screen is IDisposable d)
                    d.Dispose();
            }
        }
        #endregion

    }
}
