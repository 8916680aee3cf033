/*
 * Code-behind for the preset manager view, tagged "PresetManager" for navigation: the constructor
 * only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.ViewModels.Editors;


namespace RENDALOR.UI.WPF.Views.Editors {
[Navigation("PresetManager")]
public partial class V_PresetManager : UserControl {

  #region Construction ∔

  public V_PresetManager() {
    this.InitializeComponent(); }

  #endregion 
  }
}
