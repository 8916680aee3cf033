using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using System.Drawing;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <seealso cref="Grasshopper.Kernel.Attributes.GH_FloatingParamAttributes" />
    public class GHPA_Floating : GH_FloatingParamAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GHPA_Floating"/> class.
        /// </summary>
        /// <param name="param">The parameter.</param>
        public GHPA_Floating(IParameter param) : base((IGH_Param)param)
        {
            // The constructor casts the parameter to IGH_Param, so one that is not a Grasshopper
            // parameter fails at construction.
            Parameter = param;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        protected IParameter Parameter { get; }

        /// <inheritdoc />
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            // The input value is drawn after the base rendering, so it sits on top of the standard
            // floating parameter visuals.
            if (Parameter is { } p)
                ParameterHelpers.RenderInputValue(p, canvas, graphics, channel);
        }
    }
}
