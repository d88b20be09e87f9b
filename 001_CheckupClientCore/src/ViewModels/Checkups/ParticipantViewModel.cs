/*
 * Keeps a hospital information service, injected or located through Splat, and a BackCommand that
 * navigates back through the located navigation service.
 */
using Checkup.Client.Core.Services;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Checkup.Client.Core.ViewModels.Checkups
{
    public class ParticipantViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly HospitalInformationService _hospitalInformationService;
        private readonly INavigationService _nav;

        public ViewModelActivator Activator { get; } = new();
        public ReactiveCommand<Unit, Unit> BackCommand { get; set; }

        public ParticipantViewModel(HospitalInformationService hospitalInformationService = null
            , IClipboardService clipboard = null)
        {
            // The navigation service always comes from the locator and cannot be injected.
            _nav = Locator.Current.GetService<INavigationService>();
            _hospitalInformationService = hospitalInformationService ?? Locator.Current.GetService<HospitalInformationService>();
            // Created in the constructor, so the command exists before the view activates.
            BackCommand = ReactiveCommand.Create(() => _nav.GoBack());
        }
    }
}
