/*
 * Code-behind for a property-grid editor view: the constructor only loads the XAML-defined layout,
 * and the class adds nothing else to PropertyEditor.
 */
using System.Windows;
using System.Windows.Controls;
using RENDALOR.Alerts;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;


namespace RENDALOR.UI.WPF.Views.Editors.Collections {
public partial class V_Selection : PropertyEditor {

  #region Construction ∔

  public V_Selection() {
    this.InitializeComponent(); }

  #endregion
  }
}
