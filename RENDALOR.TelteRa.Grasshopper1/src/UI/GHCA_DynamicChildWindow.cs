using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.WPF.ViewModels.Editors;
using Prism.Regions;
using System;
using System.Reflection;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <seealso cref="RENDALOR.TelteRa.Grasshopper1.UI.GHCA_ChildWindow{RENDALOR.TelteRa.Grasshopper1.Components.GHC_Dynamic}" />
    internal class GHCA_DynamicChildWindow : GHCA_ChildWindow<GHC_Dynamic>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GHCA_DynamicChildWindow"/> class.
        /// </summary>
        /// <param name="component">The component.</param>
        public GHCA_DynamicChildWindow(GHC_Dynamic component)
            : base(component, component.Overload.View.Uri, true, true, true)
        {
            // The shell takes its title from the view attribute of the overload; ExpireLayout
            // later replaces it with a non-blank nickname that differs.
            Shell.Title = ViewAttribute.ShellTitle;

            // Without a handler name OnViewChanged stays null, so every value change lets the
            // component expire.
            if (string.IsNullOrEmpty(ViewAttribute.ViewChangeHandlerName))
                return;

            // The handler is looked up only as a static method on the type declaring the overload
            // method, public or not.
            var handler = ParentComponent
                .Overload
                .Method
                .DeclaringType
                .GetMethod(ViewAttribute.ViewChangeHandlerName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            if (handler != null)
            {
                var parameters = handler.GetParameters();
                // Only the exact signature (object, EventArgs) returning bool is accepted; any
                // other shape is skipped silently and OnViewChanged stays null.
                if (parameters.Length != 2 || parameters[0].ParameterType != typeof(object) || parameters[1].ParameterType != typeof(EventArgs))
                    return;
                if (handler.ReturnType != typeof(bool))
                    return;
                // GetMethod was given BindingFlags.Static, so a method found here is always static
                // and this branch is not reached.
                if (!handler.IsStatic)
                    throw new NotImplementedException("Instance-specific delegates are not supported yet. " +
                                                      "Please use a static view model change handler.");

                OnViewChanged = (Func<object, EventArgs, bool>)Delegate.CreateDelegate(typeof(Func<object, EventArgs, bool>), handler, true);
            }
        }

        /// <summary>
        /// Gets the view attribute of the host component.
        /// </summary>
        /// <value>
        /// The view attribute.
        /// </value>
        protected ViewAttribute ViewAttribute => ParentComponent.Overload?.View;

        /// <summary>
        /// Gets the on view changed delegate.
        /// </summary>
        /// <value>
        /// The on view changed delegate.
        /// </value>
        protected Func<object, EventArgs, bool> OnViewChanged { get; }

        /// <summary>
        /// Gets or sets the edited object cache.
        /// </summary>
        /// <value>
        /// The edited object cache.
        /// </value>
        protected object EditedObjectCache { get; set; }

        /// <summary>
        /// Gets or sets the editor view model.
        /// </summary>
        /// <value>
        /// The editor view model.
        /// </value>
        private VM_EditorBase EditorViewModel { get; set; }

        /// <summary>
        /// Handle the mouse double click event on the current instance.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // A plain view model is told it is navigated to; an editor instead keeps a copy of its
            // edited object so a cancel can restore it.
            var editorViewModel = ViewModel as VM_EditorBase;
            if (editorViewModel is null)
            {
                var navigationAware = ViewModel as INavigationAware;
                navigationAware?.OnNavigatedTo(null);
            }
            else
            {
                EditedObjectCache = editorViewModel.EditedObject;
            }
            return base.RespondToMouseDoubleClick(sender, e);
        }

        /// <inheritdoc />
        protected override void OnShellStateChanged(object sender, EventArgs e)
        {
            // The cast throws if the shell raises this event with any other argument type.
            var args = (RENDALOR.UI.WPF.Shells.Shell.ShellStateEventArgs)e;
            // Minimizing or hiding navigates the view model away; restoring navigates it back.
            var navigationAware = ViewModel as INavigationAware;
            if (args.State == System.Windows.WindowState.Minimized)
                navigationAware?.OnNavigatedFrom(null);
            else
                navigationAware?.OnNavigatedTo(null);
        }

        /// <inheritdoc />
        public override void OnViewModelSet(object oldViewModel)
        {
            // Handlers are removed from the old editor so it no longer triggers recompute or reset,
            // however often this runs.
            if (oldViewModel is VM_EditorBase old)
            {
                old.EditionConfirmed -= OnEditionConfirmed;
                old.EditionCanceled -= OnEditionCanceled;
            }

            var newEditor = ViewModel as VM_EditorBase;
            if (newEditor != null)
            {
                // Detaching from the previous editor keeps a replaced editor from still triggering
                // recompute or reset.
                if (EditorViewModel != null)
                {
                    EditorViewModel.EditionConfirmed -= OnEditionConfirmed;
                    EditorViewModel.EditionCanceled -= OnEditionCanceled;
                }
                EditorViewModel = newEditor;
                EditorViewModel.EditionConfirmed += OnEditionConfirmed;
                EditorViewModel.EditionCanceled += OnEditionCanceled;
            }
            var navigationAware = ViewModel as INavigationAware;
            navigationAware?.OnNavigatedFrom(null);
        }

        /// <summary>
        /// Called when [edition confirmed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnEditionConfirmed(object sender, EventArgs e)
        {
            AuthorizeExpiration(true, sender, e);
        }

        /// <summary>
        /// Called when [edition canceled].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnEditionCanceled(object sender, EventArgs e)
        {
            ResetViewModel();
        }

        /// <inheritdoc />
        public override void OnValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            AuthorizeExpiration(false, sender, e);
        }

        /// <summary>
        /// Authorizes the expiration of the component.
        /// </summary>
        /// <param name="onValidation">If set to <c>true</c> the host component will expire on validation only.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void AuthorizeExpiration(bool onValidation, object sender, EventArgs e)
        {
            // With ExpiresOnConfirmation only a confirmation expires the component; otherwise each
            // change does, unless the static handler returns false.
            var expire = ViewAttribute.ExpiresOnConfirmation
                ? onValidation
                : (OnViewChanged?.Invoke(sender, e) ?? true);
            if (expire)
            {
                // Recompute is requested only once a solution has completed, which avoids
                // restarting a solution still in progress.
                if (((GH_ActiveObject)ParentComponent).Phase.Equals(GH_SolutionPhase.Computed))
                {
                    ParentComponent.Recompute();
                }
            }
        }

        /// <summary>
        /// Reset the view model to its initial state.
        /// </summary>
        protected virtual void ResetViewModel()
        {
            // Restores the object cached on the last double click; before any double click the
            // cache is null.
            EditorViewModel.EditedObject = EditedObjectCache;
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // Events are detached before the editor is disposed so a late confirmation or cancel
            // cannot reach this instance.
            if (EditorViewModel is not null)
            {
                EditorViewModel.EditionConfirmed -= OnEditionConfirmed;
                EditorViewModel.EditionCanceled -= OnEditionCanceled;
            }
            EditedObjectCache = null;
            EditorViewModel?.Dispose();
            base.Dispose();
        }
    }
}
