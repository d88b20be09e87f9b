using System;
using System.Linq;
using System.Reactive;
using ReactiveUI;
using Splat;
using Checkup.Core.Entities;
using Checkup.Client.Core.Services;
using Checkup.Core.Entities.Operations;
using Checkup.Client.Core.Http;
using System.Reactive.Linq;
using Mapster;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Core.Models.Operations.Spirometry;
using Checkup.Core;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using ReactiveUI.Fody.Helpers;
using System.ComponentModel.DataAnnotations;

namespace Checkup.Client.Core.ViewModels.Operations
{
    /// <summary>
    /// ViewModel for Spirometry
    /// </summary>
    public class SpriometryViewModel : OperationViewModelBase
    {
        /// <summary>
        /// Personal Information service
        /// </summary>
        private readonly ICheckUpEntityService<PersonalInformation> _personalInformationService;

        /// <summary>
        /// Occupational Information service
        /// </summary>
        private readonly ICheckUpEntityService<OccupationalInformation> _occupationalInformationService;

        /// <summary>
        /// Physical Examination service
        /// </summary>
        private readonly ICheckUpEntityService<PhysicalExamination> _physicalExaminationService;

        /// <summary>
        /// Spirometry service for loading / saving Spirometry.
        /// </summary>
        private readonly ICheckUpEntityService<SpirometryData> _spirometryService;

        /// <summary>
        /// To read the image from the PDF file.
        /// </summary>
        private readonly ISpirometryPdfReader _spirometryPdfReader;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// CropMode changes only through SetSpriometryCropModeCommand or a successful PDF load.
        /// </summary>
        [Reactive]
        public SpirometryCropMode CropMode { get; private set; }

        /// <summary>
        /// Where the top left corner of the crop is located.
        /// </summary>
        [Reactive]
        public (double X, double Y) CropperOrigin { get; set; }

        /// <summary>
        /// Width and Height of the crop.
        /// </summary>
        [Reactive]
        public (double W, double H) CropperSize { get; set; }

        /// <summary>
        /// Spirometry entity which is currently being edited.
        /// This must be a deep copy of one variable in 
        /// <see cref="Visit.Spirometry"/>
        /// </summary>
        [Reactive]
        public SpirometryData CurrentEntity { get; private set; }

        /// <summary>
        /// The currently edited personal information
        /// </summary>
        [Reactive]
        public PersonalInformation CurrentPersonalInformation { get; set; }

        /// <summary>
        /// The currently edited occupational information.
        /// </summary>
        [Reactive]
        public OccupationalInformation CurrentOccupationalInformation { get; set; }

        /// <summary>
        /// The currently edited physical examination
        /// </summary>
        [Reactive]
        public PhysicalExamination CurrentPhysicalExamination { get; set; }

        /// <summary>
        /// The spirometry data before any editing.
        /// So that, the values can be reverted when cancel is called.
        /// </summary>
        public SpirometryData OldEntity { get; private set; }

        /// <summary>
        /// The old personal information before editing.
        /// So that it can be reverted when cancel is called.
        /// </summary>
        public PersonalInformation OldPersonalInformation { get; private set; }

        /// <summary>
        /// The old physical examinations before editing.
        /// So that they can be reverted when the cancel is called.
        /// </summary>
        public PhysicalExamination OldPhysicalExamination { get; private set; }

        /// <summary>
        /// The old occupational information before editing.
        /// So that it can be reverted back when the cancel is called.
        /// </summary>
        public OccupationalInformation OldOccupationalInformation { get; private set; }

        /// <summary>
        /// If there was a concurrency conflict, 
        /// the later version of the database will be shown in this variable.
        /// </summary>
        [Reactive]
        public SpirometryData ConflictedEntity { get; private set; }

        /// <summary>
        /// If there was a concurrency conflict, 
        /// the later version of the database will be shown in this variable 
        /// for <see cref="PersonalInformation"/>
        /// </summary>
        [Reactive]
        public PersonalInformation? ConflictedPersonalInformation { get; private set; }

        /// <summary>
        /// If there was a concurrency conflict, 
        /// the later version of the database will be shown in this variable
        /// </summary>
        [Reactive]
        public OccupationalInformation? ConflictedOccupationalInformation { get; private set; }

        /// <summary>
        /// If there was a concurrency conflict, 
        /// the later version of the database will be shown in this variable
        /// </summary>
        [Reactive]
        public PhysicalExamination? ConflictedPhysicalExamination { get; private set; }

        /// <summary>
        /// Interprets the result and returns the label and color
        /// based on the result.
        /// </summary>
        [Reactive]
        public SpirometryResult SpirometryResult { get; private set; }
        
        /// <summary>
        /// Use this command to load <see cref="PersonalInformation"/>,
        /// <see cref="PhysicalExamination"/>,
        /// <see cref="OccupationalInformation"/>, and <see cref="SpirometryData"/>
        /// </summary>
        public ReactiveCommand<Unit, (
            PersonalInformation?,
            OccupationalInformation?,
            PhysicalExamination?,
            SpirometryData?)> LoadCommand { get; private set; }


        /// <summary>
        /// Use this command to delete a <see cref="SpirometryData"/>.
        /// </summary>
        public ReactiveCommand<Unit, Response> DeleteCommand { get; set; }

        /// <summary>
        /// Use this command to save all the edited data.
        /// </summary>
        public ReactiveCommand<Unit, (Response, object)> SaveCommand { get; set; }

        /// <summary>
        /// Use this command to retrieve data from the PDF.
        /// </summary>
        public ReactiveCommand<Unit, Unit> LoadPDFCommand { get; private set; }

        /// <summary>
        /// Common dialogue functions will be free from the presentation layer.
        /// The presentation layer must set this to the function that responds 
        /// to the equivalent request.
        /// </summary>
        public Func<string>? OpenFileDialogueFunc { get; set; }

        /// <summary>
        /// The method that the presentation layer must set 
        /// so that the viewmodel can render the image to the user.
        /// </summary>
        public Action<object>? RenderCroppedImage { get; set; }

        /// <summary>
        /// The method that the presentation layer must set 
        /// so that the viewmodel can render the image to the user.
        /// </summary>
        public Action<object>? RenderFullImage { get; set; }

        /// <summary>
        /// Indicates whether the mean arterial pressure is over 130
        /// </summary>
        [ObservableAsProperty]
        public bool IsMapOver130 { get; }

        /// <summary>
        /// The loading command for the base.
        /// </summary>
        protected override IReactiveCommand LoadCommandBase => LoadCommand;

        /// <summary>
        /// The saving command for the base.
        /// </summary>
        public override IReactiveCommand SaveCommandBase => SaveCommand;

        /// <summary>
        /// The constructor for the viewmodel.
        /// Should be singleton if possible.
        /// </summary>
        /// <param name="personalInformationService"></param>
        /// <param name="occupationalInformationService"></param>
        /// <param name="physicalExaminationService"></param>
        /// <param name="spirometryService"></param>
        /// <param name="dialogService"></param>
        /// <param name="instance"></param>
        /// <param name="pdf"></param>
        public SpriometryViewModel(
            ICheckUpEntityService<PersonalInformation>? personalInformationService = null,
            ICheckUpEntityService<OccupationalInformation>? occupationalInformationService = null,
            ICheckUpEntityService<PhysicalExamination>? physicalExaminationService = null,
            ICheckUpEntityService<SpirometryData>? spirometryService = null,
            IDialogService? dialogService = null,
            InstanceService? instance = null,
            ISpirometryPdfReader? pdf = null) : base (instance: instance)
        {
            // Dependency Injection
            _personalInformationService = personalInformationService
                ?? Locator.Current.GetService<ICheckUpEntityService<PersonalInformation>>()!;
            // Each service falls back to the Splat locator when no argument is given. The ! only
            // silences the compiler, so a missing registration leaves the field null.
            _occupationalInformationService = occupationalInformationService 
                ?? Locator.Current.GetService<ICheckUpEntityService<OccupationalInformation>>()!;
            _physicalExaminationService = physicalExaminationService
                ?? Locator.Current.GetService<ICheckUpEntityService<PhysicalExamination>>()!;
            _spirometryService = spirometryService 
                ?? Locator.Current.GetService<ICheckUpEntityService<SpirometryData>>()!;
            _dialogService = dialogService
                ?? Locator.Current.GetService<IDialogService>()!;
            _spirometryPdfReader = pdf 
                ?? Locator.Current.GetService<ISpirometryPdfReader>()!;

            // Initialize
            Initialize();
            SetUpDeleteCommand();

            // Load PDF
            LoadPDFCommand = ReactiveCommand.Create(() =>
            {
                HasError = false;
                // OpenFileDialogueFunc must be set by the presentation layer. A null file name
                // means the dialog was cancelled and nothing changes.
                var filename = OpenFileDialogueFunc!.Invoke();
                if (filename != null)
                {
                    // Exceptions thrown while reading go to LoadPDFCommand.ThrownExceptions, which
                    // sets HasError and shows the message.
                    _spirometryPdfReader.LoadPDF(filename);

                    // If reading does not succeed, the current readings and images are left
                    // untouched and no error is shown.
                    if (_spirometryPdfReader.IsSuccess)
                    {
                        CurrentEntity.FEV1 = _spirometryPdfReader.FEV1;
                        CurrentEntity.FVC = _spirometryPdfReader.FVC;
                        CurrentEntity.FEF25_75 = _spirometryPdfReader.FEF25_75;
                        CurrentEntity.PEF = _spirometryPdfReader.PEF;
                        RenderFullImage!(_spirometryPdfReader.FullImage!);
                        RenderCroppedImage!(_spirometryPdfReader.CroppedImage!);
                        // Leaving None enables SetSpriometryCropModeCommand and makes the crop
                        // subscription re-crop with the new mode.
                        CropMode = SpirometryCropMode.Old;
                    }
                }
            });

            // Crop command
            SetSpriometryCropModeCommand = ReactiveCommand.Create((SpirometryCropMode mode) =>
            {
                // Setting the mode also re-crops and re-renders through the crop subscription
                // while the view is active.
                CropMode = mode;
            }, 
            this.WhenAnyValue(p => p.CropMode)
                .Select(p => p != SpirometryCropMode.None));


            // PDF Command Errors
            LoadPDFCommand.ThrownExceptions
                .Subscribe(ex =>
                {
                    HasError = true;
                    // The concurrency flag is cleared so a PDF error is shown as a plain error,
                    // not as a save conflict.
                    HasConcurrencyConflict = false;
                    ErrorMessage = "ผิดผลาด: " + ex.Message;
                });

            // Activated - Setting up cancel and deactivation behaviors
            this.WhenActivated(cleanup => 
            {
                // Mean arterial pressure is estimated as SBP/3 + 2·DBP/3. For example, 180/120
                // gives 60 + 80 = 140, which is over 130. The readings come from
                // TrackedVisit.PhysicalExamination, not from CurrentPhysicalExamination.
                this.WhenAnyValue(
                    p => p.TrackedVisit.PhysicalExamination.SBP,
                    p => p.TrackedVisit.PhysicalExamination.DBP,
                    (sbp, dbp) => sbp / 3 + 2 * dbp / 3 > 130)
                        .ToPropertyEx(this, p => p.IsMapOver130)
                        .DisposeWith(cleanup);

                // This waits until both CurrentEntity and CurrentPhysicalExamination are non-null,
                // computes the result once, and then follows the Changed events of those two
                // instances. Because of Take(1), replacing either property later does not move the
                // subscription to the new object.
                this.WhenAnyValue(
                        p => p.CurrentEntity,
                        p => p.CurrentPhysicalExamination)
                    .Where(a => a.Item1 != null && a.Item2 != null)
                    .Take(1)
                    .Do(_ => UpdateSpirometryResult())
                    .Select(_ => Observable.Merge(
                        CurrentEntity?.Changed,
                        CurrentPhysicalExamination?.Changed))
                    .Switch()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => UpdateSpirometryResult())
                    .DisposeWith(cleanup);

                // WhenAnyValue emits the current values as soon as the view activates, before any
                // PDF is read. So ReCropImage and RenderCroppedImage run at activation, and
                // RenderCroppedImage must already be set by then.
                this.WhenAnyValue(
                        p => p.CropMode,
                        p => p.CropperOrigin,
                        p => p.CropperSize)
                    .Subscribe(cropper =>
                    {
                        _spirometryPdfReader.ReCropImage(
                            cropper.Item1,
                            cropper.Item2.X,
                            cropper.Item2.Y,
                            cropper.Item3.W,
                            cropper.Item3.H);

                        RenderCroppedImage!(_spirometryPdfReader.CroppedImage!);
                    })
                    .DisposeWith(cleanup);

                // The PDF reader is disposed when the view deactivates. Each visit of the page makes
                // a new view model with its own reader, so the disposed one is not used again.
                _spirometryPdfReader
                    .DisposeWith(cleanup);
            });
        }

        public ReactiveCommand<SpirometryCropMode, Unit> SetSpriometryCropModeCommand { get; set; }


        /// <summary>
        /// Sets up delete command
        /// </summary>
        private void SetUpDeleteCommand()
        {
            // An Id of 0 marks an entity that has never been saved, so deleting it is disabled.
            IObservable<bool> canDelete = this.WhenAnyValue(p => p.CurrentEntity)
                .Select(p => p != null && p.Id != 0);

            DeleteCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                ResetError();
                // The yes/no dialog is shown synchronously when the command runs. Answering no
                // yields an empty sequence, so the subscriber below never runs.
                return Observable
                    .Return(_dialogService.ShowYesNoDialog(
                        "ต้องการลบรายการตรวจนี้ ?",
                        "ลบรายการตรวจ"))
                    .Where(ok => ok)
                    .Select(_ => _spirometryService.Delete(CurrentEntity))
                    .Switch();
            }, canDelete);

            DeleteCommand
                .Subscribe(r =>
                {
                    if (r == Response.OK)
                    {
                        // A successful delete leaves the screen. NotFound and any other response
                        // keep the user here with an error.
                        TrackedVisit.Spirometry = null;
                        nav.GoBack();
                    } else if (r == Response.NotFound)
                    {
                        ShowError("ไม่พบการตรวจนี้");
                    } else
                    {
                        ShowError("เกิดข้อผิดพลาด");
                    }
                });

            DeleteCommand.ThrownExceptions
                .Subscribe(exception => ShowError(exception.Message));
        }

        /// <summary>
        /// Sets up "cancel" behavior.
        /// </summary>
        protected override void SetUpCancelCommand()
        {
            CancelCommand = ReactiveCommand.Create(() =>
            {
                // For Spirometry
                if (OldEntity != null)
                {
                    // Adapt copies the old values onto the existing instance, so bound controls
                    // keep the same object. If no spirometry existed before editing, the visit's
                    // reference is cleared instead.
                    OldEntity.Adapt(CurrentEntity);
                } else
                {
                    // The other three sections are reverted only when an old copy was taken. A
                    // section created new during loading is left as edited.
                    TrackedVisit.Spirometry = null;
                }

                // For Personal Information
                OldPersonalInformation?.Adapt(CurrentPersonalInformation);

                // For Physical Examination
                OldPhysicalExamination?.Adapt(CurrentPhysicalExamination);

                // For Occupational Information
                OldOccupationalInformation?.Adapt(CurrentOccupationalInformation);

                nav.GoBack();
            });
        }

        /// <summary>
        /// If CurrentEntity is null, SpirometryResult becomes null. CurrentPhysicalExamination and
        /// TrackedCandidate must be non-null when this runs.
        /// </summary>
        private void UpdateSpirometryResult()
        {
            SpirometryResult = CurrentEntity?.Interpret(
                        TrackedCandidate.Gender,
                        TrackedCandidate.Age,
                        CurrentPhysicalExamination.Height);
        }

        /// <summary>
        /// Sets up "loading" behavior
        /// </summary>
        protected override void SetUpLoadCommand()
        {
            // Loads personal, physical, and occupational information.
            // Merges into a data tuple.
            LoadCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // Zip emits only after all four loads have produced a value, pairing their first
                // results. If any load completes without a value, the command produces no data and
                // nothing is assigned.
                return _personalInformationService.LoadByCheckUp(TrackedVisit)
                    .Zip(_occupationalInformationService.LoadByCheckUp(TrackedVisit),
                        (p, o) => (p, o))
                    .Zip(_physicalExaminationService.LoadByCheckUp(TrackedVisit),
                        (f, pe) => (f.p, f.o, pe))
                    .Zip(_spirometryService.LoadByCheckUp(TrackedVisit), 
                        (f, e) => (f.p, f.o, f.pe, e));
            });

            // Showing Results when the command is loaded
            LoadCommand
                .Subscribe(data =>
                {
                    // Personal Information
                    CurrentPersonalInformation = data.Item1 ?? new PersonalInformation
                    {
                        VisitId = TrackedVisit.Id
                    };

                    // Occupational
                    CurrentOccupationalInformation = data.Item2 ?? new OccupationalInformation
                    {
                        VisitId = TrackedVisit.Id
                    };

                    // Physical
                    CurrentPhysicalExamination = data.Item3 ?? new PhysicalExamination
                    {
                        VisitId = TrackedVisit.Id
                    };

                    // Spirometry. Spirometry data is singular.
                    CurrentEntity = data.Item4 ?? new SpirometryData
                    {
                        VisitId = TrackedVisit.Id
                    };

                    // Setting up the deep copies.
                    // Saving Spirometry
                    OldEntity = TrackedVisit.Spirometry?
                        .Adapt(new SpirometryData());

                    // Saving Personal Information
                    OldPersonalInformation = TrackedVisit.PersonalInformation?
                        .Adapt(new PersonalInformation());

                    // Saving Occupational Information 
                    OldOccupationalInformation = TrackedVisit.OccupationalInformation?
                        .Adapt(new OccupationalInformation());

                    // Saving Physical Examination
                    OldPhysicalExamination = TrackedVisit.PhysicalExamination?
                        .Adapt(new PhysicalExamination());

                    // Load results render the stored graph image. RenderCroppedImage must be
                    // assigned before LoadCommand first produces data, because the command is
                    // executed at the end of this setup.
                    RenderCroppedImage!(CurrentEntity.GraphPNGImage!);
                });

            // Manually invoking LoadCommand on ViewModel Construction
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });

            // The base setup runs after LoadCommand has been created and started.
            base.SetUpLoadCommand();
        }

        /// <summary>
        /// Sets up "saving" behavior
        /// </summary>
        protected override void SetUpSaveCommand()
        {
            SaveCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // If the PNG is available...
                if (_spirometryPdfReader.PNGData != null)
                {
                    // A graph read from a PDF replaces the stored image. Without a PDF read, the
                    // existing GraphPNGImage is kept.
                    CurrentEntity.GraphPNGImage = _spirometryPdfReader.PNGData;
                }

                // Earlier conflict copies and errors are cleared before each attempt, so only
                // problems from this save are shown. Clearing the error first also lets Finally
                // decide navigation from this save alone.
                ConflictedPersonalInformation = null;
                ConflictedOccupationalInformation = null;
                ConflictedPhysicalExamination = null;
                ConflictedEntity = null;
                ResetError();

                // The four saves run concurrently. Each result arrives as a (response, entity)
                // pair and is routed by its runtime type. Finally runs once the merged sequence
                // ends, whether it completes or fails. It navigates back only if HasError is still
                // false at that point.
                return Observable.Merge(
                    _personalInformationService.TrySave(CurrentPersonalInformation).Select(r => (r.response, (object)r.entity)),
                    _occupationalInformationService.TrySave(CurrentOccupationalInformation).Select(r => (r.response, (object)r.entity)),
                    _physicalExaminationService.TrySave(CurrentPhysicalExamination).Select(r => (r.response, (object)r.entity)),
                    _spirometryService.TrySave(CurrentEntity).Select(r => (r.response, (object)r.entity)))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(r =>
                    {
                        if (r.response != Response.OK)
                        {
                            HasError = true;
                        }
                    }, _ => HasError = true)
                    .Finally(() =>
                    {
                        // If there is no error and everything is saved well.
                        // Don't run command on error because it will revert to the original
                        // data.
                        if (!HasError)
                        {
                            nav.GoBack();
                        }
                    });
            });

            SaveCommand.Subscribe(r =>
            {
                var (response, data) = r;
                switch (response)
                {
                    case Response.OK:
                        switch (data)
                        {
                            case PersonalInformation _:
                                // On success the visit takes the entity returned by the server,
                                // which carries the saved Id and RowVersion.
                                TrackedVisit.PersonalInformation = (PersonalInformation)data;
                                return;
                            case OccupationalInformation _:
                                TrackedVisit.OccupationalInformation = (OccupationalInformation)data;
                                return;
                            case PhysicalExamination _:
                                TrackedVisit.PhysicalExamination = (PhysicalExamination)data;
                                return;
                            case SpirometryData _:
                                TrackedVisit.Spirometry = (SpirometryData)data;
                                return;
                            default:
                                return;
                        }
                    case Response.Conflict:
                        ShowConflictError(
                            "Concurrency conflict | ผิดผลาด: " +
                            "พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้" +
                            " ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ" +
                            " \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหาก" +
                            "ยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");

                        switch (data)
                        {
                            case PersonalInformation _:
                                ConflictedPersonalInformation = (PersonalInformation)data;
                                // The server's RowVersion is copied onto the edited entity, so
                                // pressing save again sends the current edits against the latest
                                // version. ConflictedPersonalInformation holds the server copy for
                                // the user to compare.
                                CurrentPersonalInformation.RowVersion = ((PersonalInformation)data).RowVersion;
                                return;
                            case OccupationalInformation _:
                                ConflictedOccupationalInformation = (OccupationalInformation)data;
                                // Same rule as above: take the server RowVersion so the next save
                                // is checked against the latest occupational row.
                                CurrentOccupationalInformation.RowVersion = ((OccupationalInformation)data).RowVersion;
                                return;
                            case PhysicalExamination _:
                                ConflictedPhysicalExamination = (PhysicalExamination)data;
                                // Same rule as above, applied to the physical examination.
                                CurrentPhysicalExamination.RowVersion = ((PhysicalExamination)data).RowVersion;
                                return;
                            case SpirometryData _:
                                ConflictedEntity = (SpirometryData)data;
                                // Same rule as above, applied to the spirometry entity.
                                CurrentEntity.RowVersion = ((SpirometryData)data).RowVersion;
                                return;
                        }
                        // This is reached only when a conflict carries data of none of the four
                        // known types.
                        break;
                    case Response.NotFound:
                        ShowError("ไม่พบ Visit Id นี้");
                        break;
                    default:
                        ShowError("ผิดพลาด");
                        break;
                }
            });

            SaveCommand.ThrownExceptions
                .Subscribe(exception =>
                {
                    // This catches errors from any of the four saves. The message from the
                    // exception is shown as it is.
                    ShowError(exception.Message);
                });
        }
    }
}
