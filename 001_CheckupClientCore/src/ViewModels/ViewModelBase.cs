/*
 * Base view model that holds the shared instance, check-up, candidate and navigation services.
 * Each constructor argument left null is resolved from the Splat locator instead, and navigation
 * always comes from the locator.
 */
using Checkup.Client.Core.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Checkup.Client.Core.ViewModels
{
    public abstract class ViewModelBase : ReactiveObject, IActivatableViewModel
    {
        public ViewModelActivator Activator { get; } = new();

        protected readonly InstanceService instance;
        protected readonly ICheckUpService checkUpService;
        protected readonly ICandidateService candidateService;
        protected readonly INavigationService nav;

        protected ViewModelBase(ICheckUpService checkUpService = null,
                                InstanceService instance = null,
                                ICandidateService candidateService = null)
        {
            this.instance = instance ?? Locator.Current.GetService<InstanceService>();
            this.checkUpService = checkUpService ?? Locator.Current.GetService<ICheckUpService>();
            this.candidateService = candidateService ?? Locator.Current.GetService<ICandidateService>();
            if (nav == null)
            {
                nav = Splat.Locator.Current.GetService<INavigationService>();
            }
        }
    }
}
