/*
 * Code-behind for a property-grid editor view; its PropertyEditor attribute ties it to
 * IMeasurement values, and its content comes from XAML.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.Units;

namespace RENDALOR.UI.WPF.Views.Editors.Units
{
  using RENDALOR.UI.Attributes;

  [PropertyEditor(typeof(IMeasurement))]
  public partial class V_Measurement : RENDALOR.UI.WPF.Controls.PropertyGrid.PropertyEditor
  {
    public V_Measurement()
    {
      InitializeComponent();
    }
  }
}
