/*
 * Hosts the HN availability check as a WPF page that builds its view model with two null
 * arguments. On activation it binds the back, paste and check actions, the candidate lists, the
 * searching flag and the progress value. The count of candidates without an HN both fills a text
 * box and decides whether their region is shown. All bindings are released when the page
 * deactivates.
 */
using System.Windows;
using System.Windows.Controls;
using Checkup.Client.Core.ViewModels.Checkups;
using ReactiveUI;
using System.Reactive.Disposables;

namespace Checkup.Client.WPF.Views.Checkups
{
    public partial class HNAvailabilityCheckPage : Page, IViewFor<HNAvailabilityCheckViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(HNAvailabilityCheckViewModel), typeof(HNAvailabilityCheckPage));

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (HNAvailabilityCheckViewModel)value;
        }

        public HNAvailabilityCheckViewModel ViewModel
        {
            get => (HNAvailabilityCheckViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public HNAvailabilityCheckPage()
        {
            // The view model is assigned before InitializeComponent, so it is already set when the
            // XAML content is loaded.
            ViewModel = new HNAvailabilityCheckViewModel(null, null);
            InitializeComponent();

            this.WhenActivated(cleanup =>
            {
                // BackCommand is passed to the header's CancelButtonCommand property as a plain
                // one-way value rather than through BindCommand, so the header control decides how
                // the command is invoked.
                this.OneWayBind(ViewModel, vm => vm.BackCommand, v => v.PageHeader.CancelButtonCommand).DisposeWith(cleanup);

                this.BindCommand(ViewModel, vm => vm.PasteCandidateFromExcelCommand, v => v.PasteCandidateButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.CheckHnAvailabilityCommand, v => v.CheckCandidateButton).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.Candidates, v => v.Candidates.ItemsSource).DisposeWith(cleanup);
                // The check button shows as busy for as long as IsSearching is true.
                this.OneWayBind(ViewModel, vm => vm.IsSearching, v => v.CheckCandidateButton.IsBusy).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.Progress, v => v.ProgressBar.Value).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CandidatesWithoutHn, v => v.CandidatesWithoutHn.ItemsSource).DisposeWith(cleanup);
                // A count of 0 collapses the region so it takes no layout space, and any positive
                // count shows it.
                this.OneWayBind(ViewModel, vm => vm.NoHnCount, v => v.CandidatesWithoutHnRegion.Visibility,
                    i => i > 0 ? Visibility.Visible : Visibility.Collapsed).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NoHnCount, v => v.NoHnCountBox.Text).DisposeWith(cleanup);
            });
        }
    }
}
