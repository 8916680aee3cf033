/*
 * Styles OxyPlot line series, axes, plot models and annotations from WPF application resources,
 * and draws and measures text on a Skia canvas. EnsurePlotStylingResources loads colours and fonts
 * into static fields and caches them, and each Apply method calls it, directly or through a base
 * style, before reading those fields with the null-forgiving operator. When the resources cannot
 * be loaded, the Apply methods throw. Series colours come from one shared pool of contrasting
 * colours and are remembered per channel alias or per synchronization group. The drawing helpers
 * share one static SKPaint and per-font caches, so each call overwrites the paint's font settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using RENDALOR.Procedures;
using RENDALOR.Units.Time;
using RENDALOR.UI.Display;
using RENDALOR.UI.WPF.Helpers;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.SkiaSharp;
using SkiaSharp;
using SkiaSharp.HarfBuzz;
using Color = System.Drawing.Color;
using FontFamily = System.Windows.Media.FontFamily;
using HorizontalAlignment = OxyPlot.HorizontalAlignment;
using VerticalAlignment = OxyPlot.VerticalAlignment;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting;

public static partial class PlotHelpers
{

    #region 3. Initialization & Style

    /// <summary>
    /// Set to true only once every colour field is non-null and the series colour pool is
    /// non-empty. After that, EnsurePlotStylingResources only refills the pool.
    /// </summary>
    private static bool _areResourcesCached;
    /// <summary>
    /// These colours are nullable so that a missing resource key leaves null. A null keeps the
    /// cache flag false, and the next EnsurePlotStylingResources call looks the key up again.
    /// </summary>
    internal static OxyColor? _errorColor;
    internal static OxyColor? _warningColor;
    internal static OxyColor? _infoColor;
    private static OxyColor? _executionCursorColor;
    private static OxyColor? _transparent;
    private static OxyColor? _white;

    private static OxyColor? _plotAreaBackground;
    private static OxyColor? _axesBackgroundAreaColor;
    private static OxyColor? _plotBackground;
    internal static OxyColor? _majorTickColor;
    internal static OxyColor? _minorTickColor;
    private static OxyColor? _axisLineColor;
    internal static OxyColor? _gridLineColor;
    private static OxyColor? _sequenceDividerFirstColor;
    private static OxyColor? _sequenceDividerSecondColor;
    private static OxyColor? _currentSelectionLineColor;
    private static OxyColor? _titleColor;
    private static OxyColor? _asynchronousSeriesColor;

    /// <summary>
    /// Tick lengths and font sizes shared by the vertical axes, the time axis and axis titles.
    /// </summary>
    private const int _minorTickSize = 5;
    private const int _majorTickSize = 7;
    private const int _axisTitleFontSize = 12;
    private const int _axisFontSize = 10;

    /// <summary>
    /// Loaded from the FNT_* resources and left null if a resource is missing. Unlike the colours,
    /// they do not decide whether the resources count as cached.
    /// </summary>
    internal static SKTypeface LightFont { get; private set; }
    internal static SKTypeface NormalFont { get; private set; }
    internal static SKTypeface MediumFont { get; private set; }

    /// <summary>
    /// Font family name assigned to the Font of both the vertical axes and the time axis.
    /// </summary>
    internal const string MonoSpaceFont = "Courier New";

    /// <summary>
    /// OxyPlot uses a series' TrackerKey to choose which tracker template the view shows. These
    /// keys separate measurement, procedure and alert series.
    /// </summary>
    internal const string MeasurementTrackerKey = "Measurement";
    internal const string ProcedureTrackerKey = "Procedure";
    internal const string AlertTrackerKey = "Alert";

    /// <summary>
    /// Lower bound on the time axis span. It is used both as the zoom limit and as the smallest
    /// AbsoluteMaximum, in the units that FormatTime prints as seconds.
    /// </summary>
    private const double MinDuration = 5;

    /// <summary>
    /// Returns true when every colour is present and the colour pool has at least one entry.
    /// Callers treat false as fatal and throw.
    /// </summary>
    internal static bool EnsurePlotStylingResources()
    {
        if (_areResourcesCached)
        {
            // RetrieveUniqueColor removes colours from the pool, so even the cached path refills
            // it with 50 fresh colours once it runs out.
            if (_availableSeriesColors.Count < 1)
            {
                _availableSeriesColors = DisplaySettings.Current.GetContrastingColors(50);
            }

            return true;
        }

        // The null-coalescing assignments mean a retry only looks up colours that are still
        // missing.
        _errorColor ??= TryGetColorFromResources("COL_Red");
        _warningColor ??= TryGetColorFromResources("COL_Orange");
        _infoColor ??= TryGetColorFromResources("COL_AccentLight");
        _transparent ??= OxyColors.Transparent;
        _executionCursorColor ??= OxyColors.Black;
        _white ??= OxyColors.White;


        // Derived colours copy other fields. If the source is still null, the copy stays null too,
        // and on a later call it is picked up once the source resolves.
        _plotAreaBackground ??= _transparent;
        _axesBackgroundAreaColor ??= TryGetColorFromResources("COL_Gray11");
        _plotBackground ??= _transparent;
        _majorTickColor ??= TryGetColorFromResources("COL_Gray5");
        _minorTickColor ??= TryGetColorFromResources("COL_Gray9");
        _axisLineColor ??= _axesBackgroundAreaColor;
        _gridLineColor ??= _minorTickColor;
        _sequenceDividerFirstColor ??= _majorTickColor;
        _sequenceDividerSecondColor ??= _white;
        _currentSelectionLineColor ??= OxyColors.Black;

        _titleColor ??= OxyColors.Black;
        _asynchronousSeriesColor ??= _majorTickColor;

        // Fonts are reloaded on every call made before the cache flag becomes true.
        if (ResourceHelpers.TryGetResource<FontFamily>("FNT_Light", out var lightFont))
        {
            LightFont = ConvertFontFamily(lightFont);
        }

        if (ResourceHelpers.TryGetResource<FontFamily>("FNT_Normal", out var normalFont))
        {
            NormalFont = ConvertFontFamily(normalFont);
        }

        if (ResourceHelpers.TryGetResource<FontFamily>("FNT_SemiBold", out var mediumFont))
        {
            MediumFont = ConvertFontFamily(mediumFont);
        }

        if (_availableSeriesColors.Count < 1)
        {
            _availableSeriesColors = DisplaySettings.Current.GetContrastingColors(50);
        }

        // Stores and returns the result in one step, so one success makes every later call take
        // the fast path above.
        return _areResourcesCached = !(_plotBackground is null
            || _axesBackgroundAreaColor is null
            || _gridLineColor is null
            || _sequenceDividerFirstColor is null
            || _sequenceDividerSecondColor is null
            || _plotAreaBackground is null
            || _asynchronousSeriesColor is null
            || _infoColor is null
            || _minorTickColor is null
            || _transparent is null
            || _executionCursorColor is null
            || _majorTickColor is null
            || _axisLineColor is null
            || _errorColor is null
            || _warningColor is null
            || _currentSelectionLineColor is null
            || _titleColor is null
            || _white is null)
            && _availableSeriesColors.Count >= 1;
    }

    /// <summary>
    /// A WPF FontFamily source has the form "path#Family". Only the part before '#' is kept and
    /// opened as a relative application resource stream, so "Fonts/A.ttf#A" loads "Fonts/A.ttf"
    /// into a Skia typeface.
    /// </summary>
    private static SKTypeface ConvertFontFamily(FontFamily font)
    {
        return SKFontManager.Default.CreateTypeface(
            Application.GetResourceStream(new Uri(font.Source.Split('#').FirstOrDefault()!, UriKind.Relative)).Stream
        );
    }

    /// <summary>
    /// Returns null when the key is not found as a WPF Color resource.
    /// </summary>
    private static OxyColor? TryGetColorFromResources(string key)
    => ResourceHelpers.TryGetResource<System.Windows.Media.Color>(key, out var color) ? color.ToOxyColor() : null;

    /// <summary>
    /// Gives the same colour to every series that has the same channel alias.
    /// </summary>
    private static readonly Dictionary<string, Color> PlotChannelColorByAlias = new();
    /// <summary>
    /// Keyed by HashSet instances, which compare by reference. For that reason
    /// ApplySynchronousStyle finds matches by scanning with SetEquals instead of looking up the
    /// key.
    /// </summary>
    private static Dictionary<HashSet<Procedure>, Color> SeriesColorBySynchronizationGroup { get; } = [];
    /// <summary>
    /// Pool of 50 contrasting colours, used from the front.
    /// </summary>
    private static List<Color> _availableSeriesColors = DisplaySettings.Current.GetContrastingColors(50);

    /// <summary>
    /// Removes and returns the first pool colour, so each call gives out a different colour until
    /// the pool is refilled. Callers run ApplyDefaultStyle first, which refills an empty pool, so
    /// index 0 exists.
    /// </summary>
    private static Color RetrieveUniqueColor()
    {
        var color = _availableSeriesColors[0];
        _availableSeriesColors.RemoveAt(0);
        return color;
    }

    /// <summary>
    /// The alpha channel is carried over unchanged.
    /// </summary>
    public static OxyColor ToOxyColor(this Color color)
            => OxyColor.FromArgb(color.A, color.R, color.G, color.B);

    public static OxyColor ToOxyColor(this System.Windows.Media.Color color)
            => OxyColor.FromArgb(color.A, color.R, color.G, color.B);

    /// <summary>
    /// Keeps the RGB values and replaces the alpha, so an opacity of 128 gives about half
    /// transparency.
    /// </summary>
    public static OxyColor ToOpacity(this OxyColor color, byte opacity)
            => OxyColor.FromArgb(opacity, color.R, color.G, color.B);

    /// <summary>
    /// Base style for every series style below. Tracker interpolation lets the tracker report
    /// values between points, and BrokenLineStyle None draws nothing across gaps.
    /// </summary>
    public static void ApplyDefaultStyle(this LineSeries lineSeries)
    {
        if (!EnsurePlotStylingResources())
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        lineSeries.LineStyle = LineStyle.Solid;

        lineSeries.StrokeThickness = 1;

        lineSeries.CanTrackerInterpolatePoints = true;

        lineSeries.BrokenLineStyle = LineStyle.None;
    }

    /// <summary>
    /// The first call for an alias takes a new pool colour and stores it. Later calls with the same
    /// alias reuse that colour.
    /// </summary>
    public static void ApplyMeasurementStyle(this LineSeries lineSeries, string plotChannelAlias)
    {
        ApplyDefaultStyle(lineSeries);

        lineSeries.Title = plotChannelAlias;

        lineSeries.TrackerKey = MeasurementTrackerKey;

        if (PlotChannelColorByAlias.TryGetValue(plotChannelAlias, out var color))
        {
            lineSeries.Color = color.ToOxyColor();
        }
        else
        {
            // The assignment expression stores the new colour under the alias and converts the
            // same value for the series.
            lineSeries.Color = (PlotChannelColorByAlias[plotChannelAlias] = RetrieveUniqueColor()).ToOxyColor();
        }

    }

    /// <summary>
    /// Series whose procedure sets hold the same members share one colour, even when the set
    /// instances differ.
    /// </summary>
    public static void ApplySynchronousStyle(this LineSeries lineSeries, HashSet<Procedure> synchronizedProcedures)
    {
        ApplyDefaultStyle(lineSeries);

        lineSeries.StrokeThickness = 3;

        lineSeries.TrackerKey = ProcedureTrackerKey;

        // When nothing matches, FirstOrDefault returns a default pair whose Value is the default
        // Color. That pair still matches the property pattern, so the default check is what tells
        // a missing group apart.
        if (
            SeriesColorBySynchronizationGroup.FirstOrDefault(
                s => s.Key.SetEquals(synchronizedProcedures)
            ) is { Value: { } colorBySerialNumbers }
            && colorBySerialNumbers != default
        )
        {
            lineSeries.Color = colorBySerialNumbers.ToOxyColor();
            return;
        }

        var color = RetrieveUniqueColor();
        // The passed set instance becomes the key. Changing its contents afterwards changes which
        // later sets SetEquals matches.
        SeriesColorBySynchronizationGroup[synchronizedProcedures] = color;
        lineSeries.Color = color.ToOxyColor();
    }

    /// <summary>
    /// Every asynchronous series gets the same single colour instead of one from the pool.
    /// </summary>
    public static void ApplyAsynchronousStyle(this LineSeries lineSeries)
    {
        ApplyDefaultStyle(lineSeries);

        lineSeries.TrackerKey = ProcedureTrackerKey;

        // The colour is non-null here because ApplyDefaultStyle has already returned without
        // throwing.
        lineSeries.Color = _asynchronousSeriesColor!.Value;
    }

    /// <summary>
    /// Shared base for the error, warning and info styles, each of which sets only the colour
    /// afterwards.
    /// </summary>
    private static void ApplyNotificationStyle(this LineSeries lineSeries)
    {
        ApplyDefaultStyle(lineSeries);

        lineSeries.TrackerKey = AlertTrackerKey;

        lineSeries.StrokeThickness = 5;
    }

    public static void ApplyErrorStyle(this LineSeries lineSeries)
    {
        ApplyNotificationStyle(lineSeries);

        lineSeries.Color = _errorColor!.Value;
    }

    public static void ApplyWarningStyle(this LineSeries lineSeries)
    {
        ApplyNotificationStyle(lineSeries);

        lineSeries.Color = _warningColor!.Value;
    }

    public static void ApplyInfoStyle(this LineSeries lineSeries)
    {
        ApplyNotificationStyle(lineSeries);

        lineSeries.Color = _infoColor!.Value;
    }


    /// <summary>
    /// Common base for the measurement, procedure overview and alert axes. The padding of 0.1 adds
    /// 10% of the data range beyond each end, and TitleFontSize 0 keeps OxyPlot from drawing the
    /// axis title text.
    /// </summary>
    public static void ApplyDefaultVerticalStyle(this VerticalAxis axis)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        axis.IsAxisVisible = true;

        axis.IsPanEnabled = true;
        axis.IsZoomEnabled = true;

        axis.Position = AxisPosition.Left;
        axis.AxisDistance = 0;

        axis.AxislineStyle = LineStyle.Solid;
        axis.AxislineThickness = 1;
        axis.AxislineColor = _axisLineColor!.Value;

        axis.TickStyle = TickStyle.Outside;
        axis.TicklineColor = _majorTickColor!.Value;
        axis.MajorTickSize = _majorTickSize;
        axis.MinorTickSize = _minorTickSize;
        axis.MinorTicklineColor = _minorTickColor!.Value;

        axis.Layer = AxisLayer.BelowSeries;

        axis.MajorGridlineStyle = LineStyle.Solid;
        axis.MinorGridlineStyle = LineStyle.None;
        axis.MajorGridlineThickness = 0.5;
        axis.MajorGridlineColor = _gridLineColor!.Value;

        axis.MinimumPadding = 0.1;
        axis.MaximumPadding = 0.1;

        axis.AxisTitleDistance = 4;
        axis.AxisTickToLabelDistance = 4;

        axis.TextColor = _majorTickColor!.Value;
        axis.FontSize = _axisFontSize;
        axis.TitleFontSize = 0;
        axis.Font = MonoSpaceFont;
    }

    public static void ApplyMeasurementAxisStyle(this VerticalAxis axis)
    {
        ApplyDefaultVerticalStyle(axis);

        // Aims for about five major intervals over the axis height. For example, a DesiredHeight
        // of 200 gives an IntervalLength of 40.
        axis.IntervalLength = axis.DesiredHeight / 5;

        axis.Angle = 0;
    }


    /// <summary>
    /// We have to do a lot of whacky stuff to make this axis operate as we need it to
    /// in order to manage our two channels of procedure execution visibility: one for
    /// the global overview (all messages in the procedure are visible), and one for the
    /// currently running procedure (only the step the procedure is currently executing is visible)
    /// </summary>
    public static void ApplyProcedureOverviewAxisStyle(this VerticalAxis axis)
    {
        ApplyDefaultVerticalStyle(axis);

        //The procedure overview plot is overwhelming/confusing, as it extends below 0
        //The -1 Minimum value is of course for our repurposing
        axis.Minimum = -1;
        axis.AbsoluteMinimum = -1;

        // With the absolute limits equal to the shown range, and pan and zoom turned off below,
        // the band stays fixed at -1 to 0.
        axis.Maximum = 0;
        axis.AbsoluteMaximum = 0;


        axis.IsPanEnabled = false;
        axis.IsZoomEnabled = false;

        axis.TickStyle = TickStyle.None;

        //Has to be 1 unit, so we can draw new procedure in sequence style above previous
        axis.MajorStep = 1;

        axis.MajorGridlineStyle = LineStyle.None;

        // Transparent text hides the tick labels while keeping the axis and its layout.
        axis.TextColor = _transparent.Value;
    }

    /// <summary>
    /// Starts at 0 and hides grid, ticks and labels. Only the title is set.
    /// </summary>
    public static void ApplyAlertStyle(this VerticalAxis axis)
    {
        ApplyDefaultVerticalStyle(axis);

        axis.Title = "Alert Level";

        axis.Minimum = 0;
        axis.MajorGridlineStyle = LineStyle.None;

        axis.TickStyle = TickStyle.None;

        axis.IsPanEnabled = false;
        axis.IsZoomEnabled = false;

        //We don't need the params enough to show them 
        axis.TextColor = _transparent.Value;
    }

    /// <summary>
    /// The first view spans 0 to 20, and zooming out is capped at a range of 300. The right limit
    /// follows endTime but never drops below MinDuration, so an endTime of 3 gives 5 and an endTime
    /// of 42 gives 42.
    /// </summary>
    public static void ApplyTimeAxisStyle(this Axis axis, s endTime)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        axis.IsAxisVisible = true;

        axis.IsPanEnabled = true;
        axis.IsZoomEnabled = true;

        axis.AxisDistance = 0;

        axis.Minimum = 0;
        axis.AbsoluteMinimum = 0;

        axis.Maximum = 20;
        axis.MaximumRange = 300;

        axis.AbsoluteMaximum = GetSafeMinimumDuration(endTime);
        // Zooming in can narrow the view down to MinDuration.
        axis.MinimumRange = MinDuration;

        axis.Layer = AxisLayer.BelowSeries;

        axis.Position = AxisPosition.Top;

        axis.AxislineStyle = LineStyle.Solid;
        axis.AxislineThickness = 1;
        axis.AxislineColor = _axisLineColor!.Value;

        axis.TickStyle = TickStyle.Outside;
        axis.TicklineColor = _majorTickColor!.Value;
        axis.MajorTickSize = _majorTickSize;
        axis.MinorTickSize = _minorTickSize;
        axis.MinorTicklineColor = _minorTickColor!.Value;

        axis.MajorGridlineStyle = LineStyle.None;
        axis.MinorGridlineStyle = LineStyle.None;

        axis.MaximumPadding = 0.03;
        axis.MinimumPadding = 0.03;

        axis.AxisTitleDistance = 4;
        axis.AxisTickToLabelDistance = 4;

        // Tick labels go through FormatTime, and an IntervalLength of 80 sets the target spacing
        // between major ticks.
        axis.LabelFormatter = FormatTime;
        axis.IntervalLength = 80;

        axis.FontSize = _axisFontSize;
        axis.FontWeight = 400;
        axis.TitleFontSize = 0;

        axis.Font = MonoSpaceFont;
    }

    /// <summary>
    /// Positive values print as hours, minutes, seconds and hundredths, so 75.5 becomes
    /// "00:01:15.50". Zero and negative values print as "0".
    /// </summary>
    private static string FormatTime(double seconds)
    => seconds > 0 ? TimeSpan.FromSeconds(seconds).ToString("hh\\:mm\\:ss\\.ff") : "0";

    /// <summary>
    /// Raises any duration below MinDuration to MinDuration. Example: 2 gives 5, while 12 stays 12.
    /// </summary>
    internal static double GetSafeMinimumDuration(s duration)
        => duration.Value < MinDuration ? MinDuration : (double)duration.Value;

    /// <summary>
    /// Base style for plot models. The 40-unit left margin leaves room for the vertical axis
    /// labels, and the invariant culture fixes how numbers are formatted.
    /// </summary>
    public static void ApplyDefaultStyle(this PlotModel model)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        model.Padding = new OxyThickness(0);

        model.PlotAreaBorderThickness = new OxyThickness(0);
        model.PlotAreaBackground = _plotAreaBackground!.Value;

        model.PlotMargins = new OxyThickness(40, 0, 0, 0);

        model.DefaultFont = null;
        model.Background = _plotBackground!.Value;

        model.IsLegendVisible = false;

        model.PlotType = PlotType.XY;

        model.Culture = CultureInfo.InvariantCulture;

        model.TextColor = _majorTickColor!.Value;
    }

    /// <summary>
    /// Same as the default plot style, with a 40-unit top margin added.
    /// </summary>
    public static void ApplyOverviewStyle(this PlotModel model)
    {
        ApplyDefaultStyle(model);

        model.PlotMargins = new OxyThickness(40, 40, 0, 0);
    }

    /// <summary>
    /// The divider is drawn in two tones below the axes and tagged with a layer label.
    /// </summary>
    public static void ApplySequenceDividerStyle(this SequenceDivider annotation)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        annotation.StrokeFirst = _sequenceDividerFirstColor!.Value;
        annotation.StrokeSecond = _sequenceDividerSecondColor!.Value;
        annotation.Layer = AnnotationLayer.BelowAxes;
        annotation.Tag = "Layer -1";
    }

    /// <summary>
    /// Stroke and fill use the same colour, so the cursor segment is drawn solid above the series.
    /// </summary>
    public static void ApplyExecutionCursorStyle(this ExecutionCursorSegment annotation)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        annotation.Stroke = _executionCursorColor!.Value;
        annotation.StrokeThickness = 2;
        annotation.Fill = _executionCursorColor!.Value;
        annotation.Layer = AnnotationLayer.AboveSeries;
    }

    /// <summary>
    /// Returns the same annotation so the call can be used inline or chained.
    /// </summary>
    public static TimeCursor ApplySelectionCursorStyle(this TimeCursor annotation)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        annotation.Stroke = _currentSelectionLineColor!.Value;
        annotation.StrokeThickness = 1;

        annotation.Layer = AnnotationLayer.BelowSeries;

        return annotation;
    }

    /// <summary>
    /// The horizontal bounds are copied from the axis's absolute range when this runs. If that
    /// range changes, for example when ApplyTimeAxisStyle sets a new AbsoluteMaximum, call this
    /// again.
    /// </summary>
    public static void ApplyBackgroundStyle(this RectangleAnnotation rectangleAnnotation, Axis xAxis)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        //Fill our background with our fill color
        rectangleAnnotation.ClipByXAxis = true;
        rectangleAnnotation.ClipByYAxis = true;

        rectangleAnnotation.MinimumX = xAxis.AbsoluteMinimum;
        rectangleAnnotation.MaximumX = xAxis.AbsoluteMaximum;

        rectangleAnnotation.Fill = _axesBackgroundAreaColor!.Value;

        rectangleAnnotation.Layer = AnnotationLayer.BelowAxes;
        rectangleAnnotation.Tag = "Layer -2";
    }

    /// <summary>
    /// Legend text is right-aligned and vertically centred on its position, and drawn above the
    /// series.
    /// </summary>
    public static void ApplyProcedureLegendStyle(this ProcedureLegend annotation)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        annotation.TextColor = _majorTickColor!.Value;
        annotation.TextHorizontalAlignment = HorizontalAlignment.Right;
        annotation.TextVerticalAlignment = VerticalAlignment.Middle;

        annotation.Layer = AnnotationLayer.AboveSeries;
        annotation.Tag = "Layer 2";
    }

    /// <summary>
    /// Draws a small filled circle of the given colour above the series.
    /// </summary>
    public static void ApplyMarkerStyle(this PointAnnotation annotation, OxyColor color)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        annotation.Shape = MarkerType.Circle;
        annotation.Fill = color;
        annotation.Size = 3;

        annotation.Layer = AnnotationLayer.AboveSeries;
    }

    /// <summary>
    /// The title and unit get separate colours, and the text is anchored at its bottom-left.
    /// </summary>
    public static void ApplyAxisTitleStyle(this AxisTitle annotation)
    {
        if (EnsurePlotStylingResources() is false)
        {
            throw new Exception("Timeline styling resources not initialized.");
        }

        annotation.FontSize = _axisTitleFontSize;
        annotation.TitleColor = _titleColor!.Value;
        annotation.UnitColor = _majorTickColor!.Value;
        annotation.TextHorizontalAlignment = HorizontalAlignment.Left;
        annotation.TextVerticalAlignment = VerticalAlignment.Bottom;

        annotation.Layer = AnnotationLayer.AboveSeries;
    }

    #endregion

    #region 4. Drawing

    /// <summary>
    /// Does not split lines. The width comes from MeasureText, and the height is the font's
    /// recommended line spacing. When text shaping is off, MeasureText ignores the shaper, so a
    /// null shaper is harmless here.
    /// </summary>
    internal static OxySize MeasureSingleLineText(
        SkiaRenderContext rc,
        string text,
        string? fontFamily = null,
        double fontSize = 10,
        double fontWeight = 400
    )
    {
        var p = GetTextPaint(rc, fontFamily, fontSize, fontWeight, out var shaper);

        var height = p.GetFontMetrics(out _);

        return new OxySize(MeasureText(rc, text, shaper!, p), height);
    }


    internal static void DrawText(
        SkiaRenderContext rc,
        ScreenPoint p,
        string text,
        OxyColor fill,
        string? fontFamily = null,
        double fontSize = 10,
        double fontWeight = 400,
        double rotation = 0,
        HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left,
        VerticalAlignment verticalAlignment = VerticalAlignment.Top,
        OxySize? maxSize = null
    )
    {
        // Null text and an invisible fill colour both draw nothing.
        if (text is null || !fill.IsVisible())
        {
            return;
        }

        var paint = GetTextPaint(rc, fontFamily, fontSize, fontWeight, out var shaper);

        paint.Color = fill.ToSKColor();

        // Converts the anchor point from plot units to device pixels with the DPI scale.
        float x = Convert(rc, p.X),
              y = Convert(rc, p.Y),
              lineY;

        var lines = OxyPlot.StringHelper.SplitLines(text);
        // Skia reports Ascent as negative, so lineY is the first baseline's offset from the
        // anchor. With Ascent -8, Descent 2, height 12 and two lines: Top gives 8, Middle gives
        // -(-8 + 2 + 12) * 0.5 = -3, and Bottom gives -2 - 12 = -14.
        var height = paint.GetFontMetrics(out var fontMetrics);
        switch (verticalAlignment)
        {
            case VerticalAlignment.Top:
                lineY = -fontMetrics.Ascent;
                break;
            case VerticalAlignment.Middle:
                lineY = -(fontMetrics.Ascent + fontMetrics.Descent + height * (lines.Length - 1)) * 0.5f;
                break;
            case VerticalAlignment.Bottom:
                lineY = -fontMetrics.Descent - height * (lines.Length - 1);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(verticalAlignment));
        }


        // Restores the canvas transform when the method returns, so the translation and rotation
        // below do not affect later drawing on the shared canvas.
        using var _ = new SKAutoCanvasRestore(rc.SkCanvas);

        // The canvas is translated before it is rotated, so rotated text turns about the anchor
        // point.
        rc.SkCanvas.Translate(x, y);
        if (rotation != 0)
        {
            rc.SkCanvas.RotateDegrees((float)rotation);
        }

        float w;
        float lineX;
        foreach (var ln in lines)
        {
            // Shaped text is drawn left-aligned, so the alignment offset is worked out from the
            // measured line width. Unshaped text lets SKPaint.TextAlign do the alignment instead.
            if (rc.UseTextShaping)
            {
                paint.TextAlign = SKTextAlign.Left;

                w = MeasureText(rc, ln, shaper!, paint);
                switch (horizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        lineX = 0;
                        break;
                    case HorizontalAlignment.Center:
                        lineX = -w / 2;
                        break;
                    case HorizontalAlignment.Right:
                        lineX = -w;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(horizontalAlignment));
                }

                CanvasExtensions.DrawShapedText(
                    rc.SkCanvas,
                    shaper!,
                    ln,
                    lineX,
                    lineY,
                    paint
                );
            }
            else
            {
                switch (horizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        paint.TextAlign = SKTextAlign.Left;
                        break;
                    case HorizontalAlignment.Center:
                        paint.TextAlign = SKTextAlign.Center;
                        break;
                    case HorizontalAlignment.Right:
                        paint.TextAlign = SKTextAlign.Right;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(horizontalAlignment));
                }

                rc.SkCanvas.DrawText(ln, 0, lineY, paint);
            }


            // Moves down one line height for the next line.
            lineY += height;
        }
    }

    /// <summary>
    /// Without shaping, this uses Skia's plain measurement. With shaping, HarfBuzz shapes the text
    /// and the X advances of all glyphs are summed, then scaled by TextSize / 512. For example,
    /// advances totalling 1024 at TextSize 10 give 20.
    /// </summary>
    private static float MeasureText(SkiaRenderContext rc, string text, SKShaper shaper, SKPaint paint)
    {
        if (!rc.UseTextShaping)
        {
            return paint.MeasureText(text);
        }

        float result;
        using var buffer = new HarfBuzzSharp.Buffer();
        // The buffer must be filled in the paint's text encoding, and any other encoding throws.
        switch (paint.TextEncoding)
        {
            case SKTextEncoding.Utf16:
                buffer.AddUtf16(text);
                break;
            case SKTextEncoding.Utf8:
                buffer.AddUtf8(text);
                break;
            case SKTextEncoding.Utf32:
                buffer.AddUtf32(text);
                break;
            default:
                throw new NotSupportedException("TextEncoding is not supported.");
        }

        buffer.GuessSegmentProperties();
        shaper.Shape(buffer, paint);
        result = buffer.GlyphPositions.Sum(gp => gp.XAdvance) * paint.TextSize / 512f;

        return result;
    }

    /// <summary>
    /// Caches keyed by font family and weight. FontDescriptor overrides only GetHashCode, so
    /// equality falls back to ValueType.Equals comparing both fields.
    /// </summary>
    private static readonly Dictionary<FontDescriptor, SKShaper> shaperCache = new Dictionary<FontDescriptor, SKShaper>();
    private static readonly Dictionary<FontDescriptor, SKTypeface> typefaceCache = new Dictionary<FontDescriptor, SKTypeface>();

    private struct FontDescriptor
    {
        public FontDescriptor(string fontFamily, double fontWeight)
        {
            FontFamily = fontFamily;
            FontWeight = fontWeight;
        }

        public string FontFamily { get; }
        public double FontWeight { get; }
        public override int GetHashCode() => unchecked((-1521134295 * -1030903623 + EqualityComparer<string>.Default.GetHashCode(FontFamily)) * -1521134295 + FontWeight.GetHashCode());
    }

    /// <summary>
    /// One paint is shared by every call and returned to the caller, so settings such as the Color
    /// set in DrawText remain until a later call overwrites them.
    /// </summary>
    private static SKPaint? paint = new SKPaint();

    /// <summary>
    /// fontFamily and fontWeight only choose the cache entry: the typeface is MediumFont in each
    /// branch, so MediumFont must already be loaded. The first call for a descriptor creates and
    /// caches a shaper. Later calls record the typeface in typefaceCache.
    /// </summary>
    private static SKPaint GetTextPaint(SkiaRenderContext rc, string fontFamily, double fontSize, double fontWeight, out SKShaper shaper)
    {
        SKTypeface typeface;
        var fontDesc = new FontDescriptor(fontFamily, fontWeight);
        if (!shaperCache.TryGetValue(fontDesc, out shaper))
        {
            typeface = MediumFont;
            shaper = new SKShaper(typeface);
            shaperCache.Add(fontDesc, shaper);
        }
        else if (!typefaceCache.TryGetValue(fontDesc, out typeface))
        {
            typeface = MediumFont;
            typefaceCache.Add(fontDesc, typeface);
        }

        paint!.Typeface = typeface;
        // The font size is scaled by DPI the same way as the coordinates.
        paint!.TextSize = Convert(rc, fontSize);

        // Subpixel text and full hinting are used only when rendering to screen. Other outputs get
        // no hinting.
        paint.SubpixelText = rc.RendersToScreen;
        paint.IsAntialias = true;
        paint.Style = SKPaintStyle.Fill;
        paint.HintingLevel = rc.RendersToScreen ? SKPaintHinting.Full : SKPaintHinting.NoHinting;

        if (rc.UseTextShaping)
        {
            return paint;
        }

        // Without text shaping no shaper is handed out. Callers pass it on with the null-forgiving
        // operator, and it is used only on the shaping path.
        shaper = null;

        return paint;
    }

    /// <summary>
    /// Converts plot units to device pixels: 10 at a DpiScale of 1.5 gives 15.
    /// </summary>
    private static float Convert(SkiaRenderContext rc, double value)
    => (float)value * rc.DpiScale;

    #endregion
}
