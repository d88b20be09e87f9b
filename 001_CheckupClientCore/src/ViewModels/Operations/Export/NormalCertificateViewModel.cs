/*
 * Loads a visit's report data, lets the user edit a ReportData, saves it with concurrency-conflict
 * handling, and exports a Word medical certificate. SetUpLoadCommand builds LoadCommand and runs
 * it at once; its result fills CurrentEntity and keeps a copy in OldEntity so that cancelling can
 * restore it. SaveCommand sends CurrentEntity to the report service and acts on the Response it
 * gets back. NormalExportCommand is built on activation, and each value it yields goes on to
 * SaveCommand, so an export also saves. The busy flag and status text come from the IsExecuting
 * streams of all three commands.
 */
using Checkup.Client.Core.Helper;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Client.Core.Services.Generators;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Helper;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Checkup.Client.Core.ViewModels.Operations.Export
{
    public class NormalCertificateViewModel : OperationViewModelBase
    {
        private readonly ICheckUpService _checkUpService;
        private readonly ICheckUpEntityService<ReportData> _reportService;

        /// <summary>
        /// Gets the suggested file name and returns the chosen path, or null, in which case no
        /// document is generated.
        /// </summary>
        public Func<string, string> SaveFileDialogueFunc { get; set; }
        /// <summary>
        /// Must return a stream whose Length is known and that can seek, because the export reads
        /// it whole into a byte array and then disposes it.
        /// </summary>
        public Func<Stream> GraphRenderer { get; set; }

        private ReactiveCommand<Unit, (Visit Visit, ConfinedSpaceAndHeightReportData ConfinedSpaceDataView, ICollection<LabGroupItem> LabGroups)> LoadCommand;

        [Reactive]
        public ReportData CurrentEntity { get; private set; }
        [Reactive]
        public ReportData ConflictedEntity { get; private set; }
        /// <summary>
        /// Holds a copy of the visit's report taken at load time; SetUpCancelCommand copies it back
        /// into CurrentEntity.
        /// </summary>
        public ReportData OldEntity { get; private set; }
        public ReactiveCommand<Unit, (Response Reponse, ReportData Data)> SaveCommand { get; set; }
        public ReactiveCommand<Unit, Unit> NormalExportCommand { get; private set; }

        protected override IReactiveCommand LoadCommandBase => LoadCommand;
        public override IReactiveCommand SaveCommandBase => SaveCommand;

        public NormalCertificateViewModel(
            ICheckUpService checkUpService = default,
            ICheckUpEntityService<ReportData> reportService = default,
            InstanceService instance = null) : base(instance)
        {
            _checkUpService = checkUpService ?? Locator.Current.GetService<ICheckUpService>();
            _reportService = reportService ?? Locator.Current.GetService<ICheckUpEntityService<ReportData>>();
            Initialize();
            this.WhenActivated(cleanup =>
            {
                SetUpNormalExportCommand(cleanup);
                // If more than one command is running, the status text follows the order load,
                // save, export. IsBusy is true while any one of them runs.
                LoadCommandBase.IsExecuting.CombineLatest(SaveCommandBase.IsExecuting, NormalExportCommand.IsExecuting, (s1, s2, s3) => (s1, s2, s3))
                    .Select(v =>
                    {
                        if (v.s1)
                        {
                            WorkingTask = "กำลังโหลด";
                        }
                        else if (v.s2)
                        {
                            WorkingTask = "กำลังบันทึก";
                        }
                        else if (v.s3)
                        {
                            WorkingTask = "กำลังบันทึกเป็นไฟล์ Word";
                        }
                        else
                        {
                            WorkingTask = string.Empty;
                        }
                        return v.s1 || v.s2 || v.s3;
                    })
                    .Subscribe(isExecuting => IsBusy = isExecuting).DisposeWith(cleanup);
            });
        }

        /// <summary>
        /// Busy state is set by the subscription in the constructor, so this override leaves it
        /// untouched.
        /// </summary>
        protected override void SetBusyIndicator()
        {
            //Do nothing
        }

        private void ExportCommandExceptionHandler(Exception ex)
        {
            ErrorMessage = ex.Message;
            HasError = true;
            return;
        }

        private void SetUpNormalExportCommand(CompositeDisposable cleanup)
        {
            // Clears any earlier error before each export attempt.
            NormalExportCommand = ReactiveCommand.CreateFromObservable(() => {
                ErrorMessage = string.Empty;
                HasError = false;
                return Observable.FromAsync(async () =>
                {
                    // Puts the current edits on the visit so the generator reads them.
                    TrackedVisit.Report = CurrentEntity;
                    //Ensure that the graph is not null
                    if (TrackedVisit.Audiometry != null && TrackedVisit.Audiometry.GraphPNGImage == null)
                    {
                        using (var stream = GraphRenderer())
                        {
                            var data = new byte[stream.Length];
                            stream.Seek(0, SeekOrigin.Begin);
                            await stream.ReadAsync(data, 0, (int)stream.Length);
                            TrackedVisit.Audiometry.GraphPNGImage = data;
                        }
                    }

                    // If the dialogue returns null, the observable still completes with a value,
                    // so the chained SaveCommand still runs.
                    string filename = OpenFilePickerDialogue();
                    if (filename != null)
                    {
                        await Task.Run(() =>
                        {
                            // Resolves the generator registered under this contract name and
                            // disposes it after use. Generation runs on the thread pool so the UI
                            // stays responsive.
                            using var reportGenerator = Locator.Current.GetService<IReportGenerator>("medicalcertificate");
                            reportGenerator.Generate(TrackedCandidate, TrackedVisit, filename);
                        });
                    }
                });
            }).DisposeWith(cleanup);

            // Each completed export runs SaveCommand. An OK response from that save navigates
            // back.
            NormalExportCommand.InvokeCommand(SaveCommand);
            // Export errors are handled on the main thread because they set bound error
            // properties.
            NormalExportCommand.ThrownExceptions.ObserveOn(RxApp.MainThreadScheduler).Subscribe(ExportCommandExceptionHandler);
        }


        private string OpenFilePickerDialogue(string overrideName = null)
        {
            // For example, a visit on some date of a given type for a candidate named A B gives
            // "<date>_<type>_A_B.docx". The only call here passes no overrideName, so this
            // visit-based form is used.
            var body = (string.IsNullOrEmpty(overrideName))
                ? TrackedVisit.VisitDate.ToDate() + "_" + TrackedVisit.VisitType.GetEnumDescription() + "_" + TrackedCandidate.Name + "_" + TrackedCandidate.Surname + ".docx"
                : overrideName + ".docx";
            return SaveFileDialogueFunc(body);
        }
        protected override void SetUpLoadCommand()
        {
            LoadCommand = ReactiveCommand.CreateFromObservable(() => {
                // Select with an async lambda yields tasks, and Switch flattens them. If a newer
                // data item arrives before a parse finishes, the older result is dropped.
                return _checkUpService.LoadReportPageData(TrackedVisit)
                    .Select(async data =>
                 {
                     ConfinedSpaceAndHeightReportData confinedSpaceDataView = null;
                     ICollection<LabGroupItem> labGroups = null;
                     // A parse failure here is not caught, so it fails the command, unlike the lab
                     // parse below.
                     if (data.Report != null && data.Report.ConfinedSpaceAndHeightReportJSON != null)
                     {
                         confinedSpaceDataView = await ViewModelHelper.LoadFromJson<ConfinedSpaceAndHeightReportData>(data.Report.ConfinedSpaceAndHeightReportJSON).ConfigureAwait(false);
                     }
                     if (data.Labs != null && data.Labs.LabViewJson != null)
                     {
                         // A lab parse failure shows an error and leaves labGroups null, so the
                         // visit's selected labs are kept.
                         try
                         {
                             labGroups = await ViewModelHelper.LoadLabFromJSON(data.Labs.LabViewJson).ConfigureAwait(false);
                         }
                         catch (Exception)
                         {
                             ShowError("ไม่สามารถ Parse ผล Lab ได้ ให้กลับไปหน้า Lab แล้วบักทึกใหม่");
                         }
                     }
                     return (
                         data,
                         confinedSpaceDataView,
                         labGroups);
                 }).Switch();
            });

            LoadCommand.Subscribe(result =>
            {
                // Creates an empty report bound to this visit when none exists yet.
                CurrentEntity = result.Visit.Report ?? new ReportData { VisitId = TrackedVisit.Id };
                if (result.LabGroups != null)
                {
                    TrackedVisit.Labs.SelectedLab = result.LabGroups;
                }

                // The snapshot is copied from TrackedVisit.Report, not from CurrentEntity, and
                // stays null when the visit has no report.
                OldEntity = TrackedVisit.Report?.Adapt(new ReportData());
            });

            // The empty handlers keep an error from this first run from being thrown out of this
            // subscription.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });
            base.SetUpLoadCommand();
        }

        protected override void SetUpSaveCommand()
        {
            // Clears the previous conflict and error before each attempt.
            SaveCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                ConflictedEntity = null;
                ResetError();
                return _reportService.TrySave(CurrentEntity);
            });

            SaveCommand.Subscribe(r =>
            {
                (var response, var data) = r;
                switch (response)
                {
                    // Writes the saved copy back to the visit before leaving the page.
                    case Response.OK:
                        TrackedVisit.Report = data;
                        //Save Data and return to the previous page
                        nav.GoBack();
                        break;
                    case Response.Conflict:
                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
                        // Shows the database copy to the user. Taking its RowVersion lets the next
                        // save send the latest version with the user's own values.
                        ConflictedEntity = data;
                        //Update RowVersion for Container
                        CurrentEntity.RowVersion = data.RowVersion;

                        break;
                    case Response.NotFound:
                        ShowError("ไม่พบ Visit Id นี้");
                        break;
                    default:
                        ShowError("ผิดพลาด");
                        break;
                }
            });

            //Error Handler
            SaveCommand.ThrownExceptions.Subscribe(exception => ShowError(exception.Message));
        }
        protected override void SetUpCancelCommand()
        {
            // Copies the load-time snapshot back over the edits. With no snapshot the edits stay,
            // and the page navigates back in both cases.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                //Restore old value and return to the previous page
                _ = OldEntity?.Adapt(CurrentEntity);
                nav.GoBack();
            });
        }
    }
}
