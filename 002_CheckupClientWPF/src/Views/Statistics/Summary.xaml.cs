/*
 * Shows a statistics summary for a chosen date range and creates its own view model. On activation
 * it wires the calendar, the Search button and three preset buttons to the candidate-loading
 * command. It also binds result lists and counts for display, and disposes every subscription on
 * deactivation. Calendar selections push sorted start and end dates into the view model, and
 * Search sends that range widened to whole days. Each preset sends a fixed range ending at
 * tomorrow's midnight.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Checkup.Client.Core.ViewModels.Statistics;
using Checkup.Client.WPF.ViewModels.Statistics;
using ReactiveUI;


namespace Checkup.Client.WPF.Views.Statistics
{
    public partial class Summary : IViewFor<SummaryViewModelCore>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(SummaryViewModelCore), typeof(Summary));

        public SummaryViewModelCore ViewModel
        {
            get => (SummaryViewModelCore)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped bridge for ReactiveUI; assigning anything other than a SummaryViewModelCore
        /// throws an InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (SummaryViewModelCore)value;
        }

        public Summary()
        {
            InitializeComponent();
            // Assigned before WhenActivated so the bindings below always find a view model.
            ViewModel = new SummaryViewModel();
            // Blacks out tomorrow onward, so no selection can extend past today.
            DateSelector.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.AddDays(1), DateTime.MaxValue));

            this.WhenActivated(cleanup =>
            {
                Observable.FromEventPattern<SelectionChangedEventArgs>(DateSelector, "SelectedDatesChanged")
                    .Subscribe(_ =>
                    {
                        // Sorting makes First and Last the earliest and latest dates whatever the
                        // drag direction; selecting the 10th then dragging back to the 7th gives
                        // start 7th, end 10th.
                        var range = DateSelector.SelectedDates.OrderBy(p => p.Date);
                        // An emptied selection leaves the previous range in the view model.
                        if (!range.Any()) return;
                        ViewModel.EndTimeSpan = range.Last();
                        ViewModel.StartTimeSpan = range.First();
                    }).DisposeWith(cleanup);

                var today = DateTime.Today;
                var thisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                // Starts from today at midnight, then steps back by DayOfWeek, where Sunday is 0;
                // on a Wednesday (3) this lands on the preceding Sunday.
                var thisWeek = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                thisWeek = thisWeek.AddDays(-(int)DateTime.Today.DayOfWeek);

                this.BindCommand(ViewModel, vm => vm.ExportSummaryCommand, v =>
                    v.ExportButton).DisposeWith(cleanup);
                
                this.BindCommand(ViewModel, vm => vm.LoadCandidateCommand, v =>
                        v.Search,
                    ViewModel.RangeObs.Select(r =>
                    {
                        // The tuple is a copy, so reassigning its fields changes only what is
                        // sent. Start drops to midnight and end moves to the next midnight, so the
                        // last day is fully included. For example, 7th 15:00 to 10th 09:00 becomes
                        // 7th 00:00 to 11th 00:00.
                        r.Item1 = r.Item1.Date;
                        r.Item2 = r.Item2.Date.AddDays(1);
                        return r;
                    })).DisposeWith(cleanup);

                // These ranges are fixed when the view activates, so a page left open past
                // midnight keeps the old day's values.
                this.BindCommand(ViewModel, vm => vm.LoadCandidateCommand, v =>
                    v.ThisMonthButton, Observable.Return((thisMonth, DateTime.Today.AddDays(1)))).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.LoadCandidateCommand, v =>
                    v.ThisWeekButton, Observable.Return((thisWeek, DateTime.Today.AddDays(1)))).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.LoadCandidateCommand, v =>
                    v.ThisDayButton, Observable.Return((today, DateTime.Today.AddDays(1)))).DisposeWith(cleanup);


                this.OneWayBind(ViewModel, vm => vm.FilteredCandidates, v => v.FilteredCandidates.ItemsSource)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.Audiometries, v => v.AudiometryList.ItemsSource)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.Spirometries, v => v.SpirometryList.ItemsSource)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.Visions, v => v.VisionsList.ItemsSource)
                    .DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CandidateCount, v => v.Count.Text)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.MaleCandidateCount, v => v.Male_Count.Text)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.FemaleCandidateCount, v => v.Female_Count.Text)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.DisplayDateRange, v => v.DateRange.Text)
                    .DisposeWith(cleanup);
            });
        }

        /// <summary>
        /// Toggles the custom date panel between shown and collapsed.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e) =>
            CustomDateBorder.Visibility =
                CustomDateBorder.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Releases the capture the calendar takes on a day click, so the next click on another
        /// control is not swallowed.
        /// </summary>
        private void DateSelector_OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            var source = e.OriginalSource as UIElement;
            if (source is CalendarDayButton || source is CalendarItem)
                source.ReleaseMouseCapture();
        }
    }
}
