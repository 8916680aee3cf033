/*
 * A property editor whose value is picked from a catalog rather than parsed from text, since Parse
 * always returns null. When the extended editor shown is a catalog, it subscribes to that
 * catalog's selection. On the first selection it stores the selected instance and closes the
 * extended editor's shell.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.UI.Shells;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using RENDALOR.UI.WPF.ViewModels.Editors.Catalogs;
namespace RENDALOR.UI.WPF.ViewModels.Editors.Catalogs
{
	public class VM_Cataloguable : VM_PropertyEditorBase
	{
		public VM_Cataloguable() {}
		public override bool IsExtensible => true;

		public override object Parse(string input) => null;

		#region Bindings

		private VM_Catalog _catalog;

		#endregion

		#region Commands

		protected override void ShowExtendedEditor(IShell shell)
		{
			base.ShowExtendedEditor(shell);

			if (ExtendedEditor is VM_Catalog catalog)
			{
				_catalog = catalog;
				_catalog.ItemSelected += OnItemSelected;
			}
		}

		private void OnItemSelected(object sender, CatalogItemSelectionArguments e)
		{
			// Unsubscribing first means a later selection is ignored until the editor is shown
			// again.
			_catalog.ItemSelected -= OnItemSelected;
			SetValue(_catalog.SelectedInstance);
			((SM_Base)ExtendedEditorShell.DataContext).CloseCommand.Execute(ExtendedEditorShell);
		}

		#endregion
	}
}
