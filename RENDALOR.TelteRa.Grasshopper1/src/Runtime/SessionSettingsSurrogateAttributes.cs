/*
 * Gives a SessionSettingsSurrogate canvas attributes that keep it inert: bounds, pivot and
 * selection are fixed values whose setters do nothing, every hit test returns false, and rendering
 * draws nothing, so the canvas can neither show, pick, select nor move it.
 */
using System.Drawing;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    public sealed class SessionSettingsSurrogateAttributes : GH_Attributes<SessionSettingsSurrogate>
    {
        public SessionSettingsSurrogateAttributes(SessionSettingsSurrogate owner)
            : base(owner) {
        }

        public override bool AllowMessageBalloon => false;

        public override RectangleF Bounds {
            // Bounds is a zero-size rectangle at the pivot, so layout and hit tests see no area.
            get => new RectangleF(Pivot, SizeF.Empty);
            set {
                // Ignore set operations.
            }
        }

        public override bool HasInputGrip => false;

        public override bool HasOutputGrip => false;

        /// <summary>
        /// The pivot stays at (-50, -50) because the field is readonly and the Pivot setter is a
        /// no-op.
        /// </summary>
        readonly PointF _pivot = new PointF(-50f, -50f);

        public override PointF Pivot {
            get => _pivot;
            set {
                // Ignore set operations.
            }
        }

        public override bool Selected {
            // Always false, and the setter does nothing, so the object never joins a selection.
            get => false;
            set {
                // Ignore set operations.
            }
        }

        public override bool TooltipEnabled => false;

        public override bool IsMenuRegion(PointF point) => false;

        public override bool IsPickRegion(PointF point) => false;

        public override bool IsPickRegion(RectangleF box, GH_PickBox method) => false;

        public override bool IsTooltipRegion(System.Drawing.PointF point) => false;

        /// <summary>
        /// Nothing is drawn on any channel.
        /// </summary>
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { /* Empty */ }
    }
}
