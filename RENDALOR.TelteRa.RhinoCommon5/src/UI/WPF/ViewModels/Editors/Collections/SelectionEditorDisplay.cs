/*
 * Supplies viewport feedback for a selection editor. The selection it reports is read from the
 * editor's items each time it is enumerated, so it follows the editor without copying. Each item
 * read through GetObject sets its object's hover flag by comparing it with the editor's selected
 * item. After objects are drawn, the parent identities of a RhinoSelector are looked up in the
 * active document and drawn in a medium color.
 */
using System.Collections.Generic;
using System.Linq;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.UI.Interactivity.Selections;
using RENDALOR.UI.WPF.ViewModels.Editors.Collections;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Collections
{
    /// <summary>Represents display behavior for <see cref="VM_SelectionEditor"/>.</summary>
    public class SelectionEditorDisplay : SelectionDisplay
    {
        /// <summary>Initializes a new instance of the <see cref="SelectionEditorDisplay"/> class.</summary>
        /// <param name="selectionEditor">The selection editor.</param>
        public SelectionEditorDisplay(VM_SelectionEditor selectionEditor)
            : base
            (
                null,
                null,
                null,
                false
            )
        {
            SelectionEditor = selectionEditor;
        }

        /// <summary>Gets the <see cref="VM_SelectionEditor"/>.</summary>
        protected VM_SelectionEditor SelectionEditor { get; }

        /// <summary>Gets the selection.</summary>
        public override IEnumerable<ISelectable> Selection
            => SelectionEditor?.Items?.Select(i => GetObject(i));

        /// <summary>Draws post object behavior.</summary>
        protected override void PostDrawObjects(Rhino.Display.DrawEventArgs e)
        {
            // Only a RhinoSelector has parent identities, so any other selector type, or a missing
            // editor, ends drawing here.
            var selector = SelectionEditor?.Selector as RhinoSelector;

            if (selector == null)
            {
                return;
            }

            // Parents are drawn only when ShowParents is on and the selector actually holds
            // identities.
            if (ShowParents && selector.ParentIdentities != null)
            {
                var doc = Rhino.RhinoDoc.ActiveDoc;
                var color = RENDALOR.UI.Display.DisplaySettings.Current.MediumColor;
                var material = RhinoDisplaySettings.Current.DefaultMaterial;

                foreach (var id in selector.ParentIdentities)
                {
                    // An id that no longer resolves in the document yields null and is skipped.
                    var obj = doc.Objects.Find(id);

                    if (obj != null)
                    {
                        DisplayHelpers.Draw(e.Display, obj.Geometry, false, null, null, null, null, color, material, true, false);
                    }
                }
            }
        }

        private ISelectable GetObject(VM_Selectable i)
        {
            // Null items stay in Selection as null entries rather than being filtered out.
            if (i == null)
            {
                return null;
            }

            var obj = i.Object;

            if (obj != null)
            {
                // Hover is recomputed on every enumeration of Selection, so a new selected item
                // shows on the next read.
                obj.IsHovered = object.Equals(SelectionEditor.SelectedItem, i);
            }

            return obj;
        }
    }
}
