/*
 * Code-behind for a WPF user control; its constructor does nothing beyond loading the content
 * declared in the paired XAML.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Editors
{
  /// <summary>
  /// Interaction logic for V_EditorToolbar.xaml
  /// </summary>
  public partial class V_EditorToolbar : UserControl
  {
    #region Construction and Destruction

    public V_EditorToolbar()
    {
      InitializeComponent();
    }

    #endregion Construction and Destruction
  }
}
