/*
 * Picks the WPF data template for each component browser item: component-template view models get
 * their own template resource, and every other item gets the plain component template, both looked
 * up from the container element.
 */
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser
{
	public class ComponentTemplateSelector : DataTemplateSelector
	{
		#region Singleton
		private static ComponentTemplateSelector _instance;
		/// <summary>
		/// Created on first read and reused on later reads.
		/// </summary>
		public static ComponentTemplateSelector Instance =>
			_instance ??= new();
		#endregion

		#region Methods
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var element = container as FrameworkElement;
			// Without a FrameworkElement there is nothing to call FindResource on, so no template
			// is returned.
			if (element == null)
				return null;

			if (item is VM_GrasshopperComponentTemplate)
				return element.FindResource("TMPL_GrasshopperComponentTemplate") as DataTemplate;

			// FindResource searches the element's resource scope upward and throws if the key is
			// not found.
			return element.FindResource("TMPL_GrasshopperComponent") as DataTemplate;
		}
		#endregion
	}
}
