/*
 * Declares a WPF view marked with the Editor attribute for Object and a Navigation attribute
 * carrying the key ObjectEditor. Its layout comes from the paired XAML.
 */
using System;

using Prism.Logging;
using RENDALOR.UI.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Converters;
using System.Windows;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
	[Editor( typeof( Object ) ), Navigation( "ObjectEditor" )]
	public partial class V_ObjectEditor
	{
		public V_ObjectEditor()
		{
			this.InitializeComponent();
		}
	}
}
