/*
 * Edits the task selection attached to the tracked visit. Loading fetches the stored
 * SelectedTaskData for the visit, or starts a new one holding the visit's Id. It also keeps a copy
 * of the visit's current selection so that cancel can restore it. Saving sends the edited entity
 * through the service and, on OK, writes the result back to the visit and navigates back. On a
 * conflict it shows the server's latest data and adopts its row version so that saving again can
 * go through.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Operations.Reports;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;



namespace Checkup.Client.Core.ViewModels.Operations
{
    public class TaskViewModel : OperationViewModelBase
    {
        private readonly ICheckUpEntityService<SelectedTaskData> _selectedTaskDataService;

        public TaskViewModel(ICheckUpEntityService<SelectedTaskData> selectedTaskDataService = null, InstanceService instance = null) : base(instance)
        {
            // Falls back to the Splat service locator when no service is passed in.
            _selectedTaskDataService = selectedTaskDataService ?? Splat.Locator.Current.GetService<ICheckUpEntityService<SelectedTaskData>>();

            Initialize();
        }

        /// <summary>
        /// Snapshot of the visit's selection taken at load time; cancel copies it back onto
        /// CurrentEntity.
        /// </summary>
        public SelectedTaskData OldEntity { get; private set; }

        [Reactive]
        public new SelectedTaskData CurrentEntity { get; private set; }

        [Reactive]
        public SelectedTaskData ConflictedEntity { get; private set; }

        public new ReactiveCommand<Unit, (Response, SelectedTaskData)> SaveCommand { get; set; }

        public new ReactiveCommand<Unit, SelectedTaskData> LoadCommand { get; private set; }

        protected override IReactiveCommand LoadCommandBase => LoadCommand;

        public override IReactiveCommand SaveCommandBase => SaveCommand;


        protected override void SetUpCancelCommand()
        {
            CancelCommand = ReactiveCommand.Create(() =>
            {
                // With a snapshot, Adapt copies its values onto CurrentEntity, undoing the edits;
                // with no snapshot the visit's selection is cleared instead.
                if (OldEntity != null)
                    OldEntity.Adapt(CurrentEntity);
                else
                    TrackedVisit.SelectedTasks = null;
                
                nav.GoBack();
            });
        }

        protected override void SetUpLoadCommand()
        {
            LoadCommand = ReactiveCommand.CreateFromObservable(() => _selectedTaskDataService.LoadByCheckUp(TrackedVisit));

            LoadCommand.Subscribe(data =>
            {
                CurrentEntity = data ?? new SelectedTaskData
                {
                    VisitId = TrackedVisit.Id
                };

                // Maps into a new instance rather than keeping a reference, so that later edits to
                // the visit's selection do not change the snapshot.
                OldEntity = TrackedVisit.SelectedTasks?.Adapt(new SelectedTaskData());
            });

            // Runs the load at once; the empty error handler keeps a failed load from being raised
            // as an unhandled error.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });

            base.SetUpLoadCommand();
        }

        protected override void SetUpSaveCommand()
        {
            SaveCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // Clears the previous conflict display and error before each save attempt.
                ConflictedEntity = null;
                ResetError();
                return _selectedTaskDataService.TrySave(CurrentEntity);
            });

            SaveCommand.Subscribe(r =>
            {
                (Response response, SelectedTaskData data) = r;
                switch (response)
                {
                    case Response.OK:
                        TrackedVisit.SelectedTasks = data;
                        nav.GoBack();

                        break;
                    case Response.Conflict:
                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\n" +
                                          "โปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
                        ConflictedEntity = data;
                        // Copies the row version the server returned, so the next save carries the
                        // latest version rather than the stale one.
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

            // Exceptions from the save observable are shown as an error message instead of going
            // unhandled.
            SaveCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });
        }
    }
}
