/*
 * Shows a settings page where the user edits the server host name, port and endpoint, and saves
 * them through the view model's save command. The page creates its own view model and fills in two
 * version labels once. The text-box and button bindings are made on each activation and disposed
 * on deactivation.
 */
using Checkup.Client.Core;
using Checkup.Client.Core.ViewModels;
using Checkup.Client.WPF.Helpers;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Checkup.Client.WPF.Views
{
    /// <summary>
    /// SettingPage.xaml 的互動邏輯
    /// </summary>
    public partial class SettingPage : Page, IViewFor<SettingViewModel>
    {
        /// <summary>
        /// Stores the view model as a dependency property so WPF can bind and track it.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(SettingViewModel), typeof(SettingPage));

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // The cast throws if any other type is passed.
            set { ViewModel = (SettingViewModel)value; }
        }

        public SettingViewModel ViewModel
        {
            get { return (SettingViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); ; }
        }

        public SettingPage()
        {
            InitializeComponent();

            // Set before WhenActivated so the bindings have a view model.
            ViewModel = new SettingViewModel();

            CurrentVersion.Text = $"{CommonIoc.VersionNumber}";
            // The entry assembly's version, which can differ from the core version above.
            CurrentWPFVersion.Text = $"{System.Reflection.Assembly.GetEntryAssembly().GetName().Version}";

            this.WhenActivated(cleanup =>
            {
                this.Bind(ViewModel, vm => vm.ServerHostName, v => v.ServerHostName.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.ServerPort, v => v.ServerPort.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.ServerEndpoint, v => v.ServerEndpoint.Text).DisposeWith(cleanup);

                this.BindCommand(ViewModel, vm => vm.SaveSettingCommand, v => v.SaveButton).DisposeWith(cleanup);
            });
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowsHelper.OpenBrowser(@"https://author-homepage.example/");
        }

        /// <summary>
        /// Opens a fixed web page in the default browser.
        /// </summary>
        private void ContentElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowsHelper.OpenBrowser(@"https://www.facebook.com/exampleauthor");
        }

    }
}
