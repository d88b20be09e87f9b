/*
 * Code-behind for a navigation menu control that builds its own MenuViewModel and shows its state.
 * On activation it binds four view-model commands to the menu buttons, plus a new-version notice
 * made of a text and a visibility flag. All bindings are added to the activation's cleanup, so
 * they end on deactivation and are rebuilt on the next activation. A click handler toggles the
 * IsPaneOpen flag, and a mouse-down handler opens a download page in the browser.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using Checkup.Client.WPF.Helpers;
using Checkup.Client.WPF.Usercontrols.Buttons;
using ReactiveUI;

namespace Checkup.Client.WPF.Usercontrols.Chrome
{
    /// <summary>
    /// Interaction logic for Menu.xaml
    /// </summary>
    public partial class Menu :  IViewFor<MenuViewModel>
    {
        /// <summary>
        /// Dependency property defaulting to false, so XAML can bind to or trigger on the pane
        /// state; ButtonBase_OnClick is the only code here that changes it.
        /// </summary>
        public static readonly DependencyProperty IsPaneOpenProperty =
        DependencyProperty.Register("IsPaneOpen", typeof(bool),
        typeof(Menu), new PropertyMetadata(false));

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(MenuViewModel),
                typeof(Menu), new PropertyMetadata(null));
        public bool IsPaneOpen
        {
            get => (bool) GetValue(IsPaneOpenProperty);
            set => SetValue(IsPaneOpenProperty, value);
        }

        public Menu()
        {
            InitializeComponent();
            // Set before WhenActivated so every binding below has a non-null source as soon as the
            // view activates.
            ViewModel = new MenuViewModel();

            this.WhenActivated(cleanup =>
            {
                this.BindCommand(ViewModel, vm => vm.OpenOperationCommand, v => v.OpenOperationButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.OpenSummaryCommand, v => v.OpenSummaryButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.OpenSettingCommand, v => v.OpenSettingButton).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.OpenCheckupCommand, v => v.OpenCheckupButton).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NewVersionText, v => v.NewVersionText.Text).DisposeWith(cleanup);
                // NewVersionAvailable is a bool, so ConversionHelper.BoolToVisiblity turns it into
                // the Visibility of the version grid.
                this.OneWayBind(ViewModel, vm => vm.NewVersionAvailable, v => v.VersionGrid.Visibility, ConversionHelper.BoolToVisiblity).DisposeWith(cleanup);
            });
        }

        /// <summary>
        /// Flips the current value, so each click alternates the pane between open and closed.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            IsPaneOpen = !IsPaneOpen;
        }
        /// <summary>
        /// Explicit IViewFor member used by ReactiveUI; assigning an object that is not a
        /// MenuViewModel throws InvalidCastException from the cast.
        /// </summary>
        object? IViewFor.ViewModel { get => ViewModel; set => ViewModel = (MenuViewModel)value; }
        public MenuViewModel ViewModel { get => (MenuViewModel) GetValue(ViewModelProperty); set=> SetValue(ViewModelProperty, value); }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes a fixed download address to WindowsHelper.OpenBrowser whenever the element
            // receives a mouse-down.
            WindowsHelper.OpenBrowser("https://updates.example/download/");
        }
    }
}
