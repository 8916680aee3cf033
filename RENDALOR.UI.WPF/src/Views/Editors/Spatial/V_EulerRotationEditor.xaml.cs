/*
 * Code-behind for a WPF user control whose content is declared entirely in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

using GongSolutions.Wpf.DragDrop;

using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace RENDALOR.UI.WPF.Views.Editors.Spatial
{
  public partial class V_EulerRotationEditor : UserControl
  {
    public V_EulerRotationEditor()
    {
      // Loads the XAML content, so named elements can be used only after this returns.
      InitializeComponent();
    }
  }
}
