/*
 * Keeps an editable mirror of a list being edited and gives the UI add, remove and sort commands
 * plus a nested editor for the selected element. Setting EditedObject runs OnEditedObjectSet,
 * which assigns Collection. Wrap then builds Items and ItemsView and sets ItemType, and
 * OnEditedTypeSet picks ItemConstructor, which together with Collection decides
 * IsCollectionEditable. Changes raised by the source list flow into Items through
 * OnEditedCollectionChanged. Edits made in Items reach the source list only when Validate runs.
 * Replacements made by the nested editor are written back into Items through
 * OnNestedEditorPropertyChanged.
 */
using GongSolutions.Wpf.DragDrop;
using RENDALOR.Helpers;
using RENDALOR.UI.WPF.Controls.PropertyGrid;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid;

using static RENDALOR.Helpers.ReflectionHelpers;
using static RENDALOR.UI.WPF.Controls.PropertyGrid.PropertyGridHelpers;
using static RENDALOR.UI.WPF.Runtime.UIClient;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Collections
{
    /// <summary>
    /// T is the element type shown in the editor. WrapItem and UnwrapItem map between source
    /// elements and T; the base versions pass elements through unchanged when they already are a T.
    /// </summary>
    public abstract class VM_CollectionEditorBase<T> : VM_EditorBase, IDisposable, IVM_EditableCollection where T : class
    {
        private ListCollectionView _itemsView;
        private ObservableCollection<T> _items;
        private object _collection;
        private T _selectedItem;
        private Type _itemType;
        /// <summary>
        /// Both monitoring flags start on, so new editors track item property changes and source
        /// list changes by default.
        /// </summary>
        private bool _monitorItemChanges = true;
        private bool _isItemEditable = true;
        private bool _monitorCollectionChanges = true;
        private Func<object> _itemConstructor;
        private ICommand _addItemCommand;
        private ICommand _removeIndexCommand;
        private ICommand _removeItemCommand;
        private ICommand _sortCommand;

        protected VM_CollectionEditorBase()
        {
            // SortCommand is not set here, so CanSort stays false until a subclass assigns one.
            AddItemCommand = new DelegateCommand(AddItem);
            RemoveIndexCommand = new DelegateCommand<int?>(RemoveIndex);
            RemoveItemCommand = new DelegateCommand<T>(RemoveItem);
        }

        public virtual bool IsCollectionEditable
        {
            get
            {
                var collection = Collection as IList;
                // An array is an IList but has a fixed size, so it is never editable here.
                // Validate still writes back to it element by element.
                return collection != null && !collection.IsFixedSize && !collection.IsReadOnly && ItemConstructor != null;
            }
        }

        public virtual bool CanDeleteItem => IsCollectionEditable;

        public virtual bool CanSort => SortCommand != null && (ItemsView?.CanSort ?? false);

        /// <summary>
        /// True both when Items is null and when it has no elements.
        /// </summary>
        public virtual bool IsEmpty => !(Items?.Count > 0);

        public ListCollectionView ItemsView
        {
            get => _itemsView;
            protected set
            {
                if (Equals(_itemsView, value))
                    return;

                _itemsView = value;
                // CanSort reads ItemsView.CanSort, so it must be re-raised whenever the view
                // instance changes.
                OnPropertyChanged(nameof(CanSort));
                OnPropertyChanged(nameof(ItemsView));
            }
        }

        IList IVM_EditableCollection.Items => Items;

        public ObservableCollection<T> Items
        {
            get => _items;
            set
            {
                if (Equals(_items, value))
                    return;

                // The old collection is detached so its later changes no longer drive
                // OnCollectionChanged for this editor.
                if (_items != null)
                    _items.CollectionChanged -= OnCollectionChanged;
                _items = value;
                OnPropertyChanged(nameof(IsEmpty));

                // The same change is raised under the explicitly implemented interface member's
                // full name, for listeners that observe it through IVM_EditableCollection.
                OnPropertyChanged("RENDALOR.UI.WPF.ViewModels.IVM_EditableCollection.Items");
                OnPropertyChanged(nameof(Items));

                if (_items != null)
                {
                    // The handler is detached and then attached, so assigning a collection that
                    // already has the handler never subscribes it twice.
                    _items.CollectionChanged -= OnCollectionChanged;
                    _items.CollectionChanged += OnCollectionChanged;
                }
            }
        }

        protected object Collection
        {
            get => _collection;
            set
            {
                if (Equals(_collection, value))
                    return;

                _collection = value;
                OnPropertyChanged(nameof(IsCollectionEditable));
                OnPropertyChanged(nameof(CanDeleteItem));
                OnPropertyChanged(nameof(Collection));

                // Wrap runs only for a non-null collection, so setting Collection to null keeps
                // the previous Items and ItemsView.
                if (_collection != null)
                    Wrap();
            }
        }

        object IVM_EditableCollection.SelectedItem
        {
            get => SelectedItem;
            set
            {
                // A value that is not a T becomes null, which clears the selection.
                SelectedItem = value as T;
                OnPropertyChanged("RENDALOR.UI.WPF.ViewModels.IVM_EditableCollection.SelectedItem");
            }
        }

        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                // There is no equality guard, so assigning the current item again still
                // reinitializes the nested editor through OnSelectedItemChanged.
                _selectedItem = value;
                OnPropertyChanged("RENDALOR.UI.WPF.ViewModels.IVM_EditableCollection.SelectedItem");
                OnPropertyChanged(nameof(SelectedItem));
                OnSelectedItemChanged();
            }
        }

        public Type ItemType
        {
            get => _itemType;
            protected set
            {
                if (_itemType == value)
                    return;

                _itemType = value;
                OnPropertyChanged(nameof(ItemType));
                // ItemConstructor is recomputed only when the element type actually changes.
                OnEditedTypeSet();
            }
        }

        public virtual Func<object> ItemConstructor
        {
            get => _itemConstructor;
            protected set
            {
                if (Equals(_itemConstructor, value))
                    return;

                _itemConstructor = value;

                OnPropertyChanged(nameof(ItemConstructor));
                OnPropertyChanged(nameof(IsCollectionEditable));
                OnPropertyChanged(nameof(CanDeleteItem));
            }
        }

        public virtual bool IsItemEditable
        {
            get => _isItemEditable;
            set
            {
                if (_isItemEditable == value)
                    return;

                _isItemEditable = value;
                OnPropertyChanged(nameof(IsItemEditable));
            }
        }

        public virtual bool MonitorItemChanges
        {
            get => _monitorItemChanges;
            set
            {
                if (_monitorItemChanges == value)
                    return;

                _monitorItemChanges = value;
                OnPropertyChanged(nameof(MonitorItemChanges));

                // Handlers on the existing items are always detached first and attached again only
                // when monitoring is on, so each item holds at most one subscription.
                if (Items != null)
                    foreach (var item in Items.OfType<INotifyPropertyChanged>())
                    {
                        item.PropertyChanged -= OnItemChanged;
                        if (_monitorItemChanges)
                            item.PropertyChanged += OnItemChanged;
                    }
            }
        }

        public virtual bool MonitorCollectionChanges
        {
            get => _monitorCollectionChanges;
            set
            {
                // This flag gates only OnEditedCollectionChanged. Validate switches it off
                // temporarily so its own writes to the source are not mirrored back.
                if (_monitorCollectionChanges == value)
                    return;

                _monitorCollectionChanges = value;
                OnPropertyChanged(nameof(MonitorCollectionChanges));
            }
        }

        public virtual IDragSource DragHandler { get; } = new DefaultDragHandler();
        /// <summary>
        /// DropHandler is null unless a subclass overrides it.
        /// </summary>
        public virtual IDropTarget DropHandler { get; }       

        public virtual ICommand AddItemCommand
        {
            get => _addItemCommand;
            protected set
            {
                if (Equals(_addItemCommand, value))
                    return;
                _addItemCommand = value;
                OnPropertyChanged(nameof(AddItemCommand));
            }
        }

        public virtual ICommand RemoveIndexCommand
        {
            get => _removeIndexCommand;
            protected set
            {
                if (Equals(_removeIndexCommand, value))
                    return;

                _removeIndexCommand = value;
                OnPropertyChanged(nameof(RemoveIndexCommand));
            }
        }

        public virtual ICommand RemoveItemCommand
        {
            get => _removeItemCommand;
            protected set
            {
                if (Equals(_removeItemCommand, value))
                    return;

                _removeItemCommand = value;
                OnPropertyChanged(nameof(RemoveItemCommand));
            }
        }

        public virtual ICommand SortCommand
        {
            get => _sortCommand;
            protected set
            {
                if (Equals(_sortCommand, value))
                    return;

                _sortCommand = value;
                OnPropertyChanged(nameof(SortCommand));
                OnPropertyChanged(nameof(CanSort));
            }
        }

        protected override void OnEditedObjectSet()
        {
            // The previous source is unsubscribed first, so a list that is no longer edited stops
            // feeding this editor.
            var oldNotify = Collection as INotifyCollectionChanged;
            if (oldNotify != null)
                oldNotify.CollectionChanged -= OnEditedCollectionChanged;
            Collection = EditedObject;
            // Clearing the selection also resets the nested editor through OnSelectedItemChanged.
            SelectedItem = null;

            var newNotify = Collection as INotifyCollectionChanged;
            if (newNotify != null)
            {
                newNotify.CollectionChanged -= OnEditedCollectionChanged;
                newNotify.CollectionChanged += OnEditedCollectionChanged;
            }

            // This is raised explicitly because the Collection setter returns early, without
            // notifying, when the same object is assigned again.
            OnPropertyChanged(nameof(IsCollectionEditable));
        }

        private void OnEditedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!MonitorCollectionChanges)
                return;

            // A Reset rebuilds Items entirely from the source list.
            if (e.Action == NotifyCollectionChangedAction.Reset)
                Wrap();

            // New source elements that wrap to null are skipped. Each one is inserted after the
            // view's current position rather than at its index in the source.
            if (e.NewItems != null)
                foreach (var oldItem in e.NewItems)
                {
                    var wrappedItem = WrapItem(oldItem);
                    if (wrappedItem != null)
                        AddItem(wrappedItem);
                }

            if (e.OldItems != null)
                foreach (var oldItem in e.OldItems)
                {
                    // Each removed source element deletes only the first wrapped item whose
                    // unwrapped value equals it. With duplicates, one removal takes out one copy.
                    var itemToRemove = Items.FirstOrDefault(i => UnwrapItem(i).Equals(oldItem));
                    if (itemToRemove != null)
                        RemoveItem(itemToRemove);
                }

            OnPropertyChanged(nameof(CanDeleteItem));
            OnPropertyChanged(nameof(IsEmpty));
        }

        protected virtual void Wrap()
        {
            if (Collection is IList list)
            {
                ItemType = list.GetItemType(out _);
                // A fresh collection is assigned before filling, so the Items setter has already
                // attached OnCollectionChanged and each Add also passes through it.
                Items = new ObservableCollection<T>();
                foreach (var edited in list)
                    Items.Add(WrapItem(edited));
                // This cast relies on WPF returning a ListCollectionView as the default view of an
                // IList such as ObservableCollection.
                ItemsView = (ListCollectionView)CollectionViewSource.GetDefaultView(Items);
            }
            else
            {
                ItemType = null;
                Items = null;
                ItemsView = null;
            }
        }

        protected virtual void OnEditedTypeSet()
        {
            // ItemConstructor feeds IsCollectionEditable, so an element type with no usable
            // constructor makes the whole collection read-only.
            ItemConstructor = GetConstructor();
        }

        /// <summary>
        /// Objects that are not a T wrap to null; Wrap adds that null, outside additions skip it. Subscribing is
        /// done as detach-then-attach so a second wrap does not double the handler.
        /// </summary>
        protected virtual T WrapItem(object item)
        {
            var wrapped = item as T;
            if (wrapped == null)
                return null;

            if (item is INotifyPropertyChanged inotify)
            {
                inotify.PropertyChanged -= OnItemChanged;
                inotify.PropertyChanged += OnItemChanged;
            }

            return wrapped;
        }

        /// <summary>
        /// Any property change on any item refreshes the whole view, so sorting and filtering pick
        /// up the new values.
        /// </summary>
        protected virtual void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is INotifyPropertyChanged))
                return;

            ItemsView?.Refresh();
        }

        protected virtual object UnwrapItem(T item) => item;

        protected virtual void OnSelectedItemChanged()
        {
            // The nested editor is opened on the raw selected item, and InitializeNestedEditor
            // skips it when IsItemEditable is false.
            InitializeNestedEditor(_selectedItem);
        }

        protected virtual Func<object> GetConstructor()
        {
            if (ItemType == null)
                return null;

            var parameterlessConstructor = ItemType.GetConstructor(Type.EmptyTypes);

            // String is tested before the constructor lookup is used because string has no
            // parameterless constructor. New strings start out empty.
            if (ItemType == typeof(string))
                return () => "";

            if (ItemType.IsValueType)
                return () => New.Instance(ItemType);

            // A reference type with only parameterized constructors falls through to null. For
            // example, a type whose only constructor takes a string leaves AddItemCommand doing
            // nothing.
            if (parameterlessConstructor != null)
                return () => parameterlessConstructor.Invoke(null);
            
            return null;
        }
        protected virtual void AddItem()
        {
            if (!IsCollectionEditable)
                return;
            
            // A constructed object that is not a T is dropped without being added.
            var item = ItemConstructor() as T;
            if (item != null)
                AddItem(item);
        }

        protected virtual void AddItem(T item)
        {
            // The new item goes right after the current position. With 3 items and position -1, it
            // is inserted at index 0. With position 2, it is appended and currentIndex becomes 3.
            // In an empty list, position -1 is not below -1, so the item is added and currentIndex
            // becomes 0.
            var currentIndex = ItemsView.CurrentPosition;
            if (currentIndex < Items.Count - 1)
            {
                currentIndex++;
                Items.Insert(currentIndex, item);
            }
            else
            {
                Items.Add(item);
                currentIndex++;
            }

            // T is a reference type, so this branch is false only for a boxed value held through
            // an object or interface T. In that case the view's current position is moved instead
            // of setting the selection.
            if (item.GetType().IsClass)
                SelectedItem = item;
            else
                ItemsView.MoveCurrentToPosition(currentIndex);
        }
        /// <summary>
        /// The removal goes through the view, so the index is a position in sorted or filtered view
        /// order. The selection is cleared even when the collection is not editable.
        /// </summary>
        protected virtual void RemoveIndex(int? itemIndex)
        {
            if (itemIndex != null)
            {
                if (IsCollectionEditable)
                    ItemsView.RemoveAt(itemIndex.Value);

                SelectedItem = null;
            }
        }

        protected virtual void RemoveItem(T item)
        {
            if (item != null)
                if (IsCollectionEditable)
                {
                    Items.Remove(item);
                    SelectedItem = null;
                }
        }

        /// <summary>
        /// This keeps item property subscriptions in step with Items, including replacements
        /// written by OnNestedEditorPropertyChanged, and removes handlers from items that leave.
        /// </summary>
        protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (MonitorItemChanges)
            {
                if (e.NewItems != null)
                    foreach (var item in e.NewItems.OfType<INotifyPropertyChanged>())
                    {
                        item.PropertyChanged -= OnItemChanged;
                        item.PropertyChanged += OnItemChanged;
                    }

                if (e.OldItems != null)
                    foreach (var item in e.OldItems.OfType<INotifyPropertyChanged>())
                        item.PropertyChanged -= OnItemChanged;
            }

            OnPropertyChanged(nameof(CanDeleteItem));
            OnPropertyChanged(nameof(IsEmpty));
        }

        protected override void InitializeNestedEditor(object edited)
        {
            if (!IsItemEditable)
                return;
            base.InitializeNestedEditor(edited);
        }
        /// <summary>
        /// The first active view in the region gets its own scoped region manager. Its view model
        /// is then looked up in the shell's register, and footers on its DataContext are hidden. If
        /// no view or no editor model is found, NestedEditor is cleared.
        /// </summary>
        protected override void SetNestedEditorContext(Region editorRegion, object edited)
        {
            var scopedView = editorRegion.ActiveViews.FirstOrDefault();
            if (scopedView != null)
            {
                RegionManager.SetScopedRegionManager(scopedView);

                ShellService.ViewModelRegister.TryGetValue(scopedView, out var foundViewModel);

                var editor = foundViewModel as VM_EditorBase;
                if (editor != null)
                {
                    var context = ((FrameworkElement)scopedView).DataContext;
                    if (context is VM_CollectionEditor vce)
                    {
                        vce.ShowFooter = false;
                    }

                    if (context is VM_EditorBase v_editor)
                    {
                        v_editor.ShowFooter = false;
                    }

                    NestedEditor = editor;
                    editor.ParentEditor = this;
                    ((INotifyPropertyChanged)editor).PropertyChanged -= OnNestedEditorPropertyChanged;
                    editor.EditedObject = edited;
                    ((INotifyPropertyChanged)editor).PropertyChanged += OnNestedEditorPropertyChanged;
                    return;
                }
            }

            NestedEditor = null;
        }
        protected override void OnNestedEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var editor = (VM_EditorBase)sender;
            if (e.PropertyName == nameof(editor.EditedObject))
            {
                // If the selected item is still in Items, it is replaced in place. Otherwise a
                // class instance is appended. The selection then follows the new object, which
                // reinitializes the nested editor.
                if (Items.IndexOf(SelectedItem) > -1)
                    Items[Items.IndexOf(SelectedItem)] = (T)editor.EditedObject;
                else if (editor.EditedObject.GetType().IsClass)
                    Items.Add((T)editor.EditedObject);
                SelectedItem = (T)editor.EditedObject;
            }
        }

        public override void Validate()
        {
            if (Collection is IList _list)
            {
                if (_list.IsFixedSize)
                {
                    // A fixed-size list is overwritten index by index in view order, so sorting in
                    // the editor also reorders the source array.
                    for (var i = 0; i < _list.Count; i++)
                        _list[i] = UnwrapItem((T)ItemsView.GetItemAt(i));
                }
                else
                {
                    // Monitoring is turned off so that Clear and Add on the source are not
                    // mirrored back into Items. The finally block restores the previous setting
                    // even if a write throws.
                    var monitor = MonitorCollectionChanges;
                    try
                    {
                        MonitorCollectionChanges = false;
                        _list.Clear();
                        // ToList takes a snapshot of the view before the source list is written
                        // to.
                        foreach (var item in ItemsView.Cast<T>().ToList())
                            _list.Add(UnwrapItem(item));
                    }
                    finally
                    {
                        MonitorCollectionChanges = monitor;
                    }
                }
            }

            base.Validate();
        }

        protected override void Validate(RENDALOR.UI.Shells.IShell shell)
        {
            if (Collection is IList _list)
                if (EditedProperty != null)
                {
                    EditedProperty.GetParent(out PropertyGrid ancestorPropertyGrid, out PropertyItem _);
                    if (ancestorPropertyGrid != null)
                    {
                        // The same list instance is assigned back through the property descriptor
                        // on the parent, so the owning object's setter runs for the edited
                        // property.
                        EditedProperty.PropertyDescriptor.SetValue(ParentPropertyEditor.EditedParent, _list);
                        // The scroll position is saved before Update and restored after it, so the
                        // grid stays where the user was.
                        var scrollPosition = ancestorPropertyGrid.GetScrollPosition();

                        ancestorPropertyGrid.Update();
                        ancestorPropertyGrid.ScrollToPosition(scrollPosition);
                        // The value-changed event carries the same list as both the old and the
                        // new value.
                        ancestorPropertyGrid.RaiseEvent(new PropertyValueChangedEventArgs(PropertyGrid.PropertyValueChangedEvent, EditedProperty, _list, _list));
                    }
                }

            base.Validate(shell);
        }
      

        public override void Dispose()
        {
            // Turning monitoring off detaches OnItemChanged from every current item before base
            // disposal.
            MonitorItemChanges = false;
            base.Dispose();
        }
    }
}
