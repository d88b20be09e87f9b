/*
 * Backs a screen that takes name, surname and citizen ID rows pasted from the clipboard and looks
 * up each person's hospital number through HospitalInformationService, running up to five lookups
 * at a time. Candidates holds all pasted rows. A live filtered view of the rows whose
 * IsDataAvailable is false is bound into CandidatesWithoutHn, and its count feeds NoHnCount. Each
 * finished lookup pushes a percentage into a replay subject that drives Progress. Commands and
 * bindings are built only when the view activates, so the commands are null before the first
 * activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Checkup.Client.Core.Services;
using Checkup.Core.Models.Checkups;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Checkup.Client.Core.ViewModels.Checkups
{
    public class HNAvailabilityCheckViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly HospitalInformationService _hospitalInformationService;
        private readonly IClipboardService _clipboard;
        private readonly INavigationService _nav;
        /// <summary>
        /// Count of lookups finished in the current run; it is reset when the command starts and
        /// incremented atomically from lookup callbacks.
        /// </summary>
        private int _finishedTasks = 0;
        /// <summary>
        /// A replay subject hands a new subscriber every past value, so after reactivation Progress
        /// replays up to the latest percentage.
        /// </summary>
        private readonly ReplaySubject<double> _progress;

        public ViewModelActivator Activator { get; }
        public ReactiveCommand<Unit, bool> CheckHnAvailabilityCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> PasteCandidateFromExcelCommand { get; set; }
        public ReactiveCommand<Unit, Unit> BackCommand { get; set; }

        [Reactive]
        public ObservableCollectionExtended<HNSearchingData> Candidates { get; set; }

        [Reactive]
        public ObservableCollectionExtended<HNSearchingData> CandidatesWithoutHn { get; set; }

        [ObservableAsProperty]
        public bool IsSearching { get; }

        [ObservableAsProperty]
        public double Progress { get; }

        [ObservableAsProperty]
        public int NoHnCount { get; }

        public HNAvailabilityCheckViewModel(HospitalInformationService hospitalInformationService = null
            , IClipboardService clipboard = null)
        {
            Activator = new ViewModelActivator();
            Candidates = new ObservableCollectionExtended<HNSearchingData>();
            CandidatesWithoutHn = new ObservableCollectionExtended<HNSearchingData>();
            _progress = new ReplaySubject<double>();
            _nav = Locator.Current.GetService<INavigationService>();
            _clipboard = clipboard ?? Locator.Current.GetService<IClipboardService>();
            _hospitalInformationService = hospitalInformationService ?? Locator.Current.GetService<HospitalInformationService>();

            // AutoRefresh re-runs the filter when an item raises a property change, so a candidate
            // moves in or out as its lookup sets IsDataAvailable. Publish with RefCount shares one
            // upstream subscription between the two consumers below.
            var dynamicObservable = Candidates.ToObservableChangeSet()
                .AutoRefresh()
                .Filter(p => p.IsDataAvailable== false)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Publish()
                .RefCount();

            this.WhenActivated(cleanup =>
            {
                dynamicObservable.Bind(CandidatesWithoutHn)
                    .Subscribe()
                    .DisposeWith(cleanup);

                // Bind subscribes first, so it applies each change set before this reads the
                // count.
                dynamicObservable.Select(_ => CandidatesWithoutHn.Count)
                    .ToPropertyEx(this, p => p.NoHnCount)
                    .DisposeWith(cleanup);

                _progress.ObserveOn(RxApp.MainThreadScheduler)
                    .ToPropertyEx(this, p => p.Progress)
                    .DisposeWith(cleanup);

                PasteCandidateFromExcelCommand = ReactiveCommand.Create(PastCandidateFromExcel)
                    .DisposeWith(cleanup);

                // An empty subscription keeps a failing paste from reaching ReactiveUI's default
                // exception handler; the error is dropped.
                PasteCandidateFromExcelCommand.ThrownExceptions.Subscribe();

                CheckHnAvailabilityCommand = ReactiveCommand.CreateFromObservable(CheckCandidatesHn)
                    .DisposeWith(cleanup);

                CheckHnAvailabilityCommand.IsExecuting.ToPropertyEx(this, p => p.IsSearching);

                CheckHnAvailabilityCommand.ThrownExceptions.Subscribe();

                BackCommand = ReactiveCommand.Create(() =>
                    {
                        try
                        {
                            // The lookup command is disposed before navigating, and an
                            // ObjectDisposedException from that dispose is ignored so navigation
                            // still happens.
                            CheckHnAvailabilityCommand.Dispose();
                        }
                        catch (ObjectDisposedException)
                        {
                        }

                        _nav.GoBack();
                    })
                    .DisposeWith(cleanup);
            });
        }

        private void PastCandidateFromExcel()
        {
            var rows = _clipboard.ReadClipboard();

            if (rows is not null)
            {
                // Cells map by position: 0 is the name, 1 the surname and 2 the optional citizen
                // ID.
                Candidates.AddRange(rows.Select(c =>
                {
                    try
                    {
                        return new HNSearchingData()
                        {
                            Participant = new Checkup.Core.Entities.Checkups.Participant
                            {
                                Name = c[0],
                                Surname = c[1],
                                CitizenId = c.Length > 2 ? c[2] : string.Empty
                            }
                        };
                    }
                    catch (IndexOutOfRangeException)
                    {
                        // A row with fewer than two cells throws on c[1] or c[0]; this fallback
                        // fills missing cells with empty strings, so a one-cell row keeps only a
                        // name.
                        return new HNSearchingData()
                        {
                            Participant = new Checkup.Core.Entities.Checkups.Participant
                            {
                                Name = c.Length > 0 ? c[0] : string.Empty,
                                Surname = c.Length > 1 ? c[1] : string.Empty,
                                CitizenId = c.Length > 2 ? c[2] : string.Empty
                            }
                        };
                    }
                }));
            }
        }

        private IObservable<bool> CheckCandidatesHn()
        {
            // Progress for this run is measured against Candidates.Count at the moment each lookup
            // finishes.
            _finishedTasks = 0;
            // Defer delays each lookup until Merge(5) subscribes to it, so no more than five run
            // at once; results come out in completion order.
            return Candidates.ToObservable()
                .Select(x => Observable.Defer(() => CheckHn(x)))
                .Merge(5);
        }

        private IObservable<bool> CheckHn(HNSearchingData searchingData)
        {
            // The name search uses "Name Surname". An empty result marks the candidate as
            // unavailable and yields false.
            IObservable<bool> route1 = _hospitalInformationService
                .SearchCandidate(searchingData.Participant.Name + " " + searchingData.Participant.Surname)
                .Select(result =>
                {
                    if (!result.Any())
                    {
                        searchingData.IsDataAvailable = false;
                        // Progress is a percentage of all candidates, e.g. 3 finished of 12 gives
                        // 25.0; the count and its value are published as one step.
                        lock (_progress) _progress.OnNext(Interlocked.Increment(ref _finishedTasks) * 100.0 / Candidates.Count);
                        return false;
                    }

                    searchingData.IsDataAvailable = true;
                    // When there are several matches, HasMultipleHNs is set and the first match is
                    // used; Insert(2, "-") turns "123456" into "12-3456".
                    if (result.Count() > 1)
                        searchingData.HasMultipleHNs = true;
                    searchingData.Participant.HospitalNumber = result.First().Candidate.HospitalNumber.Insert(2, "-");
                    searchingData.Participant.BirthDate = result.First().Candidate.BirthDate;

                    lock (_progress) _progress.OnNext(Interlocked.Increment(ref _finishedTasks) * 100.0 / Candidates.Count);
                    return true;
                });

            // Sharing the citizen ID search means route2 and route3 together subscribe to the
            // service once, not twice.
            var searchById = _hospitalInformationService.SearchCandidateByCitizenId(searchingData.Participant.CitizenId).Publish().RefCount();
            var route2 = searchById.Where(r => r.Any()).Select(result =>
            {
                searchingData.IsDataAvailable = true;
                if (result.Count() > 1)
                    searchingData.HasMultipleHNs = true;

                searchingData.Participant.HospitalNumber = result.First().Candidate.HospitalNumber.Insert(2, "-");
                searchingData.Participant.BirthDate = result.First().Candidate.BirthDate;

                lock (_progress) _progress.OnNext(Interlocked.Increment(ref _finishedTasks) * 100.0 / Candidates.Count);
                return true;
            });

            // When the ID search returns nothing, Switch subscribes to the name search as the
            // fallback.
            var route3 = searchById.Where(r => !r.Any()).Select(_ => route1).Switch();

            // A citizen ID takes priority, with the name search as fallback; without one, a name
            // or surname triggers the name search; a row with neither gives false at once with no
            // progress step.
            if (!string.IsNullOrWhiteSpace(searchingData.Participant.CitizenId))
            {
                return Observable.Merge(route2, route3);
            }

            if (!string.IsNullOrWhiteSpace(searchingData.Participant.Name) ||
                !string.IsNullOrWhiteSpace(searchingData.Participant.Surname))
            {
                return route1;
            }

            return Observable.Return(false);
        }
    }
}
