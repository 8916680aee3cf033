/*
 * An OxyPlot linear axis that can only sit at a vertical position and carries plot data with it:
 * annotations, a background rectangle, a requested height and a title annotation. Subscribers
 * learn that the axis has expired through the Expired event, which fires only when
 * NotifyExpiration is called.
 */
namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting {
    using OxyPlot.Axes;
    public class VerticalAxis : LinearAxis {
        /// <summary>
        /// A vertical axis under the given key, beside the time axis of its plot, with the height it asks for; it
        /// starts with no annotations.
        /// </summary>
        public VerticalAxis(string key, LinearAxis timeAxis, double height, AxisPosition position) {
            this.Key = key;
            this.DesiredHeight = height;
            this.Position = position;
            // The list starts out empty, so annotations can be added right away without a null
            // check.
            this.Annotations = new System.Collections.Generic.List<OxyPlot.Annotations.Annotation>();
        }

        public event System.EventHandler Expired;
        /// <summary>
        /// Raises Expired with null event args and does nothing when there are no subscribers.
        /// </summary>
        protected internal virtual void NotifyExpiration() {
            this.Expired?.Invoke(this, null);
        }

        public System.Collections.Generic.List<OxyPlot.Annotations.Annotation> Annotations { get; set; }
        public OxyPlot.Annotations.RectangleAnnotation Background { get; set; }
        public double DesiredHeight { get; set; }
        public RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations.AxisTitle TitleAnnotation { get; set; }

        /// <summary>
        /// This hides the base property rather than overriding it, so the check below runs only
        /// when the axis is set through a VerticalAxis reference.
        /// </summary>
        public new AxisPosition Position {
            get => base.Position;
            set {
                // Only Left and Right pass this check.
                if (value == AxisPosition.Top || value == AxisPosition.Bottom || value == AxisPosition.None)
                    throw new System.InvalidOperationException("Can not assign VerticalAxis.Position to a non vertical position.");
                base.Position = value;
            }
        }

        public override string ToString() {
            // For example, a hidden axis titled "Speed" shows as "Speed [hidden]".
            string hidden = this.IsAxisVisible ? "" : " [hidden]";
            return this.Title + hidden;
        }
    }
}
