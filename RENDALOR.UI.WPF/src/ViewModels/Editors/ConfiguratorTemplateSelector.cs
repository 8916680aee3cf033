/*
 * Picks the WPF data template for a configurator item. Items that are not VM_ConfiguratorBase are
 * looked up by their own type in the configurator register, while configurator view models are
 * first mapped by name to a content type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RENDALOR.Runtime;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Catalogs;

namespace RENDALOR.UI.WPF.ViewModels.Editors
{
    public class ConfiguratorTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(Object item, DependencyObject container) 
        {
            if (item == null)
                return null;

            var type = item.GetType();
            if (!(item is VM_ConfiguratorBase))
                return UIClient.ConfiguratorRegister?.GetTemplate(type) as DataTemplate;

            // Example: VM_LightConfigurator becomes Light, and ILight is tried if Content finds no
            // Light; if neither is found, no template is returned.
            type = Client.Instance.Content.Find(type.Name.Replace("VM_", "").Replace("Configurator", ""))
                ?? Client.Instance.Content.Find("I" + type.Name.Replace("VM_", "").Replace("Configurator", ""));
            return type != null ? UIClient.ConfiguratorRegister?.GetTemplate(type) as DataTemplate : null;
        }
    }
}
