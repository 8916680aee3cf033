/*
 * Gives a property-grid category its sort position from the selected object's
 * CategoryOrderAttribute whose CategoryValue equals the name; empty names and unmatched categories
 * get int.MaxValue and so sort last.
 */
using System.Linq;
using System.ComponentModel;

using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;



namespace RENDALOR.UI.WPF.Controls.PropertyGrid
{
	public class Patches
	{
		public static int GetCategoryOrder(object selectedObject, string category)
		{
			if(string.IsNullOrEmpty(category))
			{
				return int.MaxValue;
			}

			var attribute = TypeDescriptor.GetAttributes(selectedObject)
											?.OfType<CategoryOrderAttribute>()
											?.FirstOrDefault(a => Equals(a.CategoryValue, category));

			return attribute?.Order ?? int.MaxValue;
		}
	}
}
