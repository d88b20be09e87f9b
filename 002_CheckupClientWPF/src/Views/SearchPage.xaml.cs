/*
 * Drives a search page for checkup candidates: typing in a box and pressing Enter or the search
 * button runs a search, the results appear in a floating list held under the box, and picking one
 * loads that candidate's visit, identity and checkup history. The constructor creates the page's
 * own view model, positions the result list, then registers all bindings, command wiring and
 * keyboard and mouse handling inside one activation block, so they exist only while the page is
 * active. State moves both ways only for the search text and the selected items; everything else
 * flows from the view model into the controls. Commands for opening exams, exports and history
 * receive their parameters from the view model's current candidate, visit or selected checkup.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reactive.Subjects;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using Checkup.Core.Entities.Hospital;
using Checkup.Client.WPF.ViewModels;
using static Checkup.Client.WPF.Helpers.ConversionHelper;
using static Checkup.Core.Helper.ConversionHelperCore;

using ReactiveUI;

using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using Thread = System.Threading.Thread;

using Point = System.Windows.Point;

namespace Checkup.Client.WPF.Views
{
    public partial class SearchPage : Page, IViewFor<SearchViewModel> ,INotifyPropertyChanged
    {
        /// <summary>
        /// ReactiveUI's activation and binding helpers read the view model through this property,
        /// so it is a dependency property and WPF change notification reaches the bindings.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(SearchViewModel), typeof(SearchPage));
        public SearchViewModel ViewModel
        {
            get => (SearchViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped access required by IViewFor; assigning anything that is not a SearchViewModel
        /// throws an InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (SearchViewModel)value;
        }

        public SearchPage()
        {
            InitializeComponent();

            // The view model must exist before WhenActivated runs, because every binding below
            // reads from it.
            ViewModel = new SearchViewModel();

            // Runs before activation, because the result list has to sit under the search box even
            // before the first layout pass raises LayoutUpdated.
            SyncronizeSearchResultListViewPosition();

            // Everything added to cleanup is disposed when the page deactivates and rebuilt on the
            // next activation.
            this.WhenActivated(cleanup =>
            {
                this.Bind(ViewModel, vm => vm.SearchText, v => v.SearchTextBox.Text).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.SearchResult, v => v.SearchResultListView.ItemsSource).DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.SelectedResult, v => v.SearchResultListView.SelectedItem).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ShowedMessage, v => v.Message.Text).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CurrentCandidate.HospitalNumber, v => v.HN.Text).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CurrentVNMST.VN, v => v.VN.Text).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CurrentVNMST.VISITDATE, v => v.VN_DATE.Text, "datetime").DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.SelectedTodayCandidate, v => v.Visited.SelectedItem).DisposeWith(cleanup);


                // Resizes the layout before handing the list to Visited. For example, a null or
                // empty TodayCandidates makes isVisible false, because a null count compared with
                // 0 is false, so the column shrinks to Auto and the border collapses; one or more
                // items give a star-sized column and a visible border.
                this.WhenAnyValue(p => p.ViewModel.TodayCandidates)
                    .Do(items =>
                    {
                        var isVisible = items?.Count() > 0;
                        
                        TodayCandidatesColumn.Width = isVisible ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
                        VisitedBorder.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                    })
                    .BindTo(this, p => p.Visited.ItemsSource)

                    .DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CurrentCandidatePreviousCheckUps, v => v.PreviousCheckUps.ItemsSource).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.SelectedCheckUpInfo, v => v.PreviousCheckUps.SelectedItem).DisposeWith(cleanup);


                this.OneWayBind(ViewModel, vm => vm.CanNewCheckUp, v => v.NewCheckUp.Visibility).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CanNewCheckUp, v => v.CurrentCheckUpBorder.Visibility, true).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentCheckup.VisitDate, v => v.CurrentCheckUpDate.Text, "datetime").DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentCheckup.VisitType, v => v.CurrentVisitedType.Text, Checkup.Core.Helper.ConversionHelperCore.GetEnumDescription).DisposeWith(cleanup);
                
                // One flag shows or hides both the history list and its load button, and switches
                // the heading between two fixed labels.
                this.WhenAnyValue(p=>p.ViewModel.IsAnyPreviousCheckups).Subscribe(v =>
                {
                    var visible = BoolToVisiblity(v);
                    PreviousCheckUps.Visibility = visible;
                    LoadPreviousCheckup.Visibility= visible;
                    PreviousCheckUpText.Text = v ? "ประวัติการตรวจ" : "ไม่มีประวัติการตรวจ";
                }).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CurrentCandidate.Name, v => v.Candidate_Name.Text).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentCandidate.Surname, v => v.Surname.Text).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentCandidate.Gender, v => v.Gender.Text, Checkup.Core.Helper.ConversionHelperCore.GetEnumDescription).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentCandidate.BirthDate, v => v.BirthDate.Text, "date").DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentCandidate.Age, v => v.Age.Text, TruncateYear).DisposeWith(cleanup);

                // While a result is shown, the menu column takes 1.75 star shares and
                // VisitedBorder may grow freely; otherwise the column is Auto and VisitedBorder is
                // capped at 600 device-independent pixels.
                this.WhenAnyValue(p => p.ViewModel.IsShowingResult)
                    .Subscribe(
                        isShowingResult =>
                        {
                            Result.Visibility = BoolToVisiblity(isShowingResult);
                            Result2.Visibility = BoolToVisiblity(isShowingResult);
                            MenuColumn.Width = isShowingResult ? new GridLength(1.75, GridUnitType.Star) : GridLength.Auto;

                            VisitedBorder.MaxWidth = isShowingResult ? double.PositiveInfinity : 600;
                        })
                    .DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.IsShowingMenu, v => v.Menu.Visibility).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.IsAlreadyMarkAsCompleted, v => v.MarkAsCompleted.Visibility, true).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.IsAlreadyMarkAsCompleted, v => v.AlreadyMarked.Visibility).DisposeWith(cleanup);

                {
                    this.BindCommand(ViewModel, vm => vm.RefreshVisitorCommand, v => v.RefreshVisitor)
                       .DisposeWith(cleanup);

                    this.OneWayBind(ViewModel, vm => vm.IsRefreshing, v => v.RefreshVisitor.IsBusy)
                        .DisposeWith(cleanup);

                    // The current SearchText is passed as the command parameter, so the search
                    // uses the box's latest text.
                    this.BindCommand(ViewModel, vm => vm.SearchCommand, v => v.Search, vm => vm.SearchText)
                    .DisposeWith(cleanup);

                    this.OneWayBind(ViewModel, vm => vm.IsSearching, v => v.Search.IsBusy).DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.NewCheckupCommand, v => v.NewCheckUp, vm => vm.CurrentCandidate)
                        .DisposeWith(cleanup);


                    // Marking as completed acts on the current visit record, not on the candidate.
                    this.BindCommand(ViewModel, vm => vm.MarkAsCompletedCommand, v => v.MarkAsCompleted, vm => vm.CurrentVNMST)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenCheckUpCommand, v => v.OpenHistoryAndExamination)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenTaskSelector, v => v.OpenTaskSelector)
                        .DisposeWith(cleanup);



                    this.BindCommand(ViewModel, vm => vm.OpenLabCommand, v => v.OpenLab)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenSpirometryCommand, v => v.OpenSpirometry)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenAudiometryCommand, v => v.OpenAudiometry)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenVisualAcuityExamCommand, v => v.OpenEyeExam)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenColorBlindnessExamCommand, v => v.OpenColorBlindnessExam)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenNormalExportCommand, v => v.OpenExport)
                        .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenConfinedHeightExportCommand, v => v.OpenConfinedHeightExport)
                         .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.OpenOccupationalEyeExamCommand, v => v.OpenOccupationalEyeExam)
                         .DisposeWith(cleanup);

                    this.BindCommand(ViewModel, vm => vm.DeleteCheckUpCommand, v => v.DeleteCheckUp)
                        .DisposeWith(cleanup);

                    // Loads the history entry selected in PreviousCheckUps, which reaches the view
                    // model through the two-way binding above.
                    this.BindCommand(ViewModel, vm => vm.LoadPreviousCheckupCommand, v => v.LoadPreviousCheckup, vm => vm.SelectedCheckUpInfo)
                        .DisposeWith(cleanup);


                    // Groups today's visitors by VisitedTypeBinding each time a non-null list is
                    // assigned. GetDefaultView returns the same view for the same collection, so
                    // the name check stops a reassigned collection from gaining a second, nested
                    // grouping level.
                    this.WhenAnyValue(p => p.Visited.ItemsSource)
                        .Where(v => v != null)
                        .Subscribe(v =>
                        {
                            var view = (CollectionView)CollectionViewSource.GetDefaultView(Visited.ItemsSource);
                            var groupDescription = new PropertyGroupDescription("VisitedTypeBinding");
                            if (!view.GroupDescriptions.OfType<PropertyGroupDescription>().Any(g => g.PropertyName == groupDescription.PropertyName))
                                view.GroupDescriptions.Add(groupDescription);
                        })
                        .DisposeWith(cleanup);



                    // Publish and RefCount share one event subscription among all subscribers of
                    // this stream.
                    var canvasMouseDown = Observable.FromEventPattern(RootCanvas, "PreviewMouseLeftButtonDown").Publish().RefCount();
                    canvasMouseDown
                        .Subscribe(_ =>
                        {
                            // Clicking anywhere on the canvas except the result list empties the
                            // results, which closes the floating list; clicks on the list itself
                            // keep it open so an item can be picked.
                            if (!SearchResultListView.IsMouseOver && !SearchResultListView.IsStylusOver)
                                ViewModel.SearchResult.Clear();
                        });
                    // One shared KeyUp stream feeds both the Enter search and the key handler
                    // below.
                    var searchBoxKeyUp = Observable.FromEventPattern<KeyEventArgs>(SearchTextBox, "KeyUp").Publish().RefCount();
                    searchBoxKeyUp
                        .Where(key => key.EventArgs.Key == Key.Enter)
                        .Select(arg => ViewModel.SearchText)
                        .InvokeCommand(ViewModel, vm => vm.SearchCommand)
                        .DisposeWith(cleanup);

                    searchBoxKeyUp
                        .Select(key => key.EventArgs.Key)
                        .Subscribe(c =>
                        {
                        })
                        .DisposeWith(cleanup);

                    // PreviewKeyDown fires before the ListView handles the key itself, so the Up
                    // and Right handlers see the selection as it was before the key press.
                    var keydown = Observable.FromEventPattern(SearchResultListView, "PreviewKeyDown").Publish().RefCount();

                    keydown
                        .Where(key => key.EventArgs is KeyEventArgs e && e.Key == Key.Up)
                        .Subscribe(_ =>
                        {
                            // Up on the first result moves focus back to the search box instead of
                            // leaving it at the top of the list.
                            if (SearchResultListView.SelectedIndex == 0)
                            {
                                SearchTextBox.Focus();
                            }
                        })
                        .DisposeWith(cleanup);

                    // Right arrow dismisses the result list by emptying it.
                    keydown
                        .Where(key => key.EventArgs is KeyEventArgs e && e.Key == Key.Right)
                        .Subscribe(_ => ViewModel.SearchResult.Clear())
                        .DisposeWith(cleanup);


                    // A double-click on today's visitors runs the search with the current
                    // SearchText; the clicked item reaches the view model only through the
                    // SelectedTodayCandidate binding.
                    Observable.FromEventPattern(Visited, "MouseDoubleClick").Select(arg => ViewModel.SearchText)
                      .InvokeCommand(ViewModel, vm => vm.SearchCommand)
                      .DisposeWith(cleanup);

                    // A double-click on a result or Enter inside the list both pick the candidate,
                    // passing SelectedResult, which the two-way SelectedItem binding keeps
                    // current.
                    Observable.Merge(Observable.FromEventPattern(SearchResultListView, "MouseDoubleClick"),
                                     keydown.Where(key => key.EventArgs is KeyEventArgs e && e.Key == Key.Enter)
                        )
                        .Select(arg => ViewModel.SelectedResult)
                        .InvokeCommand(ViewModel, vm => vm.SelectCandidateCommand)
                        .DisposeWith(cleanup);
                }
            });
        }

        /// <summary>
        /// Keeps SearchResultBorder pinned below SearchTextBox in RootCanvas coordinates. For
        /// example, a box whose top-left corner maps to (120, 30) puts the border at left 120 and
        /// top 77.5, 47.5 units below the box's top edge. TransformToAncestor needs SearchTextBox
        /// to be inside RootCanvas in the visual tree.
        /// </summary>
        private void SyncronizeSearchResultListViewPosition()
        {
            {
                var p = SearchTextBox.TransformToAncestor(RootCanvas).Transform(new Point(0, 0));
                Canvas.SetTop(SearchResultBorder, p.Y + 47.5);
                Canvas.SetLeft(SearchResultBorder, p.X);
            }

            // Repeats the placement after every layout pass, so the list follows the box when the
            // window resizes or the layout shifts.
            Observable.FromEventPattern(RootCanvas, "LayoutUpdated")
                .Subscribe(_ =>
                {
                    var p = SearchTextBox.TransformToAncestor(RootCanvas).Transform(new Point(0, 0));
                    Canvas.SetTop(SearchResultBorder, p.Y + 47.5);
                    Canvas.SetLeft(SearchResultBorder, p.X);
                });
        }

        /// <summary>
        /// Raised by the X and Y setters on every assignment, including assignments of an unchanged
        /// value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private double x;
        public double X
        {
            get => x;
            set
            {
                x = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(X)));
            }
        }

        private double y;
        public double Y
        {
            get => y;
            set
            {
                y = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Y)));
            }
        }
    }
}
