// Stand-in for AvalonDock's Xceed.Wpf.AvalonDock.Layout content types.
namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Content of a docking layout, with its title.
    /// </summary>
    public abstract class LayoutContent
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }

    /// <summary>
    /// Content shown in an anchorable (tool) pane.
    /// </summary>
    public class LayoutAnchorable : LayoutContent
    {
    }
}
