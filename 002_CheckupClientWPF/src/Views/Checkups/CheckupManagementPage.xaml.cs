/*
 * Hosts the checkup management screen as a WPF page that creates its own
 * CheckupManagementViewModel. Each time the page is activated, it wires the view model's four
 * commands to buttons, its Participants to the participant list and its Progress pair to the
 * export progress bar. Every binding is disposed when the page deactivates.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Checkup.Client.WPF.ViewModels.Checkups;
using DynamicData.Binding;
using ReactiveUI;

namespace Checkup.Client.WPF.Views.Checkups
{
    public partial class CheckupManagementPage : Page, IViewFor<CheckupManagementViewModel>
    {
        /// <summary>
        /// Backs ViewModel with a dependency property, so the view model is held in WPF's property
        /// system and both accessors below read and write it there.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty
            = DependencyProperty.Register(nameof(ViewModel), typeof(CheckupManagementViewModel), typeof(CheckupManagementPage));

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value of any other type throws InvalidCastException here.
            set => ViewModel = (CheckupManagementViewModel)value;
        }

        public CheckupManagementViewModel ViewModel
        {
            get => (CheckupManagementViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public CheckupManagementPage()
        {
            InitializeComponent();

            ViewModel = new CheckupManagementViewModel();

            this.WhenActivated(cleanup =>
            {
                this.BindCommand(ViewModel, vm => vm.OpenExcelCommand, v => v.OpenExcel).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.SaveExcelCommand, v => v.ExportExcel).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.OpenHNAvailabilityCheckCommand, v => v.OpenHNAvailabilityCheckButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.ExportWordCommand, v => v.ExportWord).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.Participants, v => v.CurrentParticipants.ItemsSource).DisposeWith(cleanup);

                // Progress is a pair of pages exported and page count, turned into a percentage: 3
                // exported of 12 gives 3 * 100 / 12 = 25.
                this.OneWayBind(ViewModel, vm => vm.Progress, v => v.ExportProgress.Value, v =>
                {
                    var (exportProgress, pageCount) = v;
                    // A page count of zero, as before any export starts, shows 0 instead of
                    // dividing by zero.
                    if (pageCount == 0) return 0;
                    return exportProgress * 100 / pageCount;
                }).DisposeWith(cleanup);
            });
        }
    }
}
