using System.Collections.Generic;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.UI.Interactivity.Selections;
using Rhino.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Spatial
{
    /// <summary>Draws the frame of a <see cref="VM_FrameEditor"/> and the object it was picked on.</summary>
    public class FrameEditorDisplay : SelectionDisplay
    {
        /// <summary>Axis length in pixels.</summary>
        private const double AxisScreenSize = 50;

        public FrameEditorDisplay(VM_FrameEditor editor) : base(null, null, null, false)
        {
            Editor = editor;
        }

        protected VM_FrameEditor Editor { get; }

        public override IEnumerable<ISelectable> Selection => Editor?.Selection;

        protected override void PostDrawObjects(DrawEventArgs e)
        {
            base.PostDrawObjects(e);
            var plane = Editor?.GetPlane();
            if (plane.HasValue && plane.Value.IsValid)
                e.Display.DrawFrameAxes(plane.Value, AxisScreenSize);
        }
    }
}
