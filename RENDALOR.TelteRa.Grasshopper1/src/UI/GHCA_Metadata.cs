using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components;
using System.Drawing;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <seealso cref="Grasshopper.Kernel.GH_Attributes{RENDALOR.TelteRa.Grasshopper1.Components.GHC_Metadata}" />
    public class GHCA_Metadata : GH_Attributes<GHC_Metadata>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GHCA_Metadata"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public GHCA_Metadata(GHC_Metadata owner) : base(owner)
        {
        }

        #region properties
        /// <inheritdoc />
        public override bool Selected { get => false; set { } }
        #endregion

        /// <inheritdoc />
        public override bool IsMenuRegion(PointF point) => false;

        /// <inheritdoc />
        public override bool IsPickRegion(PointF point) => false;

        /// <inheritdoc />
        public override bool IsPickRegion(RectangleF box, GH_PickBox method) => false;

        /// <inheritdoc />
        public override bool IsTooltipRegion(PointF point) => false;

        /// <inheritdoc />
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }
    }
}
