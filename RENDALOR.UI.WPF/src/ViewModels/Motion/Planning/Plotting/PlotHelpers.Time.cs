/*
 * Finds the Y value a line series has at a given X by walking its points in order and
 * interpolating linearly between the two neighbours that bracket X.
 */
using OxyPlot.Series;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting;


public static partial class PlotHelpers
{
    #region 4. Drawing

    public static int TimeDecimals { get; set; }
    public static string TimeSpanFormat { get; set; }

    #endregion

    #region 5. Misc.

    /// <summary>
    /// Expects at least one point and X values in ascending order. An exact X match returns that
    /// point's Y, and an X outside all points gives NaN. For example, points (0,0) and (2,10) at x
    /// = 1 give 0 + 10 * (1 / 2) = 5.
    /// </summary>
    public static double GetY(this LineSeries series, double x)
    {
        var from = series.Points[0];
        foreach (var to in series.Points)
        {
            if (x > from.X && x < to.X)
            {
                return InterpolateDataPoints(x, from, to);
            }

            if (x == to.X)
            {
                return to.Y;
            }

            from = to;
        }

        return double.NaN;
    }

    private static double InterpolateDataPoints(double time, OxyPlot.DataPoint from, OxyPlot.DataPoint to)
    => from.Y + ((to.Y - from.Y) * ((time - from.X) / (to.X - from.X)));

    #endregion
}
