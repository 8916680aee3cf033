/*
 * Keeps the collection editor's current item on the element just dropped. The base handler first
 * moves the item within the collection, and then the items view's current position is moved to the
 * item's new index.
 */
using GongSolutions.Wpf.DragDrop;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using RENDALOR.UI.WPF.ViewModels;
using MenuItem = System.Windows.Controls.MenuItem;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Collections
{
    public class CollectionDropHandler : DefaultDropHandler
    {
        public CollectionDropHandler(VM_CollectionEditor collectionEditor)
        {
            CollectionEditor = collectionEditor;
        }
        
        protected VM_CollectionEditor CollectionEditor { get; }

        public override void Drop(IDropInfo dropInfo)
        {
            base.Drop(dropInfo);

            if (dropInfo.Data.GetType().IsClass)
            {
                CollectionEditor.ItemsView.MoveCurrentTo(dropInfo.Data);
                // When an item moves downward, removing it from its old slot shifts the later
                // items up by one. For example, source 1 and insert index 4 give position 3, while
                // a drop at index 0 stays at 0.
                int index = (dropInfo.DragInfo.SourceIndex < dropInfo.InsertIndex) ? 1 : 0;
                CollectionEditor.ItemsView.MoveCurrentToPosition(dropInfo.InsertIndex > 0 ? (dropInfo.InsertIndex - index) : 0);
                CollectionEditor.ItemsView.Refresh();
            }
        }
    }
}
