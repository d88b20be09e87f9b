// Stand-in for the Syncfusion WPF chart's axis, axis label, line series and adornment types (the Syncfusion chart is
// not served): the properties 002's XAML and code set, read by SfChart when it draws.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Charts")]

namespace Syncfusion.UI.Xaml.Charts
{
    /// <summary>
    /// Only three of SfChart's symbol shapes; the stub's SfChart draws any value other than Ellipse
    /// and Diamond as a cross.
    /// </summary>
    public enum ChartSymbol
    {
        Ellipse,
        Cross,
        Diamond,
    }

    public enum AxisLabelsIntersectAction
    {
        None,
    }

    public class ChartAxisLabel
    {
        public ChartAxisLabel(double position, object labelContent)
        {
            Position = position;
            LabelContent = labelContent;
        }

        public double Position { get; set; }

        public object LabelContent { get; set; }
    }

    /// <summary>
    /// These are plain properties, not dependency properties as in SfChart. None of them can be a
    /// binding target, and changing one after the chart has drawn does not redraw it.
    /// </summary>
    public class NumericalAxis : Control
    {
        public ObservableCollection<ChartAxisLabel> CustomLabels { get; } = new ObservableCollection<ChartAxisLabel>();

        public object Header { get; set; }

        public double? Minimum { get; set; }

        public double? Maximum { get; set; }

        public double? Interval { get; set; }

        public bool IsInversed { get; set; }

        /// <summary>Every label is drawn, as None asks.</summary>
        public AxisLabelsIntersectAction LabelsIntersectAction { get; set; }
    }

    public class ChartAdornmentInfo
    {
        public ChartSymbol Symbol { get; set; }

        public Brush SymbolStroke { get; set; }

        public Brush SymbolInterior { get; set; }

        public double SymbolWidth { get; set; }

        public double SymbolHeight { get; set; }
    }

    /// <summary>
    /// Holds only LineSeries, whereas SfChart's collection of this name holds any ChartSeries.
    /// </summary>
    public class ChartSeriesCollection : ObservableCollection<LineSeries>
    {
    }

    /// <summary>
    /// Points read from ItemsSource through the binding paths. Changed tells the chart to draw again: a new source, a
    /// change of the source collection, and with ListenPropertyChange a change of a point. The stand-in does not animate.
    /// </summary>
    public class LineSeries
    {
        private IEnumerable _itemsSource;

        internal event EventHandler Changed;

        public string Label { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                Watch(_itemsSource, false);
                _itemsSource = value;
                Watch(_itemsSource, true);
                OnChanged();
            }
        }

        public bool ListenPropertyChange { get; set; }

        public bool EnableAnimation { get; set; }

        public TimeSpan AnimationDuration { get; set; }

        public Brush Interior { get; set; }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }

        public ChartAdornmentInfo AdornmentsInfo { get; set; }

        internal IEnumerable<(double X, double Y)> Points()
            => (_itemsSource ?? Array.Empty<object>()).Cast<object>()
                .Select(item => (Read(item, XBindingPath), Read(item, YBindingPath)));

        private static double Read(object item, string path)
            => Convert.ToDouble(item.GetType().GetProperty(path).GetValue(item));

        private void Watch(IEnumerable source, bool subscribe)
        {
            if (source is INotifyCollectionChanged collection)
            {
                if (subscribe) collection.CollectionChanged += OnCollectionChanged;
                else collection.CollectionChanged -= OnCollectionChanged;
            }

            foreach (var item in (source ?? Array.Empty<object>()).OfType<INotifyPropertyChanged>())
            {
                if (subscribe) item.PropertyChanged += OnItemChanged;
                else item.PropertyChanged -= OnItemChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Watch(_itemsSource, false);
            Watch(_itemsSource, true);
            OnChanged();
        }

        private void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ListenPropertyChange)
            {
                OnChanged();
            }
        }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }
}
