using System.Linq;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.UI.Display;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.ViewModels.Editors;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors
{
    /// <summary>
    /// What the editors that take their value from a pick in the Rhino document share: picking,
    /// turning the pick into the edited value, and showing their display.
    /// </summary>
    public static class SelectableEditorHelpers
    {
        /// <summary>
        /// A value that came from the pick keeps the link to the picked object; a value set any other
        /// way ends it. The display is redrawn for the new value (the plane of a frame, when given).
        /// </summary>
        public static void OnEditedObjectSet(IRhinoSelectableEditor editor, Plane? plane = null)
        {
            if (editor.WasItemJustSelected)
                editor.WasItemJustSelected = false;
            else
                editor.Selection?.Clear();

            editor.Display?.Refresh();
        }

        /// <summary>
        /// Lets the user pick in the document with the editor's active selector; the first pick the
        /// editor can convert becomes the edited value.
        /// </summary>
        public static void SelectHelper(IRhinoSelectableEditor editor, IShell shell)
        {
            var selector = editor.Selection?.ActiveSelector;
            if (selector == null) return;

            var picked = selector.Select();
            if (picked == null) return;

            editor.Selection.Clear();
            foreach (var item in picked.OfType<IRhinoSelectable>())
                editor.Selection.Add(item);
            TryConvertSelectionHelper(editor);
        }

        /// <summary>
        /// Converts the first selected item; nothing changes when there is none or it can't be
        /// converted.
        /// </summary>
        public static bool TryConvertSelectionHelper(IRhinoSelectableEditor editor)
        {
            var selected = editor.Selection?.FirstOrDefault();
            if (selected == null || !editor.TryConvertSelection(selected, out var converted)) return false;

            editor.WasItemJustSelected = true;
            ((VM_EditorBase)editor).EditedObject = converted;
            return true;
        }

        /// <summary>
        /// Shows or hides the provider's display (made on first use) and its gumballs. The parent
        /// editor gets the opposite state, the nested editor the same one.
        /// </summary>
        public static void ToggleDisplayHelper(IAlternateDisplayProvider provider, bool enable, bool propagateToParent = true, bool propagateToChild = true, bool refresh = true)
        {
            if (provider.Display == null) provider.InitializeDisplay();
            if (provider.Display == null) return;

            var editor = provider as VM_EditorBase;
            if (propagateToParent && editor?.ParentEditor is IAlternateDisplayProvider parent)
                parent.ToggleDisplay(!enable, true, false, refresh);
            if (propagateToChild && editor?.NestedEditor is IAlternateDisplayProvider child)
                child.ToggleDisplay(enable, false, true, refresh);

            (provider as IRhinoSelectableEditor)?.Gumballs?.ToggleGumballs(enable);
            provider.Display.Enabled = enable;
            if (refresh) provider.Display.Refresh();
        }
    }
}
