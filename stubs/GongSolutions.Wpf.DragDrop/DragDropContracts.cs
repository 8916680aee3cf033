// Stand-in for GongSolutions.Wpf.DragDrop's contracts (IDragInfo, IDropInfo, IDragSource, IDropTarget).
using System;
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// What is dragged and where it comes from.
    /// </summary>
    public interface IDragInfo
    {
        object Data { get; set; }

        DragDropEffects Effects { get; set; }

        object SourceItem { get; }

        IEnumerable SourceCollection { get; }

        int SourceIndex { get; }

        UIElement VisualSource { get; }
    }

    /// <summary>
    /// Where the dragged data is over or dropped, and how the target answers.
    /// </summary>
    public interface IDropInfo
    {
        object Data { get; }

        IDragInfo DragInfo { get; }

        object TargetItem { get; }

        IEnumerable TargetCollection { get; }

        int InsertIndex { get; }

        UIElement VisualTarget { get; }

        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }
    }

    public interface IDragSource
    {
        void StartDrag(IDragInfo dragInfo);

        bool CanStartDrag(IDragInfo dragInfo);

        void Dropped(IDropInfo dropInfo);

        void DragCancelled();
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }
}
