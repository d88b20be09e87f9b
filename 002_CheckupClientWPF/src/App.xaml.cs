using System.Windows;
using Checkup.Client.Core;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Generators;
using Checkup.Client.WPF.Services;
using Checkup.Client.WPF.Services.Generators.Clinic;
using Checkup.Client.WPF.Services.Reader;
using Microsoft.Extensions.Configuration;
using Splat;

namespace Checkup.Client.WPF
{
    public partial class App : Application
    {
        /// <summary>
        /// Everything is registered before the main window is made: its Menu resolves
        /// INavigationService when it is constructed.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // NetworkClient and SettingService read ServerUrl from the IConfiguration in the locator;
            // appsettings.json lies beside the program.
            IConfiguration configuration = new ConfigurationBuilder()
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .Build();
            Locator.CurrentMutable.RegisterConstant(configuration, typeof(IConfiguration));

            // ReactiveUI's WPF glue: view activation, DependencyProperty bindings, the Dispatcher
            // as main-thread scheduler and bool to Visibility.
            new ReactiveUI.Wpf.Registrations().Register((factory, serviceType) => Locator.CurrentMutable.Register(factory, serviceType));

            CommonIoc.RegisterCommonDependencies();

            var navigationService = new NavigationService();
            Locator.CurrentMutable.RegisterConstant(navigationService, typeof(INavigationService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new DialogService(), typeof(IDialogService));
            Locator.CurrentMutable.RegisterLazySingleton(() => new ClipboardService(), typeof(IClipboardService));
            // Transient: the spirometry view model disposes its reader, and each export disposes
            // its generator.
            Locator.CurrentMutable.Register(() => new SpirometryPdfReader(), typeof(ISpirometryPdfReader));
            Locator.CurrentMutable.Register(() => new MedicalCertificateGenerator(), typeof(IReportGenerator), "medicalcertificate");
            Locator.CurrentMutable.Register(() => new FitForConfinedSpaceReportGenerator(), typeof(IReportGenerator), "confinedspace");
            Locator.CurrentMutable.Register(() => new FitForHeightReportGenerator(), typeof(IReportGenerator), "height");

            var mainWindow = new MainWindow();
            MainWindow = mainWindow;
            navigationService.RootFrame = mainWindow.RootFrame;
            navigationService.Navigate(PageList.SearchPage);
            mainWindow.Show();
        }
    }
}
