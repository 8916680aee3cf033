/*
 * Empty view model for the preset manager: the Navigation attribute names V_PresetManager as its
 * view, and it adds nothing to VM_Base.
 */
using System;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;
using RENDALOR.UI.WPF.Views.Editors;
using RENDALOR.UI.WPF.Views.Editors.Collections;


namespace RENDALOR.UI.WPF.ViewModels.Editors {
[Navigation(nameof(V_PresetManager))]
public class VM_PresetManager : VM_Base {

  #region Construction ∔

  public VM_PresetManager() { }

  #endregion
  }
}
