using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;
using RENDALOR.UI.WPF.ViewModels.Units;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.Shells;
using RENDALOR.UI.Composition;
using RENDALOR.UI.ShellModels;
using static RENDALOR.UI.WPF.Runtime.UIClient;
using RENDALOR.Extensibility;
using Prism.Commands;
using Prism.Regions;
using Xceed.Wpf.Toolkit.PropertyGrid;
using RENDALOR.Runtime;
namespace RENDALOR.UI.WPF.ViewModels.Editors
{
    /// <summary>
    /// Defines basic characteristics of a value editor, 
    /// which allows editing an object through a user interface.
    /// </summary>
    public abstract class VM_EditorBase : VM_Base, IDisposable, IRegionManagerAware
    {
        /// <summary>
        /// Backs ShowFooter, so the footer is shown until a caller turns it off.
        /// </summary>
        bool _hasVariantValues = true;


        /// <summary>
        /// Occurs when the edition has been confirmed.
        /// </summary>
        public event EventHandler EditionConfirmed;

        /// <summary>
        /// Notifies confirmation of the edition.
        /// </summary>
        internal void NotifyEditionConfirmation()
        {
            // Copying the delegate to a local means a handler removed on another thread after the
            // null check cannot cause a null call.
            var handler = EditionConfirmed;
            if (handler != null)
            {
                // Handlers receive null event arguments, not EventArgs.Empty.
                handler(this, null);
            }
        }

        /// <summary>
        /// Occurs when the edition has been canceled.
        /// </summary>
        public event EventHandler EditionCanceled;

        /// <summary>
        /// Notifies cancellation of the edition.
        /// </summary>
        internal void NotifyEditionCancellation()
        {
            var handler = EditionCanceled;
            if (handler != null)
            {
                handler(this, null);
            }
        }


#region Public members

        /// <summary>
        /// Initializes a new instance of the <see cref="VM_EditorBase"/> class.
        /// </summary>
        protected VM_EditorBase()
        {
            CancelCommand = new DelegateCommand<IShell>(Cancel);
            // CanValidate receives the same shell parameter as Validate, so overrides can inspect
            // the shell.
            ValidateCommand = new DelegateCommand<IShell>(Validate, CanValidate);
        }


        /// <summary>
        /// Gets or sets a value that determines whether to show the footer.
        /// </summary>
        [Browsable(false)]
        public virtual bool ShowFooter
        {
            get
            {
                return _hasVariantValues;
            }
            set
            {
                if (_hasVariantValues != value)
                {
                    _hasVariantValues = value;
                    OnPropertyChanged("ShowFooter");
                }
            }
        }


        /// <summary>
        /// Gets or sets the parent property editor.
        /// </summary>
        [Browsable(false)]
        public virtual VM_PropertyEditorBase ParentPropertyEditor 
        { 
            get 
            { 
                return _parentPropertyEditor; 
            } 
            set 
            { 
                if (!object.Equals(_parentPropertyEditor, value))
                {
                    _parentPropertyEditor = value;
                    // Assigning a parent property editor also sets EditedProperty, which loads
                    // that item's value into EditedObject. A null parent clears EditedProperty
                    // only.
                    EditedProperty = _parentPropertyEditor?.PropertyItem;
                    OnPropertyChanged("ParentPropertyEditor");
                }
            } 
        }

        /// <summary>
        /// Gets or sets the parent editor.
        /// </summary>
        [Browsable(false)]
        public virtual VM_EditorBase ParentEditor 
        { 
            get 
            { 
                return _parentEditor; 
            }
            set 
            { 
                if (!object.Equals(_parentEditor, value))
                {
                    _parentEditor = value;
                    OnPropertyChanged("ParentEditor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the edited property.
        /// </summary>
        [Browsable(false)]
        public PropertyItem EditedProperty 
        { 
            get 
            { 
                return _editedProperty; 
            }
            set 
            {
                if (!object.Equals(_editedProperty, value))
                {
                    _editedProperty = value;
                    OnPropertyChanged("EditedProperty");
                    // A null property leaves EditedObject unchanged.
                    if (_editedProperty != null)
                    {
                        // The item must be a CustomPropertyItem. Any other PropertyItem makes this
                        // cast throw InvalidCastException.
                        EditedObject = ((CustomPropertyItem)_editedProperty).Value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the edited value.
        /// </summary>
        [Browsable(false)]
        public virtual object EditedObject 
        { 
            get 
            { 
                return _editedObject; 
            } 
            set 
            { 
                if (!object.Equals(_editedObject, value))
                {
                    var extensible = value as IExtensible;
                    // An IExtensible value is stored as its extension descriptor, so the getter
                    // then returns the descriptor rather than the object that was assigned.
                    _editedObject = extensible != null
                        ? (object)extensible.ExtensionProperties.Descriptor
                        : value;
                    // The override hook runs before PropertyChanged is raised, so subclasses can
                    // react to the new value before bound listeners see it.
                    OnEditedObjectSet();
                    OnPropertyChanged("EditedObject");
                }
            } 
        }


        /// <summary>
        /// Gets a value that determines whether to auto-size the editor
        /// on the container grid.
        /// </summary>
        [Browsable(false)]
        public virtual bool AutoSize 
        { 
            get; 
        }

        /// <summary>
        /// Gets or sets the nested editor.
        /// </summary>
        [Browsable(false)]
        public virtual VM_EditorBase NestedEditor
        {
            get 
            { 
                return _editor; 
            }
            protected set 
            { 
                if (!object.Equals(_editor, value))
                {
                    _editor = value;
                    OnPropertyChanged("NestedEditor");
                }
            } 
        }

#endregion


#region Commands

        /// <summary>
        /// Gets a value that determines whether to show the toolbar.
        /// </summary>
        [Browsable(false)]
        public bool IsToolbarVisible 
        { 
            get 
            { 
                // Each command setter raises IsToolbarVisible, so the toolbar appears as soon as
                // any one of the three commands is assigned.
                return CanCopyToClipboard || CanParse || CanSelect;
            } 
        }


        /// <summary>
        /// Gets a value that determines whether copy the current
        /// value to clipboard.
        /// </summary>
        [Browsable(false)]
        public virtual bool CanCopyToClipboard 
        { 
            get { return CopyToClipboardCommand != null; } 
        }


        /// <summary>
        /// Gets a command to copy the current value to the clipboard.
        /// </summary>
        [Browsable(false)]
        public DelegateCommand CopyToClipboardCommand 
        { 
            get 
            { 
                return _copyToClipboardCommand; 
            } 
            protected set 
            { 
                if (!object.Equals(_copyToClipboardCommand, value))
                {
                    _copyToClipboardCommand = value;
                    OnPropertyChanged("CanCopyToClipboard");
                    OnPropertyChanged("CopyToClipboardCommand");
                    OnPropertyChanged("IsToolbarVisible");
                }
            } 
        }


        /// <summary>
        /// Gets a value that determines whether update the value using
        /// the text box content.
        /// </summary>
        [Browsable(false)]
        public virtual bool CanParse 
        {
            get
            { 
                return ParseCommand != null; 
            }
        }

        /// <summary>
        /// Gets a command to update the value using the text box content.
        /// </summary>
        [Browsable(false)]
        public DelegateCommand<string> ParseCommand 
        { 
            get 
            { 
                return _parseCommand; 
            } 
            protected set 
            { 
                if (!object.Equals(_parseCommand, value))
                {
                    _parseCommand = value;
                    OnPropertyChanged("CanParse");
                    OnPropertyChanged("IsToolbarVisible");
                    OnPropertyChanged("ParseCommand");
                }
            } 
        }

        /// <summary>
        /// Gets a value that determines whether select a value in the collection.
        /// </summary>
        [Browsable(false)]
        public virtual bool CanSelect 
        { 
            get 
            { 
                return SelectCommand != null;
            } 
        }


        /// <summary>
        /// Gets or sets a selection editor associated to collections.
        /// </summary>
        [Browsable(false)]
        public virtual VM_SelectionEditor SelectionEditor 
        { 
            get 
            { 
                return _selectionEditor; 
            } 
            set 
            { 
                if (!object.Equals(_selectionEditor, value))
                {
                    _selectionEditor = value;
                    OnPropertyChanged("SelectionEditor");
                }
            } 
        }

        /// <summary>
        /// Gets a command to select a value in the collection.
        /// </summary>
        [Browsable(false)]
        public DelegateCommand<IShell> SelectCommand 
        { 
            get 
            { 
                return _selectCommand; 
            } 
            protected set 
            { 
                if (!object.Equals(_selectCommand, value))
                {
                    _selectCommand = value;
                    OnPropertyChanged("CanSelect");
                    OnPropertyChanged("IsToolbarVisible");
                    OnPropertyChanged("SelectCommand");
                }
            } 
        }


        /// <summary>
        /// Gets a command to validate the value.
        /// </summary>
        [Browsable(false)]
        public ICommand ValidateCommand 
        { 
            get; 
        }

        /// <summary>
        /// Gets a command to cancel the value editing.
        /// </summary>
        [Browsable(false)]
        public ICommand CancelCommand 
        { 
            get; 
        }


#endregion


#region Public virtual methods

        /// <summary>
        /// Method called when the value has changed.
        /// </summary>
        /// <remarks>Should be overrided to do a specific processing.</remarks>
        protected virtual void OnEditedObjectSet()
        { 
        }


        /// <summary>
        /// Method called to initalize the nested editor. 
        /// </summary>
        /// <remarks>Should be overrided to do a specific processing.</remarks>
        /// <param name="edited">The edited original value.</param>
        protected virtual void InitializeNestedEditor(object edited)
        {
            // Without an "Editor" region the method returns early, and NestedEditor keeps its
            // previous value.
            var editorRegion = RegionManager?.GetRegion("Editor") as Region;
            if (editorRegion == null)
            {
                return;
            }

            string viewName = null;
            object view = null;
            bool editorRefreshRequired = false;

            // The outgoing view's model gets OnNavigatedFrom before the view is deactivated, so it
            // can release state while it is still the active view.
            object previousView = editorRegion.ActiveViews.LastOrDefault();
            if (previousView != null)
            {
                var previousElement = previousView as FrameworkElement;
                if (previousElement != null)
                {
                    var viewModel = previousElement.DataContext as INavigationAware;
                    if (viewModel != null) viewModel.OnNavigatedFrom(null);
                }

                editorRegion.Deactivate(previousView);
            }

            if (edited != null)
            {
                IIdentifiable identifiable = edited as IIdentifiable;
                if (identifiable != null)
                {
                    // Identifiable objects get one view per identity GUID, so reopening the same
                    // object reuses its existing view and view model.
                    viewName = identifiable.Identity.GUID.ToString();
                }

                if (viewName != null)
                {
                    view = editorRegion.GetView(viewName);
                    if (view == null)
                    {
                        Type editedType = edited.GetType();
                        string viewAlias;
                        EditorRegister.TryGetViewAlias(editedType, out viewAlias);
                        if (viewAlias == null)
                        {
                            SetNestedEditorContext(editorRegion, edited);
                            return;
                        }
                        view = Client.Instance.Container.Resolve(typeof(object), viewAlias);
                        // A new view is registered under the GUID name so GetView finds it on the
                        // next visit.
                        editorRegion.Add(view, viewName);
                    }

                    var viewElement = view as FrameworkElement;
                    if (viewElement != null)
                    {
                        var viewModel = viewElement.DataContext as INavigationAware;
                        if (viewModel != null) viewModel.OnNavigatedTo(null);
                    }
                    editorRegion.Activate(view);
                    editorRefreshRequired = true;
                }
                else
                {
                    // Objects without an identity are shown through region navigation by alias and
                    // are not cached by name.
                    Type editedType = edited.GetType();
                    string viewAlias;
                    EditorRegister.TryGetViewAlias(editedType, out viewAlias);
                    if (viewAlias == null)
                    {
                        SetNestedEditorContext(editorRegion, edited);
                        return;
                    }
                    editorRegion.RequestNavigate(viewAlias);
                    editorRefreshRequired = true;
                }
            }
            else
            {
                // A null value empties the region. SetNestedEditorContext then finds no active
                // view and sets NestedEditor to null.
                editorRegion.RemoveAll();
            }

            if (editorRefreshRequired)
            {
                // This blocks the calling thread for 30 ms after any view change, before
                // SetNestedEditorContext reads the region's active views.
                const int RefreshDelay = 30;
                Thread.Sleep(RefreshDelay);
            }

            SetNestedEditorContext(editorRegion, edited);
        }

        /// <summary>
        /// Prepare the binding of the edited value and the nested editor.
        /// </summary>
        /// <param name="editorRegion">The region hosting the nested editor.</param>
        /// <param name="edited">The edited value.</param>
        protected virtual void SetNestedEditorContext(Region editorRegion, object edited)
        {
            // The first active view is the key into the view-model register. If nothing is active,
            // or the register holds no editor for it, NestedEditor is cleared.
            var viewModelKey = editorRegion.ActiveViews.FirstOrDefault();

            if (viewModelKey != null)
            {
                object viewModel = null;
                WPF.Runtime.UIClient.ShellService.ViewModelRegister.
                    TryGetValue(viewModelKey, out viewModel);
                VM_EditorBase editorViewModel = viewModel as VM_EditorBase;

                if (editorViewModel != null)
                {
                    // The nested editor receives the edited value before ParentEditor is set, so
                    // its OnEditedObjectSet runs while it still has no parent.
                    editorViewModel.EditedObject = edited;
                    editorViewModel.ParentEditor = this;
                    NestedEditor = editorViewModel;

                    // Removing before adding keeps exactly one subscription when the same cached
                    // view model is attached again, as happens when an identifiable object's view
                    // is reused.
                    editorViewModel.PropertyChanged -= OnNestedEditorPropertyChanged;
                    editorViewModel.PropertyChanged += OnNestedEditorPropertyChanged;
                    return;
                }
            }

            NestedEditor = null;
        }

        /// <summary>
        /// Occurs when the nested editor property has changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnNestedEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            VM_EditorBase editor = (VM_EditorBase)sender;

            if (e.PropertyName == "EditedObject")
            {
                // The field is written directly, so no PropertyChanged is raised,
                // OnEditedObjectSet does not run and IExtensible values are not unwrapped. This
                // keeps this editor holding the nested editor's latest value, which Validate then
                // writes to the parent property.
                _editedObject = editor.EditedObject;
            }
        }

        /// <summary>
        /// Selects a value in the collection and copy the selection
        /// to the shell DataContext.
        /// </summary>
        /// <param name="shell">Parent shell</param>
        /// <remarks>Should be overrided to do a specific processing.</remarks>
        public virtual void Select(IShell shell)
        {
        }

        /// <summary>
        /// Called when trying to cancel the changes.
        /// </summary>
        /// <remarks>Should be overrided to do a specific processing.</remarks>
        protected virtual void Cancel(IShell shell)
        {
            // Listeners are notified before navigation closes the shell.
            NotifyEditionCancellation();
            NavigateBack(shell);
        }

        /// <summary>
        /// Method called when the user clicks on the 'OK' button.
        /// </summary>
        /// <returns><b>True</b> if the value is accepted; otherwise, returns <b>false</b>.</returns>
        /// <remarks>Should be overrided to do a specific processing.</remarks>
        public virtual bool CanValidate(IShell shell)
        {
            return true;
        }

        /// <summary>
        /// Method called when the user clicks on the 'OK' button.
        /// </summary>
        /// <remarks>Should be overrided to do a specific processing.</remarks>
        public virtual void Validate()
        {
        }

        /// <summary>
        /// Method called when the user clicks on the 'OK' button.
        /// </summary>
        protected virtual void Validate(IShell shell)
        {
            // The order is the parameterless Validate hook, then write-back, then the unit copy,
            // then the event, then navigation, so overrides can adjust EditedObject before it is
            // written.
            Validate();
            if (ParentPropertyEditor != null)
            {
                // When there is no parent property editor nothing is written back, but the
                // confirmation event and navigation still happen.
                ParentPropertyEditor.SetValue(EditedObject);
                var editor = ParentPropertyEditor as IVM_VariableUnit;
                if (editor != null)
                {
                    var viewModel = this as IVM_VariableUnit;
                    if (viewModel != null)
                    {
                        // The selected unit is copied only when both the parent property editor
                        // and this editor implement IVM_VariableUnit.
                        editor.UnitSelector.SelectedUnit = viewModel.UnitSelector.SelectedUnit;
                    }
                }
            }
            NotifyEditionConfirmation();
            NavigateBack(shell);
        }


        /// <summary>
        /// Closes the editor shell and shows its parent shell.
        /// </summary>
        /// <param name="shell">The editor shell.</param>
        protected virtual void NavigateBack(IShell shell)
        {
            // The method does nothing unless the shell's DataContext is an SM_Base.
            var viewModel = shell.DataContext as SM_Base;
            if (viewModel == null) return;
            var nested = NestedEditor as INavigationAware;
            // The nested editor is told it is leaving even when the method then returns because
            // there is no parent shell.
            if (nested != null) nested.OnNavigatedFrom(null);
            var parentShell = shell.ParentShell;
            if (parentShell == null) return;
            // The parent is shown before the editor shell is closed, so a shell stays visible
            // throughout.
            parentShell.Show();
            viewModel.CloseCommand.Execute(shell);
            shell.MimicParentState = false;
        }
#endregion

#region Disposable contract implementation

        /// <summary>
        /// Releases the class.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the current nested editor is unsubscribed. Editors that were replaced earlier
            // are not touched here.
            if (NestedEditor != null)
            {
                NestedEditor.PropertyChanged -= OnNestedEditorPropertyChanged;
            }
        }

#endregion


#region Allocation
        /// <summary>
        /// Gets the region manager.
        /// </summary>
        [Browsable(false)]
        public IExtendedRegionManager RegionManager
        { 
            get; 
            set; 
        }

        VM_PropertyEditorBase _parentPropertyEditor;
        VM_EditorBase _parentEditor;
        PropertyItem _editedProperty;
        /// <summary>
        /// Protected so subclasses and OnNestedEditorPropertyChanged can set the value without
        /// raising notifications.
        /// </summary>
        protected object _editedObject;
        VM_EditorBase _editor;
        DelegateCommand _copyToClipboardCommand;
        DelegateCommand<string> _parseCommand;
        VM_SelectionEditor _selectionEditor;
        DelegateCommand<IShell> _selectCommand;

        #endregion
    }
}
