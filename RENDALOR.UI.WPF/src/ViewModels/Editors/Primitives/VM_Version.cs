/*
 * Parses version property text into the catalog Version type through TryParse. Text that TryParse
 * rejects yields null instead of an exception.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Regions;
using Unity;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using RENDALOR.Catalogs;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    public class VM_Version : VM_String
    {
        public override object Parse(string input)
        {
            if (RENDALOR.Catalogs.Version.TryParse(input, out RENDALOR.Catalogs.Version version))
            {
                return version;
            }
            return null;
        }
    }
}
