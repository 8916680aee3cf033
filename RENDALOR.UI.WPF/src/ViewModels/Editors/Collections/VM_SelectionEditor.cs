/*
 * Lets a user pick items through an ISelection and keeps the picks in an editable list of
 * VM_Selectable wrappers, which compare equal by the object they wrap. Assigning Selection, either
 * directly or through an edited object that is an ISelection, refreshes the selector view and the
 * flags that depend on it. Select passes the current items to Selection.Select with store set to
 * false, hides the shell if asked to, and rebuilds the list from the result. Validate writes the
 * list back through Selection.Store, while Cancel skips that step, and both then call
 * OnNavigatedFrom with null.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Collections
{
    using RENDALOR.UI.Interactivity.Selections;
    using RENDALOR.UI.Shells;
    using RENDALOR.UI.ViewModels;
    using Prism.Commands;
    using Prism.Ioc;
    using Prism.Regions;
    using Prism.Unity;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using Unity;

    /// <summary>
    /// Wraps an ISelectable for display, and the wrapped object is its identity: two wrappers, or a
    /// wrapper and a bare selectable, are equal when their objects are equal.
    /// </summary>
    public class VM_Selectable : VM_Base, IEquatable<VM_Selectable>, IEquatable<ISelectable>
    {
        public VM_Selectable(ISelectable @object)
        {
            Object = @object;
        }

        public ISelectable Object { get; }

        public override string ToString()
        {
            return Object.ToString();
        }

        /// <summary>
        /// Dispatches on the runtime type, so a list of wrappers can be searched with either a
        /// wrapper or the underlying selectable; an argument of any other type is unequal.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other is VM_Selectable selectable)
            {
                return Equals(selectable);
            }
            else if (other is ISelectable @object)
            {
                return Equals(@object);
            }
            return false;
        }

        public bool Equals(VM_Selectable other)
        {
            // A null wrapper becomes a null object here, so it equals this wrapper only when this
            // wrapper's own Object is null.
            return Equals(other?.Object);
        }

        public bool Equals(ISelectable other)
        {
            // Static object.Equals accepts null on either side and otherwise defers to the wrapped
            // object's own Equals.
            return object.Equals(Object, other);
        }
    }

    [DataContract]
    public class VM_SelectionEditor : VM_CollectionEditorBase<VM_Selectable>, INavigationAware
    {
        private ISelection selection = null;
        private ListCollectionView selectorsView = null;
        private bool isSelecting = false;
        /// <summary>
        /// Defaults to true, so the calling shell is hidden during a selection unless a caller
        /// turns this off.
        /// </summary>
        private bool hideParentShellDuringSelection = true;
        private ICommand clearCommand = null;

        public VM_SelectionEditor()
        {
            ClearCommand = new DelegateCommand(Clear);
            SelectCommand = new DelegateCommand<IShell>(Select);

            // Items come only from Selection, so per-item editing is switched off.
            IsItemEditable = false;
        }

        [DataMember]
        public ISelection Selection
        {
            get { return selection; }
            set
            {
                // The setter has no equality check, so every assignment raises all the
                // notifications below, and assigning null keeps the previous SelectorsView.
                selection = value;

                OnPropertyChanged(nameof(Selection));

                if (selection != null)
                {
                    // The default view is shared per source collection, so other bindings to
                    // Selectors see the same view and current item.
                    SelectorsView = (ListCollectionView)CollectionViewSource.GetDefaultView(selection.Selectors);
                }

                // Each of these properties reads through Selection, so all of them are raised
                // again after any assignment.
                OnPropertyChanged(nameof(Selector));
                OnPropertyChanged(nameof(IsItemSelection));
                OnPropertyChanged(nameof(IsSelectionComplete));
                OnPropertyChanged(nameof(HasMultipleSelectors));
                OnPropertyChanged(nameof(CanDeleteItem));
                OnPropertyChanged(nameof(IsMessageVisible));
                OnPropertyChanged(nameof(Message));
            }
        }

        public virtual string Message
        {
            get 
            { 
                // Null when there is no selection or no active selector, which makes
                // IsMessageVisible false.
                return Selection?.ActiveSelector?.Instructions; 
            }
        }

        public virtual bool IsMessageVisible
        {
            get { return !string.IsNullOrEmpty(Message); }
        }

        public bool IsItemSelection
        {
            get { return Selection?.ActiveSelector?.IsItemSelector == true; }
        }

        public override bool CanDeleteItem
        {
            get
            {
                // Deletion needs an editable collection with at least one item; when Items is
                // null, the lifted comparison null > 0 is false.
                if (IsCollectionEditable)
                {
                    return Items?.Count > 0;
                }

                return false;
            }
        }

        public virtual bool IsSelectionComplete
        {
            get
            {
                if (IsCollectionEditable)
                {
                    // The active selector decides whether the current count satisfies it, and the
                    // actual count it reports is discarded. With no selection or no selector the
                    // result is false, while a non-editable collection always counts as complete.
                    return Selection?.ActiveSelector?.IsSelectionComplete(Items.Count, out int actualCount) == true;
                }

                return true;
            }
        }

        public virtual bool HasMultipleSelectors
        {
            // True only for two or more selectors; a null Selectors list gives false.
            get { return Selection?.Selectors?.Count > 1; }
        }


        public virtual ISelector Selector
        {
            get { return Selection?.ActiveSelector; }
        }

        public ListCollectionView SelectorsView
        {
            get { return selectorsView; }
            protected set
            {
                if (!object.Equals(selectorsView, value))
                {
                    selectorsView = value;

                    OnPropertyChanged(nameof(SelectorsView));
                }
            }
        }

        public bool IsSelecting
        {
            get { return isSelecting; }
            protected set
            {
                if (isSelecting != value)
                {
                    isSelecting = value;

                    OnPropertyChanged(nameof(IsSelecting));
                }
            }
        }

        public bool HideParentShellDuringSelection
        {
            get { return hideParentShellDuringSelection; }
            set
            {
                if (hideParentShellDuringSelection != value)
                {
                    hideParentShellDuringSelection = value;

                    OnPropertyChanged(nameof(HideParentShellDuringSelection));
                }
            }
        }

        public virtual ICommand ClearCommand
        {
            get { return clearCommand; }
            protected set
            {
                if (!object.Equals(clearCommand, value))
                {
                    clearCommand = value;

                    OnPropertyChanged(nameof(ClearCommand));
                }
            }
        }

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();

            // Only an ISelection is adopted, so any other edited object leaves Selection as it
            // was.
            if (EditedObject is ISelection selection)
            {
                Selection = selection;

                NotifySelectionPropertiesChanged();
            }
        }

        protected override Func<object> GetConstructor()
        {
            // New items are never built from scratch, because the factory returns null.
            return () => null;
        }

        protected override void AddItem()
        {
            // Intentionally blank: only valid items can be added to this editor
        }

        protected override void RemoveIndex(int? itemIndex)
        {
            // Raises the deletion and completeness flags again, since removing an item changes the
            // count.
            base.RemoveIndex(itemIndex);

            NotifySelectionPropertiesChanged();
        }

        protected virtual void Clear()
        {
            Items.Clear();

            // Cleared after emptying the list so that no selection still points at a removed
            // wrapper.
            SelectedItem = null;
            NotifySelectionPropertiesChanged();
        }

        public override void Select(IShell shell)
        {
            // With no selection there is nothing to run, so the shell is neither hidden nor shown
            // again.
            if (Selection == null)
            {
                return;
            }

            try
            {
                IsSelecting = true;

                if (HideParentShellDuringSelection)
                {
                    shell?.Hide();
                }

                BeforeSelection(shell);

                // The current picks are unwrapped and passed in as the starting state with store:
                // false; the list is written through Selection.Store only in Validate.
                IList<ISelectable> selected = Selection
                   .Select(
                        Items.Select(i => UnwrapItem(i) as ISelectable).ToList(), 
                        store: false)
                   .ToList();

                // Rebuilt from fresh wrappers in the order Select returned them; if Select throws,
                // Items keeps its earlier content.
                Items.Clear();

                foreach (ISelectable selectable in selected)
                {
                    Items.Add(WrapItem(selectable));
                }
                NotifySelectionPropertiesChanged();
            }
            finally
            {
                // The finally block runs the hook, clears IsSelecting and shows the shell again
                // even when the selection throws.
                AfterSelection(shell);

                IsSelecting = false;

                // The flag is read again here, so changing it during a selection decides whether
                // the shell is shown.
                if (HideParentShellDuringSelection)
                {
                    shell?.Show();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, called after the shell is hidden and before Selection.Select.
        /// </summary>
        protected virtual void BeforeSelection(IShell shell)
        {

        }

        /// <summary>
        /// Hook called from the finally block, before IsSelecting is cleared and before the shell
        /// is shown again.
        /// </summary>
        protected virtual void AfterSelection(IShell shell)
        {

        }

        protected override VM_Selectable WrapItem(object item)
        {
            // The direct cast throws InvalidCastException for any item that is not an ISelectable.
            return new VM_Selectable((ISelectable)item);
        }

        protected override object UnwrapItem(VM_Selectable item)
        {
            return item.Object;
        }

        protected virtual void NotifySelectionPropertiesChanged()
        {
            // Raises only the two flags that depend on the count; the selector-related flags
            // change only when Selection is assigned.
            OnPropertyChanged(nameof(CanDeleteItem));
            OnPropertyChanged(nameof(IsSelectionComplete));
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request.
        /// </summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        protected override void Cancel(IShell shell)
        {
            base.Cancel(shell);

            // Called with a null context, so an override of OnNavigatedFrom must accept a null
            // argument.
            OnNavigatedFrom(null);
        }

        protected override void Validate(IShell shell)
        {
            // The previous value is saved so that the finally block restores it even if Store
            // throws.
            bool monitorCollectionChanges = MonitorCollectionChanges;

            try
            {
                MonitorCollectionChanges = false;

                // Stores the unwrapped items with true as the second argument; unlike Select, this
                // has no guard, so a null Selection throws here.
                Selection.Store(Items.Select(s => s.Object).ToList(), true);
            }
            finally
            {
                MonitorCollectionChanges = monitorCollectionChanges;
            }

            // Runs only after Store succeeds, because an exception from Store skips both this call
            // and OnNavigatedFrom.
            base.Validate(shell);

            OnNavigatedFrom(null);
        }
    }
}
