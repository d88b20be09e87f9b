// Stand-in for Syncfusion.UI.Xaml.Charts.SfChart (the Syncfusion chart is not served): a control that draws its two
// numerical axes, their labels and headers, and each line series as lines and symbols on a Canvas. RenderSeries is
// private, as the real one is, and CertificatePage calls it by reflection to draw a chart that is in no window.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Syncfusion.UI.Xaml.Charts
{
    public class SfChart : Control
    {
        private const double LeftMargin = 56, BottomMargin = 44, TopMargin = 10, RightMargin = 16;
        private readonly Canvas _canvas = new Canvas { ClipToBounds = true };
        private ChartSeriesCollection _series;

        public SfChart()
        {
            AddVisualChild(_canvas);
            Series = new ChartSeriesCollection();
            // The stub draws only on load, on resize and on series changes. Unlike SfChart, a
            // later change to an axis, or to a series' Interior or AdornmentsInfo, leaves the old
            // drawing in place.
            Loaded += (_, _) => RenderSeries();
            SizeChanged += (_, _) => RenderSeries();
        }

        public NumericalAxis PrimaryAxis { get; set; }

        public NumericalAxis SecondaryAxis { get; set; }

        public ChartSeriesCollection Series
        {
            get => _series;
            set
            {
                if (_series != null)
                {
                    _series.CollectionChanged -= OnSeriesChanged;
                    foreach (var series in _series) series.Changed -= OnSeriesChanged;
                }

                _series = value;
                _series.CollectionChanged += OnSeriesChanged;
                foreach (var series in _series) series.Changed += OnSeriesChanged;
                RenderSeries();
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _canvas;

        protected override Size MeasureOverride(Size constraint)
        {
            _canvas.Measure(constraint);
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _canvas.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private void OnSeriesChanged(object sender, EventArgs e)
        {
            if (e is NotifyCollectionChangedEventArgs change)
            {
                foreach (var series in change.OldItems?.OfType<LineSeries>() ?? Enumerable.Empty<LineSeries>()) series.Changed -= OnSeriesChanged;
                foreach (var series in change.NewItems?.OfType<LineSeries>() ?? Enumerable.Empty<LineSeries>()) series.Changed += OnSeriesChanged;
            }

            RenderSeries();
        }

        private void RenderSeries()
        {
            _canvas.Children.Clear();
            double width = ActualWidth > 0 ? ActualWidth : Width, height = ActualHeight > 0 ? ActualHeight : Height;
            if (double.IsNaN(width) || double.IsNaN(height) || PrimaryAxis == null || SecondaryAxis == null)
            {
                return;
            }

            var points = _series.Select(s => s.Points().ToList()).ToList();
            var plot = new Rect(LeftMargin, TopMargin,
                Math.Max(1, width - LeftMargin - RightMargin), Math.Max(1, height - TopMargin - BottomMargin));
            var (xMin, xMax) = Range(PrimaryAxis, points.SelectMany(p => p).Select(p => p.X));
            var (yMin, yMax) = Range(SecondaryAxis, points.SelectMany(p => p).Select(p => p.Y));
            double ToX(double x) => plot.Left + plot.Width * Fraction(PrimaryAxis, x, xMin, xMax);
            double ToY(double y) => plot.Bottom - plot.Height * Fraction(SecondaryAxis, y, yMin, yMax);

            Add(new Line { X1 = plot.Left, Y1 = plot.Bottom, X2 = plot.Right, Y2 = plot.Bottom, Stroke = Brushes.Gray });
            Add(new Line { X1 = plot.Left, Y1 = plot.Top, X2 = plot.Left, Y2 = plot.Bottom, Stroke = Brushes.Gray });
            foreach (var (position, text) in Labels(PrimaryAxis, xMin, xMax))
            {
                double x = ToX(position);
                Add(new Line { X1 = x, Y1 = plot.Top, X2 = x, Y2 = plot.Bottom, Stroke = Brushes.Gainsboro });
                AddText(text, PrimaryAxis.FontSize, x, plot.Bottom + 2, 0.5, 0);
            }

            foreach (var (position, text) in Labels(SecondaryAxis, yMin, yMax))
            {
                double y = ToY(position);
                Add(new Line { X1 = plot.Left, Y1 = y, X2 = plot.Right, Y2 = y, Stroke = Brushes.Gainsboro });
                AddText(text, SecondaryAxis.FontSize, plot.Left - 4, y, 1, 0.5);
            }

            AddText(PrimaryAxis.Header?.ToString(), PrimaryAxis.FontSize, plot.Left + plot.Width / 2, height, 0.5, 1);
            AddText(SecondaryAxis.Header?.ToString(), SecondaryAxis.FontSize, 0, plot.Top + plot.Height / 2, 0, 0.5,
                new RotateTransform(-90));

            for (int i = 0; i < _series.Count; i++)
            {
                var series = _series[i];
                // The stroke thickness is fixed at 2, because this stub's LineSeries has no
                // StrokeThickness of its own, unlike SfChart's.
                var line = new Polyline { Stroke = series.Interior ?? Brushes.Black, StrokeThickness = 2 };
                foreach (var (x, y) in points[i])
                {
                    line.Points.Add(new Point(ToX(x), ToY(y)));
                }

                Add(line);
                if (series.AdornmentsInfo != null)
                {
                    foreach (var point in line.Points)
                    {
                        AddSymbol(series.AdornmentsInfo, point);
                    }
                }
            }
        }

        private static (double Min, double Max) Range(NumericalAxis axis, IEnumerable<double> values)
        {
            var all = values.Concat(axis.CustomLabels.Select(l => l.Position)).DefaultIfEmpty(0).ToList();
            double min = axis.Minimum ?? all.Min(), max = axis.Maximum ?? all.Max();
            return max > min ? (min, max) : (min, min + 1);
        }

        private static double Fraction(NumericalAxis axis, double value, double min, double max)
        {
            double fraction = (value - min) / (max - min);
            return axis.IsInversed ? 1 - fraction : fraction;
        }

        private static IEnumerable<(double Position, string Text)> Labels(NumericalAxis axis, double min, double max)
        {
            if (axis.CustomLabels.Count > 0)
            {
                return axis.CustomLabels.Select(l => (l.Position, l.LabelContent?.ToString()));
            }

            // With no positive Interval the stub always cuts the range into five equal steps,
            // while SfChart works out its interval from the axis length.
            double interval = axis.Interval is > 0 ? axis.Interval.Value : (max - min) / 5;
            int count = (int)Math.Floor((max - min) / interval + 1e-9);
            return Enumerable.Range(0, count + 1).Select(i => min + i * interval).Select(v => (v, v.ToString("0.##")));
        }

        private void Add(UIElement element) => _canvas.Children.Add(element);

        /// <summary>Places the text with its anchor (a fraction of its size) at the point.</summary>
        private void AddText(string text, double fontSize, double x, double y, double anchorX, double anchorY,
            Transform transform = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            var block = new TextBlock { Text = text, FontSize = fontSize, LayoutTransform = transform };
            block.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(block, x - block.DesiredSize.Width * anchorX);
            Canvas.SetTop(block, y - block.DesiredSize.Height * anchorY);
            Add(block);
        }

        private void AddSymbol(ChartAdornmentInfo info, Point at)
        {
            double w = info.SymbolWidth, h = info.SymbolHeight;
            Shape symbol = info.Symbol switch
            {
                ChartSymbol.Ellipse => new Ellipse { Width = w, Height = h },
                ChartSymbol.Diamond => new Polygon { Points = { new Point(w / 2, 0), new Point(w, h / 2), new Point(w / 2, h), new Point(0, h / 2) } },
                _ => new Path { Data = Geometry.Parse(FormattableString.Invariant($"M0,0 L{w},{h} M{w},0 L0,{h}")), StrokeThickness = 2 },
            };
            symbol.Stroke = info.SymbolStroke;
            symbol.Fill = info.Symbol == ChartSymbol.Cross ? null : info.SymbolInterior;
            Canvas.SetLeft(symbol, at.X - w / 2);
            Canvas.SetTop(symbol, at.Y - h / 2);
            Add(symbol);
        }
    }
}
