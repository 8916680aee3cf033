// Stand-in for GongSolutions.Wpf.DragDrop's DefaultDragHandler and DefaultDropHandler.
using System.Collections;
using System.Linq;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Drags the source item, to be copied or moved.
    /// </summary>
    public class DefaultDragHandler : IDragSource
    {
        public virtual void StartDrag(IDragInfo dragInfo)
        {
            dragInfo.Data = dragInfo.SourceItem;
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }

        public virtual bool CanStartDrag(IDragInfo dragInfo)
        {
            return true;
        }

        public virtual void Dropped(IDropInfo dropInfo)
        {
        }

        public virtual void DragCancelled()
        {
        }
    }

    /// <summary>
    /// Accepts data that fits the target list and inserts it at the drop position, moving it when it
    /// comes from the same list.
    /// </summary>
    public class DefaultDropHandler : IDropTarget
    {
        public virtual void DragOver(IDropInfo dropInfo)
        {
            if (CanAcceptData(dropInfo))
            {
                dropInfo.Effects = ReferenceEquals(dropInfo.DragInfo?.SourceCollection, dropInfo.TargetCollection) ? DragDropEffects.Move : DragDropEffects.Copy;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        public virtual void Drop(IDropInfo dropInfo)
        {
            if (!CanAcceptData(dropInfo))
                return;

            var destinationList = (IList)dropInfo.TargetCollection;
            var insertIndex = dropInfo.InsertIndex;
            var data = dropInfo.Data;

            if (ReferenceEquals(dropInfo.DragInfo?.SourceCollection, dropInfo.TargetCollection))
            {
                var sourceIndex = destinationList.IndexOf(data);
                if (sourceIndex >= 0)
                {
                    destinationList.RemoveAt(sourceIndex);
                    if (sourceIndex < insertIndex)
                        insertIndex--;
                }
            }

            if (insertIndex < 0 || insertIndex > destinationList.Count)
                insertIndex = destinationList.Count;
            destinationList.Insert(insertIndex, data);
        }

        protected static bool CanAcceptData(IDropInfo dropInfo)
        {
            if (dropInfo?.Data == null || !(dropInfo.TargetCollection is IList list) || list.IsReadOnly || list.IsFixedSize)
                return false;

            var itemType = list.GetType().GetInterfaces()
                               .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                               .Select(i => i.GetGenericArguments()[0])
                               .FirstOrDefault();
            return itemType == null || itemType.IsInstanceOfType(dropInfo.Data);
        }
    }
}
