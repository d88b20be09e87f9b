/*
 * Drives an audiometry editing screen for the tracked visit. A load command fetches the personal,
 * occupational, physical-examination and audiogram records together, and separately fetches the
 * candidate's earlier audiograms. While the view is active, each edit to the current audiogram
 * re-runs its interpretation and moves the matching graph point. When an earlier audiogram is
 * selected, the same edits also recompute NIOSH and OSHA comparisons against it. Save writes all
 * four records at once, copies accepted results onto the tracked visit and keeps the server's copy
 * of any record that conflicts. Cancel copies the snapshots taken at load back into the edited
 * objects, and delete removes the audiogram after a yes/no dialog.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Client.Core.Services.Operations.Audiogram;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Models.Graph;
using Checkup.Core.Models.Operations.Audiogram;
using Checkup.Core.Models.Queries;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;


namespace Checkup.Client.Core.ViewModels.Operations
{
    public class AudiometryViewModel : OperationViewModelBase
    {
        #region Properties

        private readonly ICheckUpEntityService<PersonalInformation> _personalInformationService;
        private readonly ICheckUpEntityService<OccupationalInformation> _occupationalInformationService;
        private readonly ICheckUpEntityService<PhysicalExamination> _physicalExaminationService;
        private readonly IAudiogramService _audiogramService;
        private IDialogService _dialogService;

        [Reactive]
        public AudiogramData CurrentEntity { get; private set; }
        /// <summary>
        /// Copy of the visit's audiogram taken at load, used by cancel to restore values; null when
        /// the visit had none. It raises no change notification.
        /// </summary>
        public AudiogramData OldEntity { get; private set; }

        /// <summary>
        /// Server copy returned when saving the audiogram hits a concurrency conflict; cleared at
        /// the start of every save.
        /// </summary>
        [Reactive]
        public AudiogramData ConflictedEntity { get; private set; }

        [Reactive]
        public AudiogramResult AudiogramResult { get; private set; }

        [Reactive]
        public NIOSHResult NIOSHResult { get; private set; }

        [Reactive]
        public OSHAResult OSHAResult { get; private set; }

        [Reactive]
        public PersonalInformation CurrentPersonalInformation { get; set; }

        [Reactive]
        public OccupationalInformation CurrentOccupationalInformation { get; set; }

        [Reactive]
        public PhysicalExamination CurrentPhysicalExamination { get; set; }

        [Reactive]
        public PersonalInformation ConflictedPersonalInformation { get; set; }

        [Reactive]
        public OccupationalInformation ConflictedOccupationalInformation { get; set; }

        [Reactive]
        public PhysicalExamination ConflictedPhysicalExamination { get; set; }
        /// <summary>
        /// Load-time copies of the visit's other three records, restored by cancel when not null.
        /// </summary>
        public PersonalInformation OldPersonalInformation { get; set; }
        public OccupationalInformation OldOccupationalInformation { get; set; }
        public PhysicalExamination OldPhysicalExamination { get; set; }

        /// <summary>
        /// Filled by a separate subscription started from the load command, so it can arrive after
        /// the four main records.
        /// </summary>
        [Reactive]
        public IEnumerable<AudiometryInfo> PreviousAudiometry { get; private set; }

        [Reactive]
        public AudiometryInfo SelectedPreviousAudiometry { get; set; }

        private ObservablePoint GeneratePoint(double position, double dBA)
        {
            return new ObservablePoint(position, dBA);
        }

        /// <summary>
        /// Each array is created once in the constructor, and afterwards only the points' Y values
        /// change. Index 0 to 6 hold the 500, 1000, 2000, 3000, 4000, 6000 and 8000 values, as
        /// SetGraphPoint and the change switch assign them.
        /// </summary>
        public ObservablePoint[] LeftEarPoints { get; set; }
        public ObservablePoint[] RightEarPoints { get; set; }

        public ObservablePoint[] PreviousLeftEarPoints { get; set; }
        public ObservablePoint[] PreviousRightEarPoints { get; set; }
        #endregion Properties

        /// <summary>
        /// Hands the concrete commands to the base class through its abstract command properties.
        /// </summary>
        protected override IReactiveCommand LoadCommandBase => LoadCommand;
        public override IReactiveCommand SaveCommandBase => SaveCommand;
        /// <summary>
        /// Emits one tuple holding the four loaded records, any of which may be null.
        /// </summary>
        public ReactiveCommand<Unit, (PersonalInformation p, OccupationalInformation o, PhysicalExamination pe, AudiogramData e)> LoadCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ClearSelectedPreviousAudiometry { get; private set; }

        /// <summary>
        /// Builds seven points with X from 2 to 6 and Y of 0. Index 3, for example, sits at X 4.5
        /// and later receives the 3000 value.
        /// </summary>
        private ObservablePoint[] GeneratePointSet()
        {
            return new[]
            {
                GeneratePoint(2, 0),
                GeneratePoint(3, 0),
                GeneratePoint(4, 0),
                GeneratePoint(4.5, 0),
                GeneratePoint(5, 0),
                GeneratePoint(5.5, 0),
                GeneratePoint(6, 0),
            };
        }

        /// <summary>
        /// A service passed in takes precedence; any argument left null is resolved from Splat's
        /// Locator.
        /// </summary>
        public AudiometryViewModel
        (
            ICheckUpEntityService<PersonalInformation> personalInformationService = null,
            ICheckUpEntityService<OccupationalInformation> occupationalInformationService = null,
            ICheckUpEntityService<PhysicalExamination> physicalExaminationService = null,
            IAudiogramService audiogramService = null,
            IDialogService dialogService = null,
            InstanceService instance = null) : base(instance)
        {
            _personalInformationService = personalInformationService ?? Locator.Current.GetService<ICheckUpEntityService<PersonalInformation>>();
            _occupationalInformationService = occupationalInformationService ?? Locator.Current.GetService<ICheckUpEntityService<OccupationalInformation>>();
            _physicalExaminationService = physicalExaminationService ?? Locator.Current.GetService<ICheckUpEntityService<PhysicalExamination>>();
            _audiogramService = audiogramService ?? Locator.Current.GetService<IAudiogramService>();
            _dialogService = dialogService ?? Locator.Current.GetService<IDialogService>();
            Initialize();
            SetUpDeleteCommand();
            // Enabled only while something is selected. Clearing does not reset NIOSH, OSHA or the
            // previous-ear points, because the selection subscription below ignores null.
            ClearSelectedPreviousAudiometry = ReactiveCommand.Create(() => { SelectedPreviousAudiometry = null; }, this.WhenAnyValue(v => v.SelectedPreviousAudiometry).Select(v => v != null));
            LeftEarPoints = GeneratePointSet();
            RightEarPoints = GeneratePointSet();
            PreviousLeftEarPoints = GeneratePointSet();
            PreviousRightEarPoints = GeneratePointSet();

            // Both subscriptions are disposed on deactivation and set up again on the next
            // activation.
            this.WhenActivated(cleanup =>
            {

                 // Take(1) ties the change stream to the first non-null entity, so a later
                 // assignment of a different object to CurrentEntity is not followed. Do draws
                 // both ears from the loaded values once, before any change is listened to.
                 this.WhenAnyValue(p => p.CurrentEntity)
                .Where(a => a != null)
                .Take(1)
                .Do(_ =>
                {
                    AudiogramResult = CurrentEntity.Interpret();
                    SetGraphPoint(LeftEarPoints, CurrentEntity, false);
                    SetGraphPoint(RightEarPoints, CurrentEntity, true);
                })
                .Select(_ => CurrentEntity.Changed)
                .Switch()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(v =>
                {
                    // Every property change re-interprets the whole audiogram, whichever field
                    // changed.
                    AudiogramResult = CurrentEntity.Interpret();
                    if (SelectedPreviousAudiometry != null)
                    {
                        NIOSHResult = new NIOSHResult(SelectedPreviousAudiometry.Audiometry, CurrentEntity);
                        // Years between check-ups are days divided by 365. A previous check-up 730
                        // days ago gives 2.0, and leap days are not counted.
                        OSHAResult = new OSHAResult(TrackedCandidate.Gender, TrackedCandidate.Age, (DateTime.Now.Subtract(SelectedPreviousAudiometry.CheckUpDate).TotalDays / 365.0), CurrentEntity, SelectedPreviousAudiometry.Audiometry);
                    }
                    // Only the fourteen named threshold properties move a point, each to the same
                    // index SetGraphPoint uses. Other property changes only refresh the results
                    // above.
                    switch (v.PropertyName)
                    {
                        case "L_500":
                            LeftEarPoints[0].Y = CurrentEntity.L_500;

                            break;
                        case "L_1000":
                            LeftEarPoints[1].Y = CurrentEntity.L_1000;

                            break;
                        case "L_2000":
                            LeftEarPoints[2].Y = CurrentEntity.L_2000;

                            break;
                        case "L_3000":
                            LeftEarPoints[3].Y = CurrentEntity.L_3000;

                            break;
                        case "L_4000":
                            LeftEarPoints[4].Y = CurrentEntity.L_4000;

                            break;
                        case "L_6000":
                            LeftEarPoints[5].Y = CurrentEntity.L_6000;

                            break;
                        case "L_8000":
                            LeftEarPoints[6].Y = CurrentEntity.L_8000;

                            break;
                        case "R_500":
                            RightEarPoints[0].Y = CurrentEntity.R_500;

                            break;
                        case "R_1000":
                            RightEarPoints[1].Y = CurrentEntity.R_1000;

                            break;
                        case "R_2000":
                            RightEarPoints[2].Y = CurrentEntity.R_2000;

                            break;
                        case "R_3000":
                            RightEarPoints[3].Y = CurrentEntity.R_3000;

                            break;
                        case "R_4000":
                            RightEarPoints[4].Y = CurrentEntity.R_4000;

                            break;
                        case "R_6000":
                            RightEarPoints[5].Y = CurrentEntity.R_6000;

                            break;
                        case "R_8000":
                            RightEarPoints[6].Y = CurrentEntity.R_8000;

                            break;
                    }
                })
                .DisposeWith(cleanup);

                // A null selection is filtered out, so results from the last selection stay on
                // screen.
                this.WhenAnyValue(p => p.SelectedPreviousAudiometry)
               .Where(a => a != null)
               .Subscribe(prev =>
               {
                   NIOSHResult = new NIOSHResult(SelectedPreviousAudiometry.Audiometry, CurrentEntity);
                   OSHAResult = new OSHAResult(TrackedCandidate.Gender, TrackedCandidate.Age, (DateTime.Now.Subtract(SelectedPreviousAudiometry.CheckUpDate).TotalDays / 365.0), CurrentEntity, SelectedPreviousAudiometry.Audiometry);
                   // Draws the chosen earlier audiogram into its own point arrays, separate from
                   // the current ones.
                   SetGraphPoint(PreviousLeftEarPoints, prev.Audiometry, false);
                   SetGraphPoint(PreviousRightEarPoints, prev.Audiometry, true);
               })
                .DisposeWith(cleanup);
            });
        }

        private void SetUpDeleteCommand()
        {
            // Delete is allowed only for an audiogram with a non-zero Id. A blank one created at
            // load keeps its default Id and cannot be deleted.
            var canDelete = this.WhenAnyValue(p => p.CurrentEntity)
                .Select(p => p != null && p.Id != 0)
                ;

            DeleteCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                ResetError();
                // The dialog is shown when the command executes. Answering no leaves an empty
                // stream, so the subscriber below receives no result.
                return Observable.Return(_dialogService.ShowYesNoDialog("ต้องการลบรายการตรวจนี้ ?", "ลบรายการตรวจ"))
                    .Where(ok => ok)
                    .Select(_ => _audiogramService.Delete(CurrentEntity))
                    .Switch();
            }, canDelete);

            DeleteCommand
                .Subscribe(r =>
                {
                    switch (r)
                    {
                        case Response.OK:
                            // Removing the audiogram from the visit means later screens see none
                            // before this one is left.
                            TrackedVisit.Audiometry = null;
                            nav.GoBack();
                            break;

                        case Response.NotFound:
                            ShowError("ไม่พบการตรวจนี้");
                            break;

                        default:
                            ShowError("เกิดข้อผิดพลาด");
                            break;
                    }
                })
                ;

            // Exceptions from the dialog or the delete call are shown as an error message.
            DeleteCommand.ThrownExceptions.Subscribe(exception => { ShowError(exception.Message); });
        }

        public ReactiveCommand<Unit, Response> DeleteCommand { get; private set; }

        /// <summary>
        /// Overwrites the Y of all seven points in frequency order from one ear of the data, so the
        /// array must hold at least seven points.
        /// </summary>
        private void SetGraphPoint(ObservablePoint[] points, AudiogramData data, bool isRightEar)
        {
            if (isRightEar)
            {
                points[0].Y = data.R_500;
                points[1].Y = data.R_1000;
                points[2].Y = data.R_2000;
                points[3].Y = data.R_3000;
                points[4].Y = data.R_4000;
                points[5].Y = data.R_6000;
                points[6].Y = data.R_8000;
            }
            else
            {
                points[0].Y = data.L_500;
                points[1].Y = data.L_1000;
                points[2].Y = data.L_2000;
                points[3].Y = data.L_3000;
                points[4].Y = data.L_4000;
                points[5].Y = data.L_6000;
                points[6].Y = data.L_8000;
            }
        }

        protected override void SetUpLoadCommand()
        {
            LoadCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // This list is loaded outside the returned observable. The command's result does
                // not wait for it, and the command does not see its outcome.
                _audiogramService.LoadPreviousAudiometry(TrackedCandidate)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(previousAudiogram =>
                {
                    // Drops the entry whose Id equals the visit's Id and orders the rest newest
                    // check-up first.
                    PreviousAudiometry = previousAudiogram
                        .Where(a => a.Id != TrackedVisit.Id)
                        .OrderByDescending(a => a.CheckUpDate);
                });

                // Zip waits until each load has emitted and pairs their first values. If any load
                // completes without a value, the command emits nothing. The chained selectors
                // flatten the nested pairs into one four-field tuple.
                return _personalInformationService.LoadByCheckUp(TrackedVisit)
                .Zip(_occupationalInformationService.LoadByCheckUp(TrackedVisit), (p, o) => (p, o))
                .Zip(_physicalExaminationService.LoadByCheckUp(TrackedVisit), (f, pe) => (f.p, f.o, pe))
                .Zip(_audiogramService.LoadByCheckUp(TrackedVisit), (f, e) => (f.p, f.o, f.pe, e));
            });

            LoadCommand.Subscribe(data =>
            {
                // A missing record is replaced by a new one bound to the visit, so the screen and
                // save always have an object to work with.
                CurrentPersonalInformation = data.p ?? new PersonalInformation { VisitId = TrackedVisit.Id };
                CurrentOccupationalInformation = data.o ?? new OccupationalInformation { VisitId = TrackedVisit.Id };
                CurrentPhysicalExamination = data.pe ?? new PhysicalExamination { VisitId = TrackedVisit.Id };
                CurrentEntity = data.e ?? new AudiogramData { VisitId = TrackedVisit.Id };

                // The snapshots come from the tracked visit, not from the freshly loaded records.
                // Adapting into new instances gives separate copies, so later edits to the Current
                // objects do not change what cancel restores.
                OldEntity = TrackedVisit.Audiometry?.Adapt(new AudiogramData());
                OldPersonalInformation = TrackedVisit.PersonalInformation?.Adapt(new PersonalInformation());
                OldOccupationalInformation = TrackedVisit.OccupationalInformation?.Adapt(new OccupationalInformation());
                OldPhysicalExamination = TrackedVisit.PhysicalExamination?.Adapt(new PhysicalExamination());
            });

            // Runs the load at once. The empty handlers consume the result and keep a failed load
            // from raising out of this subscription.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });
            base.SetUpLoadCommand();
        }

        protected override void SetUpCancelCommand()
        {
            CancelCommand = ReactiveCommand.Create(() =>
            {
                if (OldEntity != null)
                {
                    // Copies the snapshot's values into the existing object instead of replacing
                    // it. The change subscription, which is bound to that instance, sees the
                    // restored values and redraws the graph.
                    OldEntity.Adapt(CurrentEntity);
                }
                else
                {
                    // The visit had no audiogram at load, so it is left without one.
                    TrackedVisit.Audiometry = null;
                }

                OldPersonalInformation?.Adapt(CurrentPersonalInformation);
                OldPhysicalExamination?.Adapt(CurrentPhysicalExamination);
                OldOccupationalInformation?.Adapt(CurrentOccupationalInformation);
                nav.GoBack();
            });
        }

        protected override void SetUpSaveCommand()
        {
            SaveCommand = ReactiveCommand.CreateFromObservable(() =>
                 {
                     ConflictedPersonalInformation = null;
                     ConflictedOccupationalInformation = null;
                     ConflictedPhysicalExamination = null;
                     ConflictedEntity = null;

                     ResetError();

                     // The four saves run concurrently. Each result pairs the response with the
                     // entity boxed as object, so a single stream can carry all four types for the
                     // switch below to sort by type.
                     return Observable.Merge
                    (
                        _personalInformationService.TrySave(CurrentPersonalInformation).Select(r => (r.response, (object)r.entity)),
                        _occupationalInformationService.TrySave(CurrentOccupationalInformation).Select(r => (r.response, (object)r.entity)),
                         _physicalExaminationService.TrySave(CurrentPhysicalExamination).Select(r => (r.response, (object)r.entity)),
                    _audiogramService.TrySave(CurrentEntity).Select(r => (r.response, (object)r.entity))
                    )
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(_ => { }, () =>
                    {
                        // Evaluated once the merged stream completes, so any single conflict or error
                        // keeps the screen open.
                        if (!HasError)
                        {
                            nav.GoBack();
                        }
                    });
                 });

            SaveCommand.Subscribe(r =>
            {
                switch (r)
                {
                    // On success, the entity returned by the service replaces the visit's copy,
                    // keeping the visit in step with what was stored.
                    case (Response.OK, PersonalInformation data):

                        TrackedVisit.PersonalInformation = data;

                        break;

                    case (Response.OK, OccupationalInformation data):

                        TrackedVisit.OccupationalInformation = data;

                        break;

                    case (Response.OK, PhysicalExamination data):

                        TrackedVisit.PhysicalExamination = data;

                        break;

                    case (Response.OK, AudiogramData e):

                        TrackedVisit.Audiometry = e;

                        break;

                    // A success that carries a null or unrecognised entity changes nothing.
                    case (Response.OK, _):

                        break;

                    // After a conflict, the server's copy is kept for display, and its RowVersion
                    // is copied onto the edited record. Saving again then sends the user's values
                    // against the latest version.
                    case (Response.Conflict, PersonalInformation data):

                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                        ConflictedPersonalInformation = data;
                        CurrentPersonalInformation.RowVersion = data.RowVersion;

                        break;

                    case (Response.Conflict, OccupationalInformation data):

                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                        ConflictedOccupationalInformation = data;
                        CurrentOccupationalInformation.RowVersion = data.RowVersion;

                        break;

                    case (Response.Conflict, PhysicalExamination data):

                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                        ConflictedPhysicalExamination = data;
                        CurrentPhysicalExamination.RowVersion = data.RowVersion;

                        break;

                    case (Response.Conflict, AudiogramData data):

                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                        ConflictedEntity = data;
                        CurrentEntity.RowVersion = data.RowVersion;

                        break;

                    // A conflict without a recognised entity only shows the message.
                    case (Response.Conflict, _):

                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                        break;

                    // Each non-success result reports an error, which also stops the completion
                    // handler from navigating back.
                    case (Response.NotFound, _):

                        ShowError("ไม่พบ Visit Id นี้");

                        break;

                    default:

                        ShowError("ผิดพลาด");

                        break;
                }
            });

            // A save that throws shows its message. The merged stream then never completes, so the
            // screen stays open.
            SaveCommand.ThrownExceptions.Subscribe(exception => { ShowError(exception.Message); });
        }

        /// <summary>
        /// Each emitted pair is one record's save outcome; a single execution emits up to four of
        /// them.
        /// </summary>
        public ReactiveCommand<Unit, (Response result, object entity)> SaveCommand { get; set; }
    }
}
