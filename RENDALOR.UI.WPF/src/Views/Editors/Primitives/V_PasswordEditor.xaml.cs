/*
 * Declares a WPF view marked with the Editor attribute for SecureString, the same type V_Password
 * registers through PropertyEditor.
 */
using System.CodeDom.Compiler;
using System.Security;
using System.Windows;
using System.Windows.Markup;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
	[Editor(typeof(SecureString))]
	public partial class V_PasswordEditor
	{
		public V_PasswordEditor()
		{
			this.InitializeComponent();
		}
	}
}
