/*
 * Base for timeline markers tied to a Time, providing selection state and hit testing by
 * horizontal distance from the marker.
 */
using RENDALOR.Units;
using OxyPlot;
using OxyPlot.Annotations;
using System;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations
{
    public abstract class TimelineAnnotationBase : ShapeAnnotation
    {
        protected TimelineAnnotationBase(RENDALOR.Units.Time.s time)
        {
            Time = time;
        }

        public int HitTolerance { get; set; }

        public bool Selected { get; set; }

        public RENDALOR.Units.Time.s Time { get; set; }

        public override OxyRect GetClippingRect() => PlotModel.PlotAndAxisArea;

        protected override HitTestResult HitTestOverride(HitTestArguments args)
        {
            try
            {
                double x = args.Point.X;
                // A hit needs the pointer to be strictly within HitTolerance pixels, so the
                // default of 0 never hits. The result point lies on the marker at the pointer's
                // height, and a failed transform counts as a miss.
                if (Math.Abs(x - XAxis.Transform(Time.Value)) < HitTolerance)
                    return new HitTestResult(this, XAxis.Transform(Time.Value, args.Point.Y, YAxis));
                else
                    return null;
            }
            catch (Exception) { return null; }
        }
    }
}
