/*
 * Draws a CPU and GPU temperature chart by rebuilding every canvas child from scratch whenever
 * anything changes. Each dependency property change, a size change, or a change event from an
 * observable Samples collection calls Redraw. Redraw works out the plot area and scales, then adds
 * the grid, time labels, limit lines, an optional drop marker, the temperature polylines and the
 * latest-sample markers, in that order. The private Add helpers each create one shape or
 * TextBlock, append it to Children and position it with Canvas left/top. Redraw treats the first
 * and last samples as the start and end of the run, so the samples need to be in Elapsed order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Checkup.Core;
using Shapes = System.Windows.Shapes;

namespace Checkup.App.Ui;

// Line graph of CPU and GPU temperatures over a stress test: y = °C,
// x = seconds into the test, with the Tjmax line and the autostop limit
// (Tjmax − margin, default 95 on a 100 °C part) drawn across it.
public sealed class TemperatureChart : Canvas
{
    /// <summary>
    /// Padding in pixels around the plot area when not compact; Redraw uses smaller values when
    /// Compact is set.
    /// </summary>
    private const double PadLeft = 48;
    private const double PadRight = 32;
    private const double PadTop = 16;
    private const double PadBottom = 36;
    /// <summary>
    /// Bottom of the y axis in °C; any colder reading is clamped onto the bottom edge by Y.
    /// </summary>
    private const double YMin = 30;

    /// <summary>
    /// Samples has its own change callback instead of a plain Redraw, so it can move the
    /// collection-changed subscription from the old collection to the new one.
    /// </summary>
    public static readonly DependencyProperty SamplesProperty =
        DependencyProperty.Register(nameof(Samples), typeof(IEnumerable<TestSample>),
            typeof(TemperatureChart), new PropertyMetadata(null, OnSamplesChanged));

    /// <summary>
    /// The 5-minute default sets the x-axis length and the minute labels; Redraw never uses less
    /// than 60 s for the axis.
    /// </summary>
    public static readonly DependencyProperty DurationProperty =
        DependencyProperty.Register(nameof(Duration), typeof(TimeSpan),
            typeof(TemperatureChart), new PropertyMetadata(TimeSpan.FromMinutes(5), (d, _) => ((TemperatureChart)d).Redraw()));

    public static readonly DependencyProperty TjMaxProperty =
        DependencyProperty.Register(nameof(TjMax), typeof(double),
            typeof(TemperatureChart), new PropertyMetadata(100.0, (d, _) => ((TemperatureChart)d).Redraw()));

    public static readonly DependencyProperty AutostopMarginProperty =
        DependencyProperty.Register(nameof(AutostopMargin), typeof(double),
            typeof(TemperatureChart), new PropertyMetadata(AutostopGuard.DefaultMargin, (d, _) => ((TemperatureChart)d).Redraw()));

    public static readonly DependencyProperty LiveProperty =
        DependencyProperty.Register(nameof(Live), typeof(bool),
            typeof(TemperatureChart), new PropertyMetadata(false, (d, _) => ((TemperatureChart)d).Redraw()));

    // Calm: the limit zone and lines only turn red once the CPU is within
    // 10 °C of Tjmax.
    public static readonly DependencyProperty CalmProperty =
        DependencyProperty.Register(nameof(Calm), typeof(bool),
            typeof(TemperatureChart), new PropertyMetadata(false, (d, _) => ((TemperatureChart)d).Redraw()));

    // Compact: tighter padding, smaller font, no limit or point labels.
    public static readonly DependencyProperty CompactProperty =
        DependencyProperty.Register(nameof(Compact), typeof(bool),
            typeof(TemperatureChart), new PropertyMetadata(false, (d, _) => ((TemperatureChart)d).Redraw()));

    // A moment marked on the timeline with a dashed warning line.
    public static readonly DependencyProperty DropMomentProperty =
        DependencyProperty.Register(nameof(DropMoment), typeof(TimeSpan?),
            typeof(TemperatureChart), new PropertyMetadata(null, (d, _) => ((TemperatureChart)d).Redraw()));

    // Live: the time window follows the latest sample.
    public bool Live
    {
        get => (bool)GetValue(LiveProperty);
        set => SetValue(LiveProperty, value);
    }

    public bool Compact
    {
        get => (bool)GetValue(CompactProperty);
        set => SetValue(CompactProperty, value);
    }

    public bool Calm
    {
        get => (bool)GetValue(CalmProperty);
        set => SetValue(CalmProperty, value);
    }

    public IEnumerable<TestSample>? Samples
    {
        get => (IEnumerable<TestSample>?)GetValue(SamplesProperty);
        set => SetValue(SamplesProperty, value);
    }

    public TimeSpan Duration
    {
        get => (TimeSpan)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public double TjMax
    {
        get => (double)GetValue(TjMaxProperty);
        set => SetValue(TjMaxProperty, value);
    }

    public double AutostopMargin
    {
        get => (double)GetValue(AutostopMarginProperty);
        set => SetValue(AutostopMarginProperty, value);
    }

    public TimeSpan? DropMoment
    {
        get => (TimeSpan?)GetValue(DropMomentProperty);
        set => SetValue(DropMomentProperty, value);
    }

    public TemperatureChart()
    {
        ClipToBounds = false; // labels may extend past the edges
        // All coordinates come from ActualWidth and ActualHeight, so any resize must rebuild the
        // chart.
        SizeChanged += (_, _) => Redraw();
    }

    private static void OnSamplesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var chart = (TemperatureChart)d;
        // Unhooking the replaced collection stops its later changes from redrawing this chart.
        if (e.OldValue is System.Collections.Specialized.INotifyCollectionChanged oldCol)
            oldCol.CollectionChanged -= chart.OnCollectionChanged;
        if (e.NewValue is System.Collections.Specialized.INotifyCollectionChanged newCol)
            newCol.CollectionChanged += chart.OnCollectionChanged;
        chart.Redraw();
    }

    private void OnCollectionChanged(object? sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => Redraw();

    private void Redraw()
    {
        // No shapes are kept between calls; every element below is created again.
        Children.Clear();

        bool compact = Compact;
        double padLeft = compact ? 36 : PadLeft, padRight = compact ? 10 : PadRight,
               padTop = compact ? 10 : PadTop, padBottom = compact ? 28 : PadBottom;
        double fontSize = compact ? 12 : 13;

        double w = ActualWidth, h = ActualHeight;
        double plotW = w - padLeft - padRight, plotH = h - padTop - padBottom;
        // If the plot area is too small the method returns after clearing, which leaves an empty
        // canvas; e.g. width 140 when not compact gives 140 − 48 − 32 = 60, below 100.
        if (plotW < 100 || plotH < (compact ? 40 : 60)) return;

        // Y axis: 30 °C up to 100, or up to Tjmax + 5 rounded up to the next 10.
        double yMin = YMin;
        // Examples: TjMax 96 or 100 gives 100; TjMax 105 gives ceil(110 / 10) × 10 = 110, so the
        // Tjmax line always has headroom above it.
        double yMax = TjMax <= 100 ? 100 : Math.Ceiling((TjMax + 5) / 10) * 10;
        // X axis is the test's own length, 60 s floor.
        double seconds = Math.Max(60, Duration.TotalSeconds);

        // The samples are copied into a list once because they are indexed and enumerated several
        // times below.
        var samples = (Samples ?? []).ToList();
        double first = samples.Count > 0 ? samples[0].Elapsed.TotalSeconds : 0;
        double latest = samples.Count > 0 ? samples[^1].Elapsed.TotalSeconds : 0;

        // Live: while the run is shorter than the window it starts at the
        // first sample; after that the window follows the latest sample.
        bool liveTight = Live && latest - first < seconds;
        // With Live set, a 300 s window, first = 10 and latest = 400, the run (390 s) is longer
        // than the window, so offset = 400 − 300 = 100. With latest = 200 the window is still
        // filling, so offset = first = 10.
        double offset = !Live || samples.Count == 0 ? 0
            : liveTight ? first
            : latest - seconds;
        // Samples before the window start are dropped. Any sample past the window end is pinned to
        // the right edge by X.
        samples = samples.Where(s => s.Elapsed.TotalSeconds >= offset).ToList();

        // X maps seconds to a window fraction clamped to 0..1, and Y maps temperature linearly
        // with higher values drawn higher. For example, with 30..100 a reading of 65 lands halfway
        // down the plot.
        double X(double sec) => padLeft + plotW * Math.Clamp((sec - offset) / seconds, 0, 1);
        double Y(double t) => padTop + plotH * (1 - (Math.Clamp(t, yMin, yMax) - yMin) / (yMax - yMin));
        double right = padLeft + plotW, bottom = padTop + plotH;

        // Axis line.
        if (compact) AddLine(padLeft, bottom, right, bottom, Palette.Line, 1);

        // Horizontal grid lines with degree labels.
        double firstLine = compact ? 40 : yMin;
        // The 0.1 tolerance keeps the top line at yMax despite floating-point steps. Compact mode
        // starts at 40 and steps by 20 (40, 60, 80, 100), while the full mode steps by 10 from 30.
        for (double t = firstLine; t <= yMax + 0.1; t += (compact ? 20 : 10))
        {
            AddLine(padLeft, Y(t), right, Y(t), Palette.Line, 1);
            AddText(t.ToString("0"), fontSize, FontWeights.Normal, Palette.Muted,
                padLeft - 8, Y(t), HAlign.Right, VAlign.Center);
        }

        // Minute labels come every minute for tests up to 5 minutes long and every two minutes for
        // longer ones.
        int stepMin = Duration.TotalMinutes <= 5 ? 1 : 2;
        // Rounded so the final loop value compares equal to it, which marks the "now" and
        // right-aligned end label.
        int totalMinutes = (int)Math.Round(Duration.TotalMinutes);

        // Time labels: "Now" at the latest sample while the live window is
        // still filling, otherwise minute marks along the axis.
        if (liveTight)
        {
            if (samples.Count > 0)
            {
                double nowX = X(latest);
                // Near the left edge (within 30 px) the label is left-aligned so it does not run
                // into the degree labels.
                AddText(Loc.Get("Chart_Now"), fontSize, FontWeights.Normal, Palette.Muted,
                    nowX, bottom + (compact ? 7 : 12),
                    nowX - padLeft < 30 ? HAlign.Left : HAlign.Center, VAlign.Top);
            }
        }
        else for (int m = 0; m <= Duration.TotalMinutes + 0.01; m += stepMin)
        {
            // Once the live window is full, labels count back from now: for a 5-minute duration, m
            // = 0 reads as 5 ago and m = 5 reads as now. Outside Live mode they show elapsed time
            // as m:00.
            string label = Live
                ? (m == totalMinutes ? Loc.Get("Chart_Now")
                    : Loc.Format("Chart_Ago", totalMinutes - m))
                : $"{m}:00";
            double lx = X(offset + m * 60);
            // In compact mode the outermost labels are aligned inward to fit the reduced padding.
            var lh = compact && m == totalMinutes ? HAlign.Right
                : compact && m == 0 ? HAlign.Left : HAlign.Center;
            AddText(label, fontSize, FontWeights.Normal, Palette.Muted,
                lx, bottom + (compact ? 7 : 12), lh, VAlign.Top);
        }

        // Tjmax and autostop lines; in calm mode they stay muted until the
        // CPU is within 10 °C of Tjmax.
        bool hot = !Calm || (samples.Count > 0 &&
            samples[^1].CpuTemp is { } calmCpu && calmCpu >= TjMax - 10);
        // The label colour follows the same hot test as the limit lines and the red zone.
        Brush labelBrush = hot ? Palette.Bad : Palette.Muted;
        // With TjMax 100 and a margin of 5, stopY is the 95 °C row. It lies below tjY on screen,
        // so stopY − tjY is a positive band height.
        double tjY = Y(TjMax), stopY = Y(TjMax - AutostopMargin);

        // The red band covers the space between the Tjmax and autostop lines. AddRect clamps a
        // negative height, such as from a negative margin, to zero.
        if (hot) AddRect(padLeft, tjY, plotW, stopY - tjY, Palette.Get("BadZone"));

        AddLine(padLeft, tjY, right, tjY, hot ? Palette.Bad : Palette.Line2, 1.5);
        AddLine(padLeft, stopY, right, stopY, hot ? Palette.Bad : Palette.Line2, 1.5, [4, 4]);
        if (!compact)
        {
            AddText(Loc.Format("Chart_Limit", TjMax), 12, FontWeights.Bold, labelBrush,
                right - 4, tjY - 3, HAlign.Right, VAlign.Bottom);
            AddText(Loc.Format("Chart_Autostop", TjMax - AutostopMargin, AutostopMargin),
                12, FontWeights.Bold, labelBrush,
                right - 4, stopY + 4, HAlign.Right, VAlign.Top);
        }

        // Drop moment marker.
        if (DropMoment is { } drop)
        {
            // The drop time goes through X, so in a moving live window the marker shifts with the
            // offset and is pinned to an edge once it leaves the window.
            double dropX = X(drop.TotalSeconds);
            AddLine(dropX, padTop, dropX, bottom, Palette.Warn, 1.5, [2, 3.3]);
            // Formatted as minutes:seconds; e.g. 125 s gives 2:05.
            AddText(Loc.Format("Chart_Drop", $"{(int)drop.TotalMinutes}:{drop.Seconds:00}"),
                13, FontWeights.Bold, Palette.Warn, dropX + 8, bottom - 6,
                HAlign.Left, VAlign.Bottom);
        }

        // The grid and limits are drawn even with no samples in the window, but the lines and
        // markers need at least one sample.
        if (samples.Count == 0) return;
        // Samples without a reading are skipped, so a gap becomes one straight segment rather than
        // a break. GPU is drawn first so the CPU line lies on top of it.
        AddPolyline(samples.Where(s => s.GpuTemp is not null).Select(s => new Point(X(s.Elapsed.TotalSeconds), Y(s.GpuTemp!.Value))),
            Palette.Get("Cyan"), 2.5);
        AddPolyline(samples.Where(s => s.CpuTemp is not null).Select(s => new Point(X(s.Elapsed.TotalSeconds), Y(s.CpuTemp!.Value))),
            Palette.Text, 3.5);

        // Vertical marker at the latest sample.
        var last = samples[^1];
        // This is the latest sample still inside the window, after filtering.
        double lastX = X(last.Elapsed.TotalSeconds);
        AddLine(lastX, padTop, lastX, bottom, Palette.Get("NowLine"), 1);

        // Point labels flip to whichever side has room.
        bool endRight = lastX > right - 90;
        // Labels within 90 px of the right edge are placed to the left of the marker and
        // right-aligned.
        double labelX = endRight ? lastX - 15 : lastX + 15;
        var labelAlign = endRight ? HAlign.Right : HAlign.Left;
        // Each label sits below its reading, kept clear of the bottom edge.
        double? cpuLabelY = last.CpuTemp is { } cpuPin
            ? Math.Min(Y(cpuPin) + 22, bottom - 20) : null;
        // The GPU label sits closer below its point (8 px) than the CPU label (22 px).
        double? gpuLabelY = last.GpuTemp is { } gpuPin
            ? Math.Min(Y(gpuPin) + 8, bottom - 20) : null;
        // Two labels within a label's height (~22 px) would overlap — stack
        // them, the hotter one above.
        if (cpuLabelY is { } cl && gpuLabelY is { } gl && Math.Abs(cl - gl) < 22)
        {
            // Example: cl = 120 and gl = 130 are 10 px apart, so top = min(141, bottom − 20). If
            // the GPU is not hotter, the CPU label moves to 119 and the GPU label to 141;
            // otherwise the two swap.
            double top = Math.Min(Math.Max(cl, gl) + 11, bottom - 20);
            (cpuLabelY, gpuLabelY) = last.GpuTemp <= last.CpuTemp
                ? (top - 22, top) : (top, top - 22);
        }

        if (last.GpuTemp is { } gpuNow)
        {
            AddEllipse(lastX, Y(gpuNow), 4.5, Palette.Get("Cyan"), null);
            // gpuLabelY was set above whenever GpuTemp has a value, so the null-forgiving Value is
            // safe to read here.
            if (!compact)
                AddText(Loc.Format("Chart_GpuPoint", Math.Round(gpuNow)),
                    16, FontWeights.ExtraBold, Palette.Get("Cyan"), labelX,
                    gpuLabelY!.Value, labelAlign, VAlign.Top);
        }
        if (last.CpuTemp is { } cpuNow)
        {
            double cpuY = Y(cpuNow);
            // This uses the same 10 °C threshold as the calm-mode hot test, but applied to this
            // sample's CPU reading.
            bool nearLimit = cpuNow >= TjMax - 10;
            var dotColor = nearLimit ? Palette.Bad : Palette.Text;
            if (nearLimit)
            {
                // Pulsing ring behind the dot while the CPU is near its limit.
                var pulse = AddEllipse(lastX, cpuY, 10, null, Palette.Bad, 2);
                // The ring is returned by AddEllipse so it can be handed to Motion for the pulse.
                Motion.SetPulse(pulse, true);
            }
            // The dot is added after the ring so it is drawn on top of it.
            AddEllipse(lastX, cpuY, 5, dotColor, null);
            if (!compact)
                AddText(Loc.Format("Chart_CpuPoint", Math.Round(cpuNow)),
                    16, FontWeights.ExtraBold, dotColor, labelX,
                    cpuLabelY!.Value, labelAlign, VAlign.Top);
        }
    }

    // --- primitives ----------------------------------------------------------

    private void AddLine(double x1, double y1, double x2, double y2, Brush brush, double thickness, double[]? dash = null)
    {
        // SnapsToDevicePixels on a 1px axis line keeps it one crisp row rather
        // than a half-lit 2px band on fractional-scale displays.
        var line = new Shapes.Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2,
            Stroke = brush, StrokeThickness = thickness, SnapsToDevicePixels = true };
        // WPF measures dash and gap lengths in multiples of the stroke thickness.
        if (dash is not null) line.StrokeDashArray = new DoubleCollection(dash);
        Children.Add(line);
    }

    private void AddRect(double x, double y, double w, double h, Brush fill)
    {
        // WPF does not accept negative sizes, so negative widths and heights are clamped to zero.
        var r = new Shapes.Rectangle { Width = Math.Max(0, w), Height = Math.Max(0, h), Fill = fill };
        SetLeft(r, x);
        SetTop(r, y);
        Children.Add(r);
    }

    private Shapes.Ellipse AddEllipse(double cx, double cy, double r, Brush? fill, Brush? stroke, double thickness = 0)
    {
        var e = new Shapes.Ellipse { Width = r * 2, Height = r * 2, Fill = fill, Stroke = stroke, StrokeThickness = thickness };
        // Converts the centre and radius into the top-left corner that Canvas positioning expects.
        SetLeft(e, cx - r);
        SetTop(e, cy - r);
        Children.Add(e);          // returned so the caller can animate it
        return e;
    }

    private void AddPolyline(IEnumerable<Point> points, Brush brush, double thickness)
    {
        // Rounded joins and caps.
        Children.Add(new Shapes.Polyline
        {
            Points = new PointCollection(points),
            Stroke = brush,
            StrokeThickness = thickness,
            StrokeLineJoin = PenLineJoin.Round,
            StrokeStartLineCap = PenLineCap.Round,
            StrokeEndLineCap = PenLineCap.Round,
        });
    }

    /// <summary>
    /// These choose which edge or centre of the text lands on the given x and y anchor.
    /// </summary>
    private enum HAlign { Left, Center, Right }
    private enum VAlign { Top, Center, Bottom }

    private void AddText(string text, double size, FontWeight weight, Brush brush,
        double x, double y, HAlign h, VAlign v)
    {
        var tb = new TextBlock { Text = text, FontSize = size, FontWeight = weight, Foreground = brush };
        // The text is measured with unbounded space to get its natural size before it is
        // positioned against the anchor.
        Children.Add(tb);
        tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        var sz = tb.DesiredSize;
        SetLeft(tb, h switch
        {
            HAlign.Center => x - sz.Width / 2,
            HAlign.Right => x - sz.Width,
            _ => x,
        });
        SetTop(tb, v switch
        {
            VAlign.Center => y - sz.Height / 2,
            VAlign.Bottom => y - sz.Height,
            _ => y,
        });
    }
}
