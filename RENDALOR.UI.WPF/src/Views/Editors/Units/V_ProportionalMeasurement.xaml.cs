/*
 * Code-behind for a property-grid editor view; its PropertyEditor attribute ties it to
 * IProportionalMeasurement values, and its content comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.Units;

namespace RENDALOR.UI.WPF.Views.Editors.Units
{
  using RENDALOR.UI.Attributes;

  [PropertyEditor(typeof(IProportionalMeasurement))]
  public partial class V_ProportionalMeasurement : RENDALOR.UI.WPF.Controls.PropertyGrid.PropertyEditor
  {
    public V_ProportionalMeasurement()
    {
      InitializeComponent();
    }
  }
}
