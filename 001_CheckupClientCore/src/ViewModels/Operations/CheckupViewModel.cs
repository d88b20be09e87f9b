/*
 * Loads one visit together with its personal, occupational and physical-examination records, edits
 * them, and saves all four back. The load command zips the four service loads into one tuple,
 * fills the Current records, and snapshots the visit's stored records into the Old properties.
 * Cancel copies those snapshots back over the Current records. Save sends all four records in
 * parallel and handles each reply by the type of entity it carries. OK replies update the tracked
 * visit, and conflict replies keep the database copy and its row version.
 */
using Checkup.Client.Core.Extensions;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Informations;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Checkup.Client.Core.ViewModels.Operations
{
    public class CheckupViewModel : OperationViewModelBase, IActivatableViewModel
    {
        /// <summary>
        /// Each service is either injected or resolved from the Splat locator in the constructor.
        /// </summary>
        readonly ICheckUpService _checkUpService;
        readonly ICheckUpEntityService<PersonalInformation> _personalInformationService;
        readonly ICheckUpEntityService<OccupationalInformation> _occupationalInformationService;
        readonly ICheckUpEntityService<PhysicalExamination> _physicalExaminationService;

        /// <summary>
        /// The Reactive attribute makes ReactiveUI.Fody raise change notifications, so bound views
        /// refresh when a record is replaced.
        /// </summary>
        [Reactive] public PersonalInformation CurrentPersonalInformation { get; set; }
        [Reactive] public OccupationalInformation CurrentOccupationalInformation { get; set; }
        [Reactive] public PhysicalExamination CurrentPhysicalExamination { get; set; }

        /// <summary>
        /// Hold the database copy returned with a Conflict reply so it can be shown beside the
        /// edited values; each save clears them to null.
        /// </summary>
        [Reactive] public PersonalInformation ConflictedPersonalInformation { get; set; }
        [Reactive] public OccupationalInformation ConflictedOccupationalInformation { get; set; }
        [Reactive] public PhysicalExamination ConflictedPhysicalExamination { get; set; }
        /// <summary>
        /// Plain copies taken at load time and used only by Cancel; they are null when the tracked
        /// visit had no such record.
        /// </summary>
        public PersonalInformation OldPersonalInformation { get; set; }
        public OccupationalInformation OldOccupationalInformation { get; set; }
        public PhysicalExamination OldPhysicalExamination { get; set; }

        protected override IReactiveCommand LoadCommandBase => LoadCommand;
        public override IReactiveCommand SaveCommandBase => SaveCommand;

        /// <summary>
        /// Any service left null falls back to the Splat locator, so tests can pass fakes while the
        /// app passes nothing.
        /// </summary>
        public CheckupViewModel(ICheckUpService checkUpService = null,
            ICheckUpEntityService<PersonalInformation> personalInformationService = null,
            ICheckUpEntityService<OccupationalInformation> occupationalInformationService = null,
            ICheckUpEntityService<PhysicalExamination> physicalExaminationService = null,
            InstanceService instance = null)
            : base(instance, default)
        {
            _checkUpService = checkUpService ?? Locator.Current.GetService<ICheckUpService>();
            _personalInformationService = personalInformationService ?? Locator.Current.GetService<ICheckUpEntityService<PersonalInformation>>();
            _occupationalInformationService = occupationalInformationService ?? Locator.Current.GetService<ICheckUpEntityService<OccupationalInformation>>();
            _physicalExaminationService = physicalExaminationService ?? Locator.Current.GetService<ICheckUpEntityService<PhysicalExamination>>();
            // Initialize is called only after all four service fields are assigned.
            Initialize();
        }

        protected override void SetUpCancelCommand()
        {
            // Adapt maps each Old snapshot onto the existing Current instance rather than
            // replacing it, so views bound to that instance see the restored values; a null
            // snapshot leaves its record as edited.
            CancelCommand = ReactiveCommand.Create(
                () =>
                {
                    OldPersonalInformation?.Adapt(CurrentPersonalInformation);
                    OldPhysicalExamination?.Adapt(CurrentPhysicalExamination);
                    OldOccupationalInformation?.Adapt(CurrentOccupationalInformation);
                    nav.GoBack();
                });
        }

        public ReactiveCommand<Unit, (Visit checkup, PersonalInformation pifDoc, OccupationalInformation ofDoc, PhysicalExamination peDoc)> LoadCommand { get; set; }
        protected override void SetUpLoadCommand()
        {
            // Zip pairs the nth item of each source, so the tuple is emitted only once all four
            // loads have produced a value.
            LoadCommand = ReactiveCommand.CreateFromObservable(
                () => _checkUpService.Load(TrackedVisit.Id)
                .Zip(_personalInformationService.LoadByCheckUp(TrackedVisit), (c, p) => (c, p))
                .Zip(_occupationalInformationService.LoadByCheckUp(TrackedVisit), (f, o) => (f.c, f.p, o))
                .Zip(_physicalExaminationService.LoadByCheckUp(TrackedVisit), (f, pe) => (f.c, f.p, f.o, pe)));

            LoadCommand.Subscribe(
                info =>
                {
                    TrackedVisit.VisitDate = info.checkup.VisitDate;
                    TrackedVisit.VisitType = info.checkup.VisitType;
                    TrackedVisit.RowVersion = info.checkup.RowVersion;

                    // A missing record becomes a new empty one tied to this visit, so views and
                    // Save never get a null record.
                    CurrentPersonalInformation = info.pifDoc ?? new PersonalInformation { VisitId = TrackedVisit.Id };
                    CurrentOccupationalInformation = info.ofDoc ?? new OccupationalInformation { VisitId = TrackedVisit.Id };
                    CurrentPhysicalExamination = info.peDoc ?? new PhysicalExamination { VisitId = TrackedVisit.Id };
                    // A null reading is replaced with an empty string before the form binds to it.
                    if (CurrentPhysicalExamination.ChestRadiograph_Reading == null) CurrentPhysicalExamination.ChestRadiograph_Reading = string.Empty;

                    // Snapshots come from the records stored on the tracked visit, not the ones
                    // just loaded, and Adapt copies them into new objects, so later edits to the
                    // Current records do not change them.
                    OldPersonalInformation = TrackedVisit.PersonalInformation?.Adapt(new PersonalInformation());
                    OldOccupationalInformation = TrackedVisit.OccupationalInformation?.Adapt(new OccupationalInformation());
                    OldPhysicalExamination = TrackedVisit.PhysicalExamination?.Adapt(new PhysicalExamination());
                });

            // Runs the load at once; the empty error handler keeps a failed load from raising an
            // unhandled error on this subscription.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });
            base.SetUpLoadCommand();
        }

        public ReactiveCommand<Unit, (Response response, object entity)> SaveCommand { get; set; }
        protected override void SetUpSaveCommand()
        {
            // Conflict and error state is cleared at the start of each save so leftovers from an
            // earlier attempt are not shown.
            SaveCommand = ReactiveCommand.CreateFromObservable(
                () =>
                {
                    ConflictedPersonalInformation = null;
                    ConflictedOccupationalInformation = null;
                    ConflictedPhysicalExamination = null;
                    ResetError();

                    // Merge runs the four saves together and passes their replies on in whatever
                    // order they arrive; each entity is cast to object so one stream can carry all
                    // four types.
                    return Observable.Merge(
                        _checkUpService.TrySave(TrackedVisit).Select(r => (r.response, r.entity as object)),
                        _personalInformationService.TrySave(CurrentPersonalInformation).Select(r => (r.response, r.entity as object)),
                        _occupationalInformationService.TrySave(CurrentOccupationalInformation).Select(r => (r.response, r.entity as object)),
                        _physicalExaminationService.TrySave(CurrentPhysicalExamination).Select(r => (r.response, r.entity as object)))
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(_ => { }, () => { if (!HasError) nav.GoBack(); });
                });

            SaveCommand.Subscribe(
                r =>
                {
                    switch (r.response)
                    {
                        case Response.OK:
                            // The reply is routed by its runtime type; for a Visit only the date,
                            // type and row version are copied onto the tracked visit.
                            if (r.entity is Visit c)
                            {
                                TrackedVisit.VisitDate = c.VisitDate;
                                TrackedVisit.VisitType = c.VisitType;
                                TrackedVisit.RowVersion = c.RowVersion;
                            }
                            else if (r.entity is PersonalInformation pif) TrackedVisit.PersonalInformation = pif;
                            else if (r.entity is OccupationalInformation of) TrackedVisit.OccupationalInformation = of;
                            else if (r.entity is PhysicalExamination pe) TrackedVisit.PhysicalExamination = pe;
                            break;
                        case Response.Conflict:
                            // Shows the conflict message; the entity in the reply is then kept and
                            // its row version copied into the edited record.
                            ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\n" +
                                "โปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                            // A Visit conflict has no Conflicted property, so only its row version
                            // is taken.
                            if (r.entity is Visit cd) TrackedVisit.RowVersion = cd.RowVersion;
                            else if (r.entity is PersonalInformation pifd)
                            {
                                ConflictedPersonalInformation = pifd;
                                // The edited values stay as typed, but the row version becomes the
                                // database's, so pressing Save again sends the latest version.
                                CurrentPersonalInformation.RowVersion = pifd.RowVersion;
                            }
                            else if (r.entity is OccupationalInformation ofd)
                            {
                                ConflictedOccupationalInformation = ofd;
                                CurrentOccupationalInformation.RowVersion = ofd.RowVersion;
                            }
                            else if (r.entity is PhysicalExamination ped)
                            {
                                ConflictedPhysicalExamination = ped;
                                CurrentPhysicalExamination.RowVersion = ped.RowVersion;
                            }
                            break;
                        // NotFound shows its own message; any other response falls through to a
                        // general error.
                        case Response.NotFound:
                            ShowError("ไม่พบ Visit Id นี้");
                            break;
                        default:
                            ShowError("ผิดพลาด");
                            break;
                    }
                }
                , () => { if (!HasError) nav.GoBack(); });

            // Exceptions thrown by any save are shown with their message.
            SaveCommand.ThrownExceptions.Subscribe(exception => ShowError(exception.Message));
        }
    }
}
