/*
 * Chooses a DataTemplate from resources keyed by the item's runtime type, or failing that by one
 * of its interfaces. The first DataTemplate found is used, and otherwise the base selector
 * decides.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Controls;

public sealed class InterfaceTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item != null)
        {
            if (container is FrameworkElement element)
            {
                var t = item.GetType();
                // Plain object instances skip the lookup.
                if (t != typeof(object))
                {
                    // The concrete type is tried before any interface; the interfaces are tried in
                    // whatever order GetInterfaces returns them.
                    var result = Enumerable.Repeat(t, 1)
                                 .Concat(t.GetInterfaces())
                                 .Select(t => new DataTemplateKey(t))
                                 .Select(element.TryFindResource)
                                 .OfType<DataTemplate>()
                                 .FirstOrDefault();
                    return result ?? base.SelectTemplate(item, container);
                }
            }
        }
        return base.SelectTemplate(item, container);
    }
}
