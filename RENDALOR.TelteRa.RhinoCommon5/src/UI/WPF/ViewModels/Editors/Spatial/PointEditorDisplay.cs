using System.Collections.Generic;
using RENDALOR.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity.Selections;
using Rhino.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Spatial
{
    using RENDALOR.Runtime.Converters;

    /// <summary>Draws the point of a <see cref="VM_PositionEditor"/> and the object it was picked on.</summary>
    public class PointEditorDisplay : SelectionDisplay
    {
        public PointEditorDisplay(VM_PositionEditor editor) : base(null, null, null, false)
        {
            Editor = editor;
        }

        protected VM_PositionEditor Editor { get; }

        public override IEnumerable<ISelectable> Selection => Editor?.Selection;

        protected override void PostDrawObjects(DrawEventArgs e)
        {
            base.PostDrawObjects(e);
            if (Editor?.EditedObject is Vector3D position && position.IsValid)
                e.Display.DrawPoint(Converter<Vector3D, Point3d>.From(position), DisplaySettings.Current.StrongColor);
        }
    }
}
