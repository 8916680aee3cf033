/*
 * Code-behind for a WPF user control whose content is declared in its XAML.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Editors.Units
{
  public partial class V_UnitSelector : UserControl
  {
    public V_UnitSelector()
    {
      InitializeComponent();
    }
  }
}
