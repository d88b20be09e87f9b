/*
 * Runs the search screen of a checkup client: finds candidates by typed text, selects one, and
 * manages that candidate's checkup visits. A search with exactly one match goes straight into the
 * select command. Selecting saves the candidate through the candidate service and copies it into
 * both this view model and the shared `instance` state. Setting `CurrentCandidate` then loads the
 * previous checkups, and setting `CurrentCheckup` enables the page-navigation menu and delete. The
 * select and search commands are built in the constructor. Everything else is rebuilt and disposed
 * with each activation.
 */
using Checkup.Client.Core;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Models.Queries;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Checkup.Client.WPF.ViewModels
{
    /// <summary>
    /// Most UI state is written through `[Reactive]` properties. Derived flags are
    /// `[ObservableAsProperty]` outputs, and they only update while the view is activated, because
    /// their pipelines are created inside `WhenActivated`.
    /// </summary>
    public class SearchViewModel: ReactiveObject, IActivatableViewModel
    {
        private readonly ICandidateService candidateService;
        private readonly InstanceService instance;
        private readonly ICheckUpService _checkUpService;
        private readonly HospitalInformationService _hospitalInformationService;
        private readonly INavigationService nav;

        /// <summary>
        /// Holds the candidate and VNMST pairs shown when a search returns zero or several matches.
        /// It is cleared on a single match, on a selection and on a search error.
        /// </summary>
        private readonly SourceList<(Candidate, VNMST_Entity)> _searchResult;

        private IDialogService _dialogService;

        public SearchViewModel(ICandidateService candidateService = null,
                               InstanceService instance = null,
                               ICheckUpService checkUpService = null,
                               HospitalInformationService hospitalInformationService = null,
                               INavigationService nav = null,
                               IDialogService dialogService = null)
        {
            Activator = new ViewModelActivator();
            _searchResult = new SourceList<(Candidate, VNMST_Entity)>();
            // Services not given are taken from the Splat locator.
            this.candidateService = candidateService ?? Locator.Current.GetService<ICandidateService>();
            this.instance = instance ?? Locator.Current.GetService<InstanceService>();
            this._checkUpService = checkUpService ?? Locator.Current.GetService<ICheckUpService>();
            this._hospitalInformationService = hospitalInformationService ?? Locator.Current.GetService<HospitalInformationService>();
            this.nav = nav ?? Locator.Current.GetService<INavigationService>();
            _dialogService = dialogService ?? Locator.Current.GetService<IDialogService>();

            // The bound result list follows the source list that the search command fills.
            SearchResult = new ObservableCollectionExtended<(Candidate, VNMST_Entity)>();
            // The subscription is never disposed; the list and its binding last as long as the
            // view model.
            _searchResult.Connect().Bind(SearchResult).Subscribe();

            // The select command is made first: the search command invokes it on a single match.
            SetUpSelectCommand();
            SetUpSearchCommand();

            // All subscriptions added to `cleanup` end when the view deactivates. The commands
            // created in this block are replaced on the next activation.
            this.WhenActivated((System.Reactive.Disposables.CompositeDisposable cleanup) =>
            {
                #region TodayCandidate

                // Picking one of today's candidates copies its hospital number into the search
                // box. A null pick is filtered out, so clearing the selection does not blank the
                // text.
                this.WhenAnyValue(v => v.SelectedTodayCandidate)
                    .Where(v => v != default)
                    .Select(v => v.HospitalNumber)
                    .BindTo(this, p => p.SearchText)
                    .DisposeWith(cleanup);

                #endregion

                #region SearchResult

                // Any change to the search text, including the one made by the binding above,
                // clears the today-candidate pick. A pick is therefore a one-shot action, and
                // choosing the same row again fires it again.
                this.WhenAnyValue(v => v.SearchText)
                    .Subscribe(_ => 
                    {
                        this.SelectedTodayCandidate = null;
                    })
                    .DisposeWith(cleanup);

                #endregion

                #region PreviousCheckUp

                // A new checkup is allowed only when a candidate is selected and no checkup is
                // open. For example, CurrentCandidate set and CurrentCheckup null gives true. Both
                // set gives false.
                var canNewCheckUp = this.WhenAnyValue(p => p.CurrentCheckup, p => p.CurrentCandidate)
                    .Select(c => c.Item1 == default && c.Item2 != default);

                canNewCheckUp
                    .ToPropertyEx(this, p => p.CanNewCheckUp)
                    .DisposeWith(cleanup)
                    .ThrownExceptions.Subscribe(DisplayError);

                SetUpLoadExitingCheckUpCommand(cleanup);

                #endregion

                #region MarkAsCompletedCommand

                SetUpMarkAsCompletedCommand(cleanup);

                #endregion

                #region CheckUpCandidate

                // The command's candidate parameter is ignored; the checkup is always created for
                // `CurrentCandidate`.
                NewCheckupCommand = ReactiveCommand.CreateFromObservable
                (
                    (Candidate candidate) =>
                        this._checkUpService.CreateCheckUp(this.CurrentCandidate),
                    canNewCheckUp
                );

                NewCheckupCommand
                    .Subscribe(checkup =>
                    {
                        // The new visit is stored in the shared instance first and then read back
                        // into `CurrentCheckup`, so both hold the same object.
                        this.instance.Current.CurrentCandidateCheckup = checkup;
                        this.CurrentCheckup = (this.instance.Current.CurrentCandidateCheckup);
                    })
                    .DisposeWith(cleanup);

                NewCheckupCommand.ThrownExceptions
                    .Subscribe(this.DisplayError)
                    .DisposeWith(cleanup);

                #endregion

                #region Display Control

                this.WhenAnyValue(p => p.CurrentCandidate)
                    .Select(c => c != default)
                    .ToPropertyEx(this, p => p.IsShowingResult)
                    .DisposeWith(cleanup);

                this.WhenAnyValue(p => p.CurrentCheckup)
                    .Select(c => c != default)
                    .ToPropertyEx(this, p => p.IsShowingMenu)
                    .DisposeWith(cleanup);

                #endregion

                #region Refresh

                // Fetches today's candidate list. Its results feed `TodayCandidates`, and its
                // running state feeds `IsRefreshing`.
                this.RefreshVisitorCommand = ReactiveCommand.CreateFromObservable(
                    (Unit _) => this.candidateService.GetTodayCandidatesAsync());

                this.RefreshVisitorCommand.IsExecuting
                    .ToPropertyEx(this, p => p.IsRefreshing)
                    .DisposeWith(cleanup);

                this.RefreshVisitorCommand
                    .ToPropertyEx(this, p => p.TodayCandidates)
                    .DisposeWith(cleanup);
                // Runs one refresh on each activation. The empty error handler keeps a failed
                // fetch from throwing out of this subscription, and the failure still reaches the
                // `ThrownExceptions` handler below.
                this.RefreshVisitorCommand.Execute().Subscribe(_ => { }, _ => { }).DisposeWith(cleanup);
                
                this.RefreshVisitorCommand.ThrownExceptions
                    .Subscribe(ex => { this.ShowedMessage = "TodayCandidate: " + ex.Message; });
                #endregion

                #region PreviousCheckUp

                // Loads the previous checkups of a candidate by its Id. It runs automatically
                // whenever `CurrentCandidate` becomes non-null, and again after a delete.
                var loadPreviousCheckUp = ReactiveCommand.CreateFromObservable<Candidate, IEnumerable<CheckUpInfo>>(GetPartialCheckupFromCandidate);

                loadPreviousCheckUp.Subscribe(r => 
                {
                    this.IsAnyPreviousCheckups = r.Any();
                });

                // The result is turned into an array so the bound list does not re-run the
                // service's enumeration.
                loadPreviousCheckUp
                    .Select(r => r.ToArray())
                    .ToPropertyEx(this, p => p.CurrentCandidatePreviousCheckUps)
                    .DisposeWith(cleanup);

                loadPreviousCheckUp.ThrownExceptions
                    .Subscribe((ex) => { this.ShowedMessage = "PreviousCheckup: " + ex.Message; });

                this.WhenAnyValue(p => p.CurrentCandidate)
                    .Where(c => c != default)
                    .InvokeCommand(loadPreviousCheckUp);
                #endregion

                #region Lab
                // Each navigation command below returns whatever bool `Navigate` yields for its
                // page and has no execution condition.
                this.OpenLabCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.LabPage)).DisposeWith(cleanup);
                #endregion

                #region CheckUp
                this.OpenCheckUpCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.CheckUpPage)).DisposeWith(cleanup);
                #endregion

                #region Spirometry

                this.OpenSpirometryCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.SpirometryPage))
                    .DisposeWith(cleanup);
                #endregion

                #region Audiometry

                this.OpenAudiometryCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.AudiometryPage))
                    .DisposeWith(cleanup);
                #endregion

                #region VisualAcuity

                this.OpenVisualAcuityExamCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.VisualAcuityPage))
                    .DisposeWith(cleanup);

                #endregion

                #region ColorBlindnessExam

                this.OpenColorBlindnessExamCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.ColorBlindnessPage))
                    .DisposeWith(cleanup);

                #endregion

                #region OccupationalEyeExam

                this.OpenOccupationalEyeExamCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.OccupationalVisionPage))
                    .DisposeWith(cleanup);
                #endregion

                #region TaskSelector

                this.OpenTaskSelector = ReactiveCommand.Create(() => this.nav.Navigate(PageList.TaskSelector))
                    .DisposeWith(cleanup);

                #endregion

                #region Exporter
                this.OpenNormalExportCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.ExportPage))
                    .DisposeWith(cleanup);

                this.OpenConfinedHeightExportCommand = ReactiveCommand.Create(() => this.nav.Navigate(PageList.ConfinedHeightExport))
                    .DisposeWith(cleanup);
                #endregion

                #region Delete Checkup
                // Delete is enabled only while a checkup is open.
                var hasCurrentCheckup = this.WhenAnyValue(p => p.CurrentCheckup).Select(s => s != default);

                // The yes/no dialog is shown when the command runs. A "no" is filtered out, so the
                // command completes without a value and no delete is sent. A "yes" deletes
                // `CurrentCheckup` by its Id.
                this.DeleteCheckUpCommand = ReactiveCommand.CreateFromObservable(() => 
                    Observable.Return(_dialogService.ShowYesNoDialog("ต้องการตรวจนี้ ?", "ลบรายการตรวจ"))
                        .Where(ok => ok).Select(_ => _checkUpService.DeleteCheckUp(CurrentCheckup.Id)).Switch(), hasCurrentCheckup);

                this.DeleteCheckUpCommand.Subscribe(r =>
                {
                    // Only a `ContentDeleted` response closes the checkup. Any other response
                    // leaves it open and unchanged.
                    if(r == Response.ContentDeleted)
                    {
                        this.instance.Current.CurrentCandidateCheckup = null;
                        this.CurrentCheckup = default;
                        // Reloads the previous-checkup list so the deleted visit disappears.
                        // `Take(1)` ends the subscription after one result.
                        loadPreviousCheckUp.Execute(CurrentCandidate).Take(1).Subscribe();
                    }
                });

                this.DeleteCheckUpCommand.ThrownExceptions
                    .Subscribe(this.DisplayError)
                    .DisposeWith(cleanup);

                #endregion
            });
        }

        #region Properties

        public ViewModelActivator Activator { get; }

        [Reactive] public string SearchText { get; set; }

        /// <summary>
        /// Set by each previous-checkup load; stays as is until the next load.
        /// </summary>
        [Reactive] public bool IsAnyPreviousCheckups { get; private set; }

        [Reactive] public string ShowedMessage { get; set; }

        /// <summary>
        /// The chosen row in the previous-checkup list; a non-null value enables
        /// `LoadPreviousCheckupCommand`.
        /// </summary>
        [Reactive] public CheckUpInfo SelectedCheckUpInfo { get; set; }

        [Reactive] public CandidateInfo SelectedTodayCandidate { get; set; }

        [Reactive] public Candidate CurrentCandidate { get; set; }

        [Reactive] public Visit CurrentCheckup { get; set; }

        /// <summary>
        /// The VNMST of the selected candidate; each non-null value triggers a new
        /// mark-as-completed check.
        /// </summary>
        [Reactive] public VNMST_Entity CurrentVNMST { get; set; }

        public IObservableCollection<(Candidate, VNMST_Entity)> SearchResult { get; private set; }

        /// <summary>
        /// Null disables `SelectCandidateCommand`. The search pipeline sets it before invoking that
        /// command on a single match.
        /// </summary>
        [Reactive] public (Candidate, VNMST_Entity)? SelectedResult { get; set; }

        [ObservableAsProperty] public bool IsRefreshing { get; }

        [ObservableAsProperty] public bool IsSearching { get; }

        [ObservableAsProperty] public bool IsShowingResult { get; }

        [ObservableAsProperty] public bool IsShowingMenu { get; }

        [ObservableAsProperty] public bool CanNewCheckUp { get; }

        /// <summary>
        /// The inverse of the mark-as-completed execution condition; it stays false until the first
        /// check for a VNMST returns.
        /// </summary>
        [ObservableAsProperty] public bool IsAlreadyMarkAsCompleted { get; }

        [ObservableAsProperty] public IEnumerable<CheckUpInfo> CurrentCandidatePreviousCheckUps { get; }

        [ObservableAsProperty] public IEnumerable<CandidateInfo> TodayCandidates { get; }

        #endregion

        #region Commands

        public ReactiveCommand<(Candidate, VNMST_Entity), (Candidate, VNMST_Entity)> SelectCandidateCommand { get; private set; }

        public ReactiveCommand<Candidate, Visit> NewCheckupCommand { get; private set; }

        public ReactiveCommand<CheckUpInfo, Visit> LoadPreviousCheckupCommand { get; private set; }

        public ReactiveCommand<VNMST_Entity, bool> MarkAsCompletedCommand { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<CandidateInfo>> RefreshVisitorCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenCheckUpCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenLabCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenSpirometryCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenAudiometryCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenVisualAcuityExamCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenColorBlindnessExamCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenNormalExportCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenConfinedHeightExportCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenOccupationalEyeExamCommand { get; private set; }

        public ReactiveCommand<Unit, bool> OpenTaskSelector { get; private set; }

        public ReactiveCommand<string, IEnumerable<(Candidate, VNMST_Entity)>> SearchCommand { get; private set; }

        public ReactiveCommand<System.Reactive.Unit, Core.Http.Response> DeleteCheckUpCommand { get; set; }

        #endregion

        /// <summary>
        /// Shared error sink for most commands; the last error replaces any earlier message.
        /// </summary>
        private void DisplayError(Exception ex)
        {
            this.ShowedMessage = ex.Message;
        }

        void SetUpMarkAsCompletedCommand(System.Reactive.Disposables.CompositeDisposable cleanup)
        {
            // A fixed doctor code passed to both the check and the add call, so they test and
            // write the same entry.
            var doctor = "A1930";

            // Pushing into this subject re-runs the "already added" check without a change to
            // `CurrentVNMST`.
            var tick = new Subject<VNMST_Entity>().DisposeWith(cleanup);

            // Each non-null VNMST from either source starts a query to see whether the visitor is
            // already in the visit table. `Switch` drops an older query when a newer one starts.
            // The answer is negated, so true means marking is still possible. `ObserveOn` moves
            // the result to the UI thread. `Publish().RefCount()` shares one query stream between
            // the property below and the command's execution condition.
            var canMarkAsCompleted = Observable
                    .Merge(tick, this.WhenAnyValue(p => p.CurrentVNMST))
                    .Where(r => r != default)
                    .Select(VNMST => _hospitalInformationService.HasAlreadyAddedVisitorToTable(VNMST, doctor))
                    .Switch()
                    .Select(v => !v)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Publish()
                    .RefCount();

            canMarkAsCompleted
                .Select(r => !r)
                .ToPropertyEx(this, p => p.IsAlreadyMarkAsCompleted)
                .DisposeWith(cleanup);

            // The command checks again before adding. If the visitor is already there, the `Where`
            // drops the value and the command completes with no result. After a successful add,
            // `CurrentVNMST` is pushed into `tick`. The check then reports "already added" and
            // disables the command.
            MarkAsCompletedCommand = ReactiveCommand.CreateFromObservable((VNMST_Entity VNMST) =>
                _hospitalInformationService.HasAlreadyAddedVisitorToTable(VNMST, doctor)
                    .Where(r => !r)
                    .Select(_ => _hospitalInformationService.AddVisitorToVisitTable(VNMST, doctor))
                    .Switch()
                    .Do(r =>
                    {
                        tick.OnNext(CurrentVNMST);
                    }),
                    canMarkAsCompleted
                );

            MarkAsCompletedCommand
                .ThrownExceptions
                .Subscribe(DisplayError);
        }

        private void SetUpLoadExitingCheckUpCommand(System.Reactive.Disposables.CompositeDisposable cleanup)
        {
            // Loading needs a selected previous checkup; the command parameter is what gets
            // loaded, not the selection itself.
            var canLoadPreviousCheckUp = this.WhenAnyValue(p => p.SelectedCheckUpInfo)
                .Select(v => v != default);

            LoadPreviousCheckupCommand = ReactiveCommand.CreateFromObservable<CheckUpInfo, Visit>(
                LoadExitingCheckUp,
                canLoadPreviousCheckUp);

            LoadPreviousCheckupCommand
                .ThrownExceptions
                .Subscribe(DisplayError);

            LoadPreviousCheckupCommand
                .Subscribe(checkup =>
                {
                    // A loaded visit replaces the open checkup in both the shared instance and
                    // this view model, which turns off `CanNewCheckUp` and shows the menu.
                    this.instance.Current.CurrentCandidateCheckup = checkup;
                    this.CurrentCheckup = (checkup);
                });
        }

        private void SetUpSearchCommand()
        {
            // Searching is blocked for null, empty or whitespace-only text.
            var canSearch = this.WhenAnyValue(p => p.SearchText).DistinctUntilChanged().Select(t => !string.IsNullOrWhiteSpace(t));

            // The search text is passed straight to the hospital information service, which
            // returns candidate and VNMST pairs.
            SearchCommand = ReactiveCommand.CreateFromObservable<string, IEnumerable<(Candidate, VNMST_Entity)>>(_hospitalInformationService.SearchCandidate, canSearch);

            SearchCommand
                .IsExecuting
                .ToPropertyEx(this, p => p.IsSearching);

            // Zero or several matches are shown in the result list. Zero matches also shows the
            // not-found message, and several matches clear the message. `r` is enumerated more
            // than once here, so each `Count()` and `Any()` goes over the returned sequence again.
            SearchCommand
                .Where(r => r.Count() != 1)
                .Subscribe(r =>
                {
                    this.ShowedMessage = r.Any() ? string.Empty : "ไม่พบบุคคลที่ค้นหา";

                    // `Edit` swaps the whole list in one change set, so the bound view sees a
                    // single update.
                    _searchResult.Edit(list =>
                    {
                        list.Clear();
                        list.AddRange(r);
                    });
                });

            // A single match skips the list. `SelectedResult` is assigned before the value is
            // passed on, so the select command's execution condition, which needs `SelectedResult`
            // to have a value, is already true when `InvokeCommand` checks it.
            SearchCommand
                .Where(r => r.Count() == 1)
                .Select(r =>
                {
                    ShowedMessage = string.Empty;
                    _searchResult.Clear();
                    SelectedResult = r.First();
                    return SelectedResult;
                })
                .InvokeCommand((ICommand)this.SelectCandidateCommand);

            // A failed search shows the error and empties any stale results.
            SearchCommand
                .ThrownExceptions
                .Subscribe(ex =>
                {
                    this.DisplayError(ex);
                    _searchResult.Clear();
                });
        }

        private void SetUpSelectCommand()
        {
            // Selection needs a chosen pair. `HasValue` is checked on the nullable tuple, not on
            // its items.
            var canSelect = this.WhenAnyValue(p => p.SelectedResult)
                .Select(t => t.HasValue);

            SelectCandidateCommand = ReactiveCommand.CreateFromObservable<(Candidate, VNMST_Entity), (Candidate, VNMST_Entity)>(
                candidateInfo => AddUpdateCandidate(candidateInfo),
                canSelect);

            // `ClearInstance` runs before the new candidate and VNMST are stored, so nothing from
            // an earlier candidate is kept. Setting `CurrentCandidate` starts the previous-checkup
            // load. Setting `CurrentCheckup` to null re-enables new checkups and hides the menu.
            SelectCandidateCommand
                .Subscribe(candidate =>
                {
                    _searchResult.Clear();
                    ShowedMessage = string.Empty;
                    instance.ClearInstance();
                    instance.Current.CurrentCandidate = candidate.Item1;
                    instance.Current.CurrentCandidateCheckup = null;
                    instance.Current.CurrentVNMST = candidate.Item2;

                    CurrentCandidate = candidate.Item1;
                    CurrentVNMST = candidate.Item2;
                    CurrentCheckup = null;
                }, ex => this.DisplayError(ex));

            // On failure the shared instance and all three current values are cleared, so no
            // half-selected candidate remains on screen.
            SelectCandidateCommand
                .ThrownExceptions
                .Subscribe(ex =>
                {
                    instance.ClearInstance();
                    CurrentCheckup = null;
                    CurrentVNMST = null;
                    CurrentCandidate = null;

                    this.DisplayError(ex);
                });
        }

        private IObservable<Visit> LoadExitingCheckUp(CheckUpInfo checkUpInfo)
        {
            return _checkUpService.LoadCheckUp(checkUpInfo);
        }

        /// <summary>
        /// Saves the candidate from the search result and returns the saved candidate paired with
        /// the search's VNMST. If a stored candidate has the same hospital number, its name,
        /// surname, gender and birth date are overwritten with the search values, and that stored
        /// entity is saved. Its other data, such as its Id, comes from the stored record. With no
        /// stored match, the search's candidate is saved as is.
        /// </summary>
        private IObservable<(Candidate, VNMST_Entity)> AddUpdateCandidate((Candidate, VNMST_Entity) candidateInfo)
        {
            Candidate foundCandidate = default;

            return candidateService.GetCandidateAsync(candidateInfo.Item1.HospitalNumber)
                .Select(candidate =>
                {
                    if (candidate != default)
                    {
                        foundCandidate = candidate;

                        if (candidate.Name != candidateInfo.Item1.Name)
                        {
                            candidate.Name = candidateInfo.Item1.Name;
                        }
                        if (candidate.Surname != candidateInfo.Item1.Surname)
                        {
                            candidate.Surname = candidateInfo.Item1.Surname;
                        }
                        if (candidate.Gender != candidateInfo.Item1.Gender)
                        {
                            candidate.Gender = candidateInfo.Item1.Gender;
                        }
                        if (candidate.BirthDate != candidateInfo.Item1.BirthDate)
                        {
                            candidate.BirthDate = candidateInfo.Item1.BirthDate;
                        }

                        return candidateService.AddUpdateCandidateAsync(candidate);
                    }

                    return candidateService.AddUpdateCandidateAsync(candidateInfo.Item1);
                })
                .Switch()
                .Select(v => (v.Item2, candidateInfo.Item2));
        }

        /// <summary>
        /// Supplies `loadPreviousCheckUp`; the candidate must be non-null, which the `Where` before
        /// `InvokeCommand` ensures.
        /// </summary>
        private IObservable<IEnumerable<CheckUpInfo>> GetPartialCheckupFromCandidate(Candidate candidate)
        {
            return candidateService.GetAllPartialCheckupsByCandidateId(candidate.Id);
        }
    }
}
