/*
 * Looks up an editor template in UIClient.EditorRegister by the item's runtime type, and gives
 * null when the register is missing or the result is not a DataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.UI.WPF.ViewModels.Editors
{
    public class EditorTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) =>
            UIClient.EditorRegister?.GetTemplate(item?.GetType()) as DataTemplate;
    }
}
