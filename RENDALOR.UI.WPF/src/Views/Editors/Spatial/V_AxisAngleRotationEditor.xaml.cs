/*
 * Code-behind for a WPF user control whose content is declared entirely in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

using GongSolutions.Wpf.DragDrop;

using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace RENDALOR.UI.WPF.Views.Editors.Spatial
{
  public partial class V_AxisAngleRotationEditor : UserControl
  {
    public V_AxisAngleRotationEditor()
    {
      // Builds the visual tree from the XAML, so named elements exist only after this call.
      InitializeComponent();
    }
  }
}
