/*
 * Menu view model whose four commands navigate to fixed pages through the located navigation
 * service, each returning the frame's navigation result. Construction also runs one update check:
 * the fetched version becomes NewVersionText, and NewVersionAvailable turns true when it is newer
 * than CommonIoc.VersionNumber.
 */
using Checkup.Client.Core;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Model;
using Checkup.Client.Core.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

namespace Checkup.Client.WPF.Usercontrols.Chrome
{
    public class MenuViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly INavigationService _nav;
        [ObservableAsProperty]
        public bool NewVersionAvailable { get; }
        [Reactive]
        public string NewVersionText { get; private set; }

        public ReactiveCommand<Unit, bool> OpenOperationCommand { get; }
        public ReactiveCommand<Unit, bool> OpenSummaryCommand { get; }
        public ReactiveCommand<Unit, bool> OpenSettingCommand { get; }
        public ReactiveCommand<Unit, bool> OpenCheckupCommand { get; }

        public ReactiveCommand<Unit, Versioning> CheckUpdateCommand { get; private set; }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public MenuViewModel()
        {
            // INavigationService must be registered with the locator before this view model is
            // built, or the Open commands fail when run.
            _nav = Locator.Current.GetService<INavigationService>();
            OpenOperationCommand = ReactiveCommand.Create(() => _nav.Navigate(PageList.SearchPage));
            OpenSummaryCommand = ReactiveCommand.Create(() => _nav.Navigate(PageList.StatisticPage));
            OpenSettingCommand = ReactiveCommand.Create(() => _nav.Navigate(PageList.SettingPage));
            OpenCheckupCommand = ReactiveCommand.Create(() => _nav.Navigate(PageList.CheckupManagementPage));

            // Only OK responses pass; any other response produces no value, leaving
            // NewVersionAvailable false and NewVersionText unset.
            CheckUpdateCommand = ReactiveCommand.CreateFromObservable(() => Locator.Current.GetService<NetworkClient>()
                .GetJsonAsync<Versioning>("https://checkup-updates.example/version.json")
                .Where(result => result.Item1 == Response.OK)
                .Select(r => r.Item2));

            // Subscribing to ThrownExceptions keeps a failed request from reaching ReactiveUI's
            // default exception handler, which would rethrow it.
            CheckUpdateCommand.ThrownExceptions.Subscribe();
            // Example: a fetched "2.1.0" against a running 2.0.5 makes NewVersionAvailable true;
            // if Version.Parse throws, the error ends in this subscribed ThrownExceptions.
            _ = CheckUpdateCommand.Execute().Do(versioning => NewVersionText = "รุ่น " + versioning.Version.ToString()).Select(versioning => Version.Parse(versioning.Version) > CommonIoc.VersionNumber).ToPropertyEx(this, p => p.NewVersionAvailable).ThrownExceptions.Subscribe();
        }
    }
}
