/*
 * Draws a filled circle marker for an alert on the plot timeline at the annotation's time and at a
 * data-space height Y, with Text centred on it, and reports a hit when the pointer is near that
 * marker. The constructor fixes the fill and border colours once, from the alert's severity.
 * Render and HitTestOverride both convert Time and Y to screen space through XAxis and YAxis.
 */
using System;
using RENDALOR.Alerts;
using RENDALOR.Units.Time;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.SkiaSharp;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public class AlertAnnotation : TimelineAnnotationBase
    {
        private Alert Alert { get; }
        public double Y { get; set; }
        private OxyColor Background { get; }
        private OxyColor Border { get; }

        /// <summary>
        /// The marker of an alert at a time, coloured by the alert's severity.
        /// </summary>
        public AlertAnnotation(Alert alert, s time) : base(time)
        {
            Alert = alert;
            // This call comes before the PlotHelpers colours are read so that they exist. A null
            // alert compares false at both severity levels and gets the info colour, and a missing
            // colour falls back to gray.
            PlotHelpers.EnsurePlotStylingResources();
            var color = alert?.Severity >= AlertLevel.Error ? PlotHelpers._errorColor
                      : alert?.Severity >= AlertLevel.Warning ? PlotHelpers._warningColor
                      : PlotHelpers._infoColor;
            Background = color ?? OxyColors.Gray;
            Border = Background;
        }

        protected override HitTestResult HitTestOverride(HitTestArguments args)
        {
            try
            {
                var p = args.Point;

                // The hit area is a square of side twice HitTolerance centred on the marker, not a
                // circle. Any exception from the axis transforms counts as no hit.
                if (Math.Abs(p.X - XAxis.Transform(Time.Value)) < HitTolerance &&
                    Math.Abs(p.Y - YAxis.Transform(Y)) < HitTolerance)
                    return new HitTestResult(this, XAxis.Transform(Time.Value, args.Point.Y, YAxis));
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        public override void Render(IRenderContext renderContext)
        {
            if (Time < XAxis.ActualMinimum)
                return;

            var x = XAxis.Transform(Time.Value);
            var y = YAxis.Transform(Y);
            var p = new ScreenPoint(x, y);

            // The white disc is painted first, so a translucent severity colour is blended over
            // white rather than over the series behind the marker.
            renderContext.DrawCircle(p, 7, OxyColors.White, Border, 0, EdgeRenderingMode.PreferSpeed);
            renderContext.DrawCircle(p, 7, Background, Border, 2, EdgeRenderingMode.Adaptive);

            renderContext.DrawText(p, Text, OxyColors.White, null, 12, 900, 0,
                HorizontalAlignment.Center, VerticalAlignment.Middle);
        }
    }
}
