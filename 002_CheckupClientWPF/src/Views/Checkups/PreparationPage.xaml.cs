/*
 * Code-behind for a WPF page that ReactiveUI ties to a PreparationViewModel. The constructor
 * creates the view model first and then loads the XAML. On activation it wires buttons to
 * view-model commands, the session list to the session collection and the current selection,
 * region visibility to view-model flags, and the text boxes and date picker to the session being
 * edited.
 */
using Checkup.Client.WPF.ViewModels.Checkups;
using ReactiveUI;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Views.Checkups
{
    /// <summary>
    /// Logika interakcji dla klasy PreparationPage.xaml
    /// </summary>
    public partial class PreparationPage : Page, IViewFor<PreparationViewModel>
    {
        /// <summary>
        /// Stores the view model so both WPF and ReactiveUI read and write the same value.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(PreparationViewModel), typeof(PreparationPage), new PropertyMetadata(null));

        public PreparationPage()
        {
            ViewModel = new PreparationViewModel(null);
            InitializeComponent();
            // The block runs on each activation, and bindings passed to DisposeWith are released
            // on deactivation.
            this.WhenActivated(cleanup =>
            {
                this.BindCommand(ViewModel, vm => vm.OpenHnAvailabilityCheckCommand, v => v.OpenHNAvailabilityCheckButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.OpenTestCommand, v => v.Test).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.CreateNewSessionCommand, v => v.CreateNewCheckupSessionButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.SaveNewSessionCommand,   v => v.SaveNewCheckupSessionButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.SelectSessionCommand, v => v.SelectCheckupSessionButton).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.CheckupSessions, v => v.SessionList.ItemsSource);
                this.Bind(ViewModel, vm => vm.SelectedCheckupSession, v => v.SessionList.SelectedItem);
                this.OneWayBind(ViewModel, vm => vm.IsNewCheckupSessionRegionShown, v => v.NewCheckupSessionRegion.Visibility);
                this.OneWayBind(ViewModel, vm => vm.IsSessionSelected, v => v.CheckupSessionRegion.Visibility);
                // ReactiveUI follows the whole property path, so replacing EditingCheckupSession
                // moves these bindings to the new object.
                this.Bind(ViewModel, vm => vm.EditingCheckupSession.Name,        v => v.Location.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.EditingCheckupSession.Description, v => v.Description.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.EditingCheckupSession.Date,        v => v.DatePicker.SelectedDate).DisposeWith(cleanup);
            });
        }

        public PreparationViewModel ViewModel { get => (PreparationViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }
        /// <summary>
        /// Non-generic IViewFor access; assigning an object of another type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (PreparationViewModel)value; }
    }
}
