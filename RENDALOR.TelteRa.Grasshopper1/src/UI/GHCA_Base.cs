/*
 * Component attributes that, on the wires channel at low zoom, draw the values of unconnected
 * inputs. For background-capable GHC_BackgroundWorker components they also draw a row of small
 * markers.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.Grasshopper1.Components;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.UI {
    public class GHCA_Base<T> : GH_ComponentAttributes where T : IGH_Component {
        internal GHCA_Base(T component) : base(component) {
            ParentComponent = component;
        }
        protected T ParentComponent { get; }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) {
            base.Render(canvas, graphics, channel);
            // The extras show only when zoomed out below 0.8, and only once per frame on the wires
            // channel.
            if (channel==GH_CanvasChannel.Wires && canvas.Viewport.Zoom < 0.8f) {
                var unconnectedInputs = (from i in Owner.Params.Input where i.SourceCount == 0 select i);
                foreach (var i in unconnectedInputs) {
                    ParameterHelpers.RenderInputValue(i, canvas, graphics, channel);
                }
                var worker = Owner as GHC_BackgroundWorker;
                if (worker != null) {
                    if (worker.CanRunInBackground) {
                        // Two markers mean the worker is set to run in the background; one means
                        // it only can.
                        DrawBackgroundTaskSymbol(graphics, worker.RunInBackground ? 2 : 1);
                    }
                }

            }
        }

        private void DrawBackgroundTaskSymbol(Graphics graphics, int count)
        {
            int r = 2;
            // Opacity is half of Grasshopper's zoom fade; below 5 the markers would be near
            // invisible, so nothing is drawn.
            int alpha = Convert.ToInt32(0.5 * GH_Canvas.ZoomFadeLow);
            if (alpha < 5) return;
            r = 2;

            var comrect = Bounds;
            // The first centre is 7 px right of the left edge; with count 2 the centres fall at
            // left+7 and left+11.
            int x = Convert.ToInt32(comrect.Left) + 3 + 2 * r;	// start x
            int y = Convert.ToInt32(comrect.Top);		// start y

            var brush = new SolidBrush(Color.FromArgb(alpha, GH_CapsuleRenderEngine.GetImpliedStyle(GH_Palette.Black, this).Edge));
            int max = count - 1;
            int i = 0;
            while (i <= max) {
                comrect= Bounds;
                // Stops early if a marker would reach within 6 px of the right edge.
                if (x > Convert.ToInt32(comrect.Right) - 6) break;

                // GDI+ sweeps clockwise from 0 to 180, giving a half-disc hanging below the top
                // edge.
                graphics.FillPie(brush, x - r, y - r, 2 * r, 2 * r, 0, 180);
                x += 2 * r;

                i++;
            }

            brush.Dispose();
      
        }
    }
}
