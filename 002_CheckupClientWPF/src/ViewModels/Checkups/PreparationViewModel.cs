/*
 * Backs the session preparation page. The user can create a draft session, save it through
 * ICheckupSessionService, and pick a session from a list. A SourceList holds the sessions and is
 * mirrored into CheckupSessions on the UI scheduler. Observables on EditingCheckupSession and
 * SelectedCheckupSession drive IsSessionSelected and IsNewCheckupSessionRegionShown. Subscriptions
 * made inside WhenActivated live only while the view is active; the others are set up in the
 * constructor and are never disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Checkups;
using Checkup.Core.Entities.Checkups;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Checkup.Client.WPF.ViewModels.Checkups
{
    public class PreparationViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly ICheckupSessionService _checkupSessionService;
        private readonly INavigationService _nav;

        // SourceList
        private SourceList<CheckupSession> _checkupSessionSourceList;

        public ObservableCollectionExtended<CheckupSession> CheckupSessions;


        public PreparationViewModel(ICheckupSessionService checkupSessionService = null)
        {
            _nav = Locator.Current.GetService<INavigationService>();
            // An injected service takes precedence; null falls back to the Splat locator.
            _checkupSessionService = checkupSessionService ?? Locator.Current.GetService<ICheckupSessionService>();

            Activator = new ViewModelActivator();

            // create SourceList but not yet loaded!
            _checkupSessionSourceList = new SourceList<CheckupSession>();

            // Create a way to display the list of Session, but need to be loaded via the source list
            CheckupSessions = new ObservableCollectionExtended<CheckupSession>();

            // Create Action for save session, create new session and select session.
            SaveNewSessionCommand = ReactiveCommand.CreateFromObservable(SaveNewSession);
            CreateNewSessionCommand = ReactiveCommand.Create(CreateNewSession);
            SelectSessionCommand = ReactiveCommand.Create(SelectSession);

            var selectedSessionChanges = this.WhenValueChanged(x => x.SelectedCheckupSession);
            // Connect emits change sets, and Bind replays them into CheckupSessions on the main
            // thread. This subscription is set up outside activation, so it stays live from
            // construction.
            _checkupSessionSourceList
                .Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(CheckupSessions)
                .Subscribe();


            OpenHnAvailabilityCheckCommand = ReactiveCommand.Create(() => _nav.Navigate(PageList.HNAvailabilityCheck));
            OpenTestCommand = ReactiveCommand.Create(OpenTest);

            var isNotEditingSession = this.WhenValueChanged(p => p.EditingCheckupSession)
                                                  .Select(p => p is null);

            var isEditingSession = isNotEditingSession
                                                   .Select(p => !p);

            var hasSessionName = this.WhenAnyObservable(x => x.EditingCheckupSession!.Changed)
                                          .Select(o =>
                                          {
                                              return !string.IsNullOrWhiteSpace(EditingCheckupSession.Name);
                                          });

            // Starting a draft (any non-null editing session) clears IsSessionSelected. This
            // subscription is also active from construction.
            this.WhenAnyValue(p => p.EditingCheckupSession)
                .Where(p => p != null)
                .Subscribe(p => IsSessionSelected = false);
            var isSelectedIsNotNull = this.WhenAnyValue(p => p.SelectedCheckupSession).Select(p => p != null);
            this.WhenActivated(setup);
            void setup(CompositeDisposable disposables)
            {
                selectedSessionChanges
                    .Subscribe(p =>
                    {
                        // Writing the same value back raises no notification, because [Reactive]
                        // setters raise only on change, so this does not loop.
                        SelectedCheckupSession = p;
                        IsSessionSelected = p != null;
                    }).DisposeWith(disposables);
                // The new-session region is shown only while no draft is being edited.
                isNotEditingSession
                    .ToPropertyEx(this, x => x.IsNewCheckupSessionRegionShown, scheduler: RxApp.MainThreadScheduler);
                // Observing ThrownExceptions stops ReactiveUI from routing save failures to its
                // default handler. With this empty handler, a failed save is silently ignored.
                SaveNewSessionCommand.ThrownExceptions
                                     .Subscribe(ex =>
                                     {
                                     }).DisposeWith(disposables);
            }
        }

        public ViewModelActivator Activator { get; }

        public ReactiveCommand<Unit, CheckupSession> SaveNewSessionCommand { get; set; }

        public ReactiveCommand<Unit, CheckupSession> CreateNewSessionCommand { get; set; }

        public ReactiveCommand<Unit, IList<CheckupSession>> LoadAllSessionCommand { get; set; }

        public ReactiveCommand<Unit, Unit> SelectSessionCommand { get; set; }

        [Reactive]
        public CheckupSession? SelectedCheckupSession { get; set; }

        [Reactive]
        public bool IsSessionSelected { get; set; }

        [Reactive]
        public CheckupSession? EditingCheckupSession { get; set; }

        [ObservableAsProperty]
        public bool IsNewCheckupSessionRegionShown { get; }

        public ReactiveCommand<Unit, bool> OpenHnAvailabilityCheckCommand { get; set; }
        public ReactiveCommand<Unit, bool> OpenTestCommand { get; set; }

        private bool OpenTest() => _nav.Navigate(PageList.HNAvailabilityCheck);

        private bool OpenHn() => _nav.Navigate(PageList.ParticipantPage);


        #region Operation

        //Load all data to CheckupSessionSourceList.
        private void LoadAllSession(IList<CheckupSession> data) =>
            _checkupSessionSourceList.Edit(a =>
            {
                a.Clear();
                a.AddRange(data);
            });
            
        private CheckupSession CreateNewSession()
        {
            // The assignment expression yields the new draft, which becomes the command's output.
            // Date is today at midnight.
            return EditingCheckupSession = new CheckupSession()
            {
                Date = DateTime.Today
            };
        }
        
        //Save session through the session service.
        private IObservable<CheckupSession> SaveNewSession() => _checkupSessionService.Save(EditingCheckupSession);

        /// <summary>
        /// Ends editing and clears the selection; the argument is not read.
        /// </summary>
        private void SaveOrUpdate(CheckupSession a)
        {
            EditingCheckupSession = null;
            SelectedCheckupSession = null;
        }

        /// <summary>
        /// Sets the flag whether or not a session is actually selected.
        /// </summary>
        private void SelectSession() => IsSessionSelected = true;

        #endregion
    }
}
