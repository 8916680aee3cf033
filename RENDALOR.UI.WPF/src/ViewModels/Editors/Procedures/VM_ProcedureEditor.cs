/*
 * Edits a procedure as a tree of VM_ActionProxy nodes. Wrap turns the procedure's root into a
 * hidden Root proxy and lists its children, while WrapItem and UnwrapItem convert between model
 * objects and proxies. New entries come from a factory that opens a procedure catalog shell as a
 * dialog, records the builder type chosen through the ItemSelected handler, and attaches the new
 * proxy under the nearest ancestor that accepts children. Add, remove, move and duplicate all work
 * on the selected item's parent Children list, and changes of selection or order re-raise the Can*
 * flags.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using RENDALOR.Helpers;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Builders;
using static RENDALOR.UI.WPF.Runtime.UIClient;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using RENDALOR.UI.WPF.ViewModels.Catalogs.Procedures;
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures
{
    public class VM_ProcedureEditor : VM_CollectionEditorBase<VM_ActionProxy>
    {
        private RENDALOR.Procedures.Procedure _procedure;
        private VM_ActionProxy _root;
        /// <summary>
        /// Created on first use and reused for every later catalog selection.
        /// </summary>
        private UI.Shells.IShell _shell;
        /// <summary>
        /// Set by OnActionTypeSelected while the catalog dialog is open, and stays null when
        /// nothing is chosen.
        /// </summary>
        private Type _builderType;

        private readonly Type _actionProxyType = typeof(VM_ActionProxy);

        public VM_ProcedureEditor()
        {
            ClearFocusCommand = new DelegateCommand(
                () =>
                {
                    Keyboard.ClearFocus();
                    // After focus is cleared, SelectedItem is announced again so bound controls
                    // read it anew.
                    OnPropertyChanged(nameof(SelectedItem));
                });

            ParseAliasCommand = new DelegateCommand<string>(
               (alias) =>
               {
                   var item = SelectedItem;
                   item.Alias = alias;
                   // Reassigning the same item and refreshing the view make the list show the
                   // changed alias.
                   SelectedItem = item;
                   ItemsView.Refresh();
                   Keyboard.ClearFocus();
               });

            MoveSelectionUpCommand = new DelegateCommand(MoveSelectionUp);
            MoveSelectionDownCommand = new DelegateCommand(MoveSelectionDown);
            DuplicateSelectionCommand = new DelegateCommand(DuplicateSelection);
        }

        #region Properties

        protected RENDALOR.Procedures.Procedure Procedure
        {
            get => _procedure;
            private set
            {
                if (!Equals(_procedure, value))
                {
                    _procedure = value;
                    OnPropertyChanged(nameof(Procedure));
                }
            }
        }

        protected VM_ActionProxy Root
        {
            get => _root;
            private set
            {
                if (!Equals(_root, value))
                {
                    _root = value;
                    OnPropertyChanged(nameof(Root));
                }
            }
        }

        #endregion

        #region Commands

        public ICommand ClearFocusCommand { get; }
        public ICommand ParseAliasCommand { get; }
        public ICommand MoveSelectionUpCommand { get; }
        public ICommand MoveSelectionDownCommand { get; }
        public ICommand DuplicateSelectionCommand { get; }

        #endregion

        #region VM_EditorBase Implementation

        public override bool IsCollectionEditable => ItemsView != null;

        public override bool CanDeleteItem => IsCollectionEditable && SelectedItem != null;

        /// <summary>
        /// A missing selection or parent falls back to index 0, so the flag is false, and only
        /// items after the first sibling can move up.
        /// </summary>
        public virtual bool CanMoveSelectionUp => IsCollectionEditable && (SelectedItem?.Parent?.Children.IndexOf(SelectedItem) ?? 0) > 0;

        /// <summary>
        /// With three siblings, index 1 gives 1 &lt; 2 and can move down, but index 2 cannot, and
        /// with no selection both sides fall back to 0.
        /// </summary>
        public virtual bool CanMoveSelectionDown => IsCollectionEditable && (SelectedItem?.Parent?.Children.IndexOf(SelectedItem) ?? 0) < (SelectedItem?.Parent?.Children.Count - 1 ?? 0);

        public virtual bool CanDuplicateSelection => IsCollectionEditable && SelectedItem != null;

        protected override void OnEditedObjectSet()
        {
            // Assigned before the base call because Wrap and WrapItem read Procedure.
            Procedure = EditedObject as RENDALOR.Procedures.Procedure;
            base.OnEditedObjectSet();
        }

        protected override void OnSelectedItemChanged()
        {
            // Keeps the view's current item in step with the selection.
            ItemsView.MoveCurrentTo(SelectedItem);
            base.OnSelectedItemChanged();
            OnPropertyChanged(nameof(CanDuplicateSelection));
            OnPropertyChanged(nameof(CanDeleteItem));
            // The move flags depend on the selection's position, so they are refreshed as well.
            OnItemMoved();
        }

        protected override void Wrap()
        {
            if (Procedure != null)
            {
                ItemType = _actionProxyType;
                // The procedure's root becomes the hidden Root proxy, and its children, not the
                // root, form the top-level list.
                Root = WrapItem(Procedure.Root);
                Items = Root.Children;
                ItemsView = (ListCollectionView) CollectionViewSource.GetDefaultView(Items);
            }
            else
            {
                ItemType = null;
                Items = null;
                ItemsView = null;
            }
        }

        protected override VM_ActionProxy WrapItem(object item)
        {
            if (Procedure != null)
            {
                // Builders are wrapped without the procedure and actions with it, while any other
                // object, or any object while no procedure is set, goes to the base.
                if (item is RENDALOR.Procedures.Builders.ProcedureBuilder builder)
                    return new VM_ActionProxy(null, builder);

                if (item is RENDALOR.Procedures.Actions.Action action)
                    return new VM_ActionProxy(null, action, Procedure);
            }

            return base.WrapItem(item);
        }

        protected override object UnwrapItem(VM_ActionProxy item)
        {
            // Returns the model object behind a proxy, so nested editors receive the action or
            // builder itself rather than the proxy.
            if (item != null)
                return !item.IsBuilder ? (object) item.Action : (object) item.Builder;

            return null;
        }

        protected override void InitializeNestedEditor(object edited)
        {
            base.InitializeNestedEditor(UnwrapItem((VM_ActionProxy)edited));
        }

        #endregion

        #region Constructor Implementation

        protected override Func<object> GetConstructor()
        {
            return () =>
            {
                // Cleared first so that a dialog closed without a choice returns null and builds
                // no item.
                _builderType = null;
                SelectProcedureBuilderFromCatalog();

                if (_builderType == null)
                    return null;

                // Walks up from the selection, or from Root when nothing is selected, to the first
                // node that accepts children, and that node becomes the new proxy's parent.
                var parent = SelectedItem ?? Root;
                VM_ActionProxy selectParent = null;

                while (selectParent == null)
                {
                    if (parent.AcceptsChildren)
                        selectParent = parent;
                    else
                        parent = parent.Parent;
                }

                return new VM_ActionProxy(selectParent, (ProcedureBuilder)New.Instance(_builderType));
            };
        }

        private void SelectProcedureBuilderFromCatalog()
        {
            // The catalog shell is opened only once and then cached in _shell.
            if (_shell == null)
            {
                _shell = (WPF.Shells.Shell)ShellService.Show(
                    "ProcedureCatalog",
                    dialog: false,
                    title: "ProcedureCatalog".ApplyStringConvention(StringConvention.Start).ToStartCase());
            }

            var catalog = (VM_Catalog) _shell.GetRegionViewModel("Content");
            // Detaching first keeps exactly one subscription, and the handler is detached again
            // once ShowDialog returns.
            catalog.ItemSelected -= OnActionTypeSelected;
            catalog.ItemSelected += OnActionTypeSelected;
            _shell.ShowDialog();
            catalog.ItemSelected -= OnActionTypeSelected;
        }

        private void OnActionTypeSelected(object o, CatalogItemSelectionArguments e)
        {
            var catalog = (VM_ProcedureCatalog) o;
            // GetConstructor later instantiates the runtime type of the selected catalog instance.
            _builderType = catalog.SelectedInstance.GetType();

            _shell.MimicParentState = true;
            // The shell is hidden rather than disposed, so the cached _shell can be shown again.
            _shell.Hide();
        }

        #endregion

        #region ItemCollection Maintenance Methods

        protected override void AddItem(VM_ActionProxy item)
        {
            // Inserts into the parent chosen by the constructor, right after the selected item
            // when that item is a sibling.
            var children = item.Parent.Children;
            if (SelectedItem == null)
            {
                children.Add(item);
            }
            else
            {
                // When the selection is the parent itself, IndexOf gives -1. With two children, -1
                // < 1 so the index becomes 0 and the item goes first. With no children the item is
                // added, which also puts it first.
                var index = children.IndexOf(SelectedItem);

                if (index < children.Count - 1)
                {
                    index++;
                    children.Insert(index, item);
                }
                else
                {
                    children.Add(item);
                }
            }

            // The new item becomes the selection.
            SelectedItem = item;
        }

        protected override void RemoveIndex(int? itemIndex)
        {
            // itemIndex is not used, and removal always targets the selected item within its
            // parent's children.
            var index = SelectedItem.Parent.Children.IndexOf(SelectedItem);
            SelectedItem.Parent.Children.RemoveAt(index);
            // Selects the next sibling, or the new last one if the removed item was last. Example:
            // removing index 2 of 3 selects index 1. With no siblings left, the parent is
            // selected, unless it is the hidden root, in which case nothing is selected.
            SelectedItem = SelectedItem.Parent.Children.Count > 0
                ? SelectedItem.Parent.Children[index >= SelectedItem.Parent.Children.Count ? SelectedItem.Parent.Children.Count - 1 : index]
                : (SelectedItem.Parent == Root ? null : SelectedItem.Parent);
        }

        protected virtual void MoveSelectionUp()
        {
            // Reorders within the same parent, and then the move flags are raised again since the
            // position changed.
            SelectedItem.Parent.Children.MoveItemUp(SelectedItem);
            OnItemMoved();
        }

        protected virtual void MoveSelectionDown()
        {
            SelectedItem.Parent.Children.MoveItemDown(SelectedItem);
            OnItemMoved();
        }

        private void OnItemMoved()
        {
            OnPropertyChanged(nameof(CanMoveSelectionDown));
            OnPropertyChanged(nameof(CanMoveSelectionUp));
        }

        protected virtual void DuplicateSelection()
        {
            // The copy goes directly after the original and becomes the selection, so copying
            // index 1 of three siblings puts the copy at index 2.
            var clone = SelectedItem.Clone();

            var index = SelectedItem.Parent.Children.IndexOf(SelectedItem);
            if (index < SelectedItem.Parent.Children.Count - 1)
                SelectedItem.Parent.Children.Insert(index + 1, clone);
            else
                SelectedItem.Parent.Children.Add(clone);

            SelectedItem = clone;
        }

        #endregion
    }
}
