/*
 * Base for viewport overlays drawn through Rhino's display pipeline, created disabled unless the
 * subclass asks otherwise. At bounding-box time it asks the subclass for its extent once, caches
 * it in BoundingBox, and adds it to the view's box.
 */
using Rhino.Display;
using Rhino.Geometry;
using RENDALOR.UI.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display
{
    public abstract class RhinoDisplayBase : DisplayConduit, IAlternateDisplay
    {
        protected RhinoDisplayBase(bool enabled = false)
        {
            Enabled = enabled;
        }

        protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
        {
            // The box is computed only while BoundingBox is null, so a subclass must reset it to
            // null for a changed extent to be picked up.
            if (!BoundingBox.HasValue)
            {
                BoundingBox = GetBoundingBox();
            }

            e.IncludeBoundingBox(BoundingBox.Value);
        }

        protected internal abstract BoundingBox GetBoundingBox();

        public BoundingBox? BoundingBox { get; protected set; }

        public bool ForceHighlighting { get; set; }

        #region IAlternateDisplay Members

        bool IAlternateDisplay.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion

        public void Refresh()
        {
            DisplayHelpers.RedrawViewports();
        }
    }
}
