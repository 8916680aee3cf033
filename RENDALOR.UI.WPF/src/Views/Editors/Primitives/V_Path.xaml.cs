/*
 * One property editor tagged for FileInfo, DirectoryInfo and Uri; its constructor only loads the
 * XAML layout.
 */
using System;
using System.IO;
using System.Windows;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives {
	[PropertyEditor (typeof(FileInfo), typeof(DirectoryInfo), typeof(Uri))]
	public partial class V_Path : PropertyEditor {
		public V_Path () {
			InitializeComponent ();
		}
	}
}
