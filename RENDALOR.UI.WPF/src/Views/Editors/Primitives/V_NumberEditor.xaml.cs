/*
 * UserControl editor for numbers; its constructor only loads the XAML layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives {	
	[Editor (nameof (GetNumericTypes))]
	public partial class V_NumberEditor : UserControl {		
		public V_NumberEditor () {
			InitializeComponent ();
		}

		/// <summary>
		/// The Editor attribute names this method, which hands back V_Number.GetNumericTypes's
		/// array directly, so both share one type list.
		/// </summary>
		public static Type[] GetNumericTypes () { return V_Number.GetNumericTypes (); }
	}
}
