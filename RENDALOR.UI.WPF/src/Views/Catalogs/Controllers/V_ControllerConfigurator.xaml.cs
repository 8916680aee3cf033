/*
 * User control registered as the configurator for controllers under the "ControllerConfigurator"
 * navigation key; construction only runs the XAML-generated InitializeComponent.
 */
using RENDALOR.UI.Attributes;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics.CodeAnalysis;

namespace RENDALOR.UI.WPF.Views.Catalogs.Controllers;

[Configurator(typeof(RENDALOR.Control.Controller))]
[Navigation("ControllerConfigurator")]
public partial class V_ControllerConfigurator : UserControl {
	public V_ControllerConfigurator() => InitializeComponent();
}
