/*
 * Drives the occupational vision test screen for a tracked visit. It loads the visit's record
 * through the entity service and keeps an interpreted result in step with edits. It then saves,
 * deletes or cancels and navigates back. The snapshot taken at load is what cancel restores, and a
 * successful save or delete writes its outcome back to TrackedVisit.OccupationalVisionTest.
 */
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Models.Operations.Vision;
using System.Reactive.Disposables;
using Mapster;

namespace Checkup.Client.Core.ViewModels.Operations
{
    public class OccupationalVisionViewModel : OperationViewModelBase
    {
        private readonly ICheckUpEntityService<OccupationalVisionData> _occupationalVisionService;
        private IDialogService _dialogService;

        /// <summary>
        /// Separate copy of the visit's held record taken at load time; when it is null, cancel
        /// clears the visit's record instead of restoring values.
        /// </summary>
        public OccupationalVisionData OldEntity { get; private set; }
        [Reactive] public OccupationalVisionData CurrentEntity { get; private set; }
        [Reactive] public OccupationalVisionData ConflictedEntity { get; private set; }
        [Reactive] public OccupationalVisionResult OccupationalVisionResult { get; private set; }

        protected override IReactiveCommand LoadCommandBase => LoadCommand;
        public override IReactiveCommand SaveCommandBase => SaveCommand;
        public ReactiveCommand<Unit, OccupationalVisionData> LoadCommand { get; private set; }

        public OccupationalVisionViewModel(
            ICheckUpEntityService<OccupationalVisionData> occupationalVisionService = null,
            IDialogService dialogService = null,
            InstanceService instance = null)
            : base(instance)
        {
            // Null constructor arguments fall back to the services registered in the Splat
            // locator.
            _occupationalVisionService = occupationalVisionService ?? Locator.Current.GetService<ICheckUpEntityService<OccupationalVisionData>>();
            _dialogService = dialogService ?? Locator.Current.GetService<IDialogService>();

            Initialize();
            SetUpDeleteCommand();

            this.WhenActivated(cleanup =>
            {
                // Only the first non-null CurrentEntity is watched: it is interpreted once at
                // once, then each notification on its Changed stream re-runs Interpret on the main
                // thread.
                this.WhenAnyValue(p => p.CurrentEntity)
                    .Where(p => p != null)
                    .Take(1)
                    .Do(_ =>
                    {
                        OccupationalVisionResult = CurrentEntity.Interpret();
                    })
                    .Select(p => p.Changed)
                    .Switch()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ =>
                    {
                        OccupationalVisionResult = CurrentEntity.Interpret();
                    })
                    .DisposeWith(cleanup);
            });
        }

        private void SetUpDeleteCommand()
        {
            // Deleting needs a loaded entity with a nonzero Id, so the blank record created for a
            // visit without data cannot be deleted.
            var canDelete = this.WhenAnyValue(p => p.CurrentEntity)
                .Select(p => p != null && p.Id != 0);

            DeleteCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                ResetError();
                // The yes/no dialog runs when the command executes; a "no" answer is filtered out,
                // so the command completes without calling Delete or emitting a response.
                return Observable.Return(_dialogService.ShowYesNoDialog("ต้องการลบรายการตรวจนี้ ?", "ลบรายการตรวจ"))
                    .Where(ok => ok)
                    .Select(_ => _occupationalVisionService.Delete(CurrentEntity))
                    .Switch();
            }, canDelete);

            DeleteCommand.Subscribe(r =>
            {
                switch (r)
                {
                    case Response.OK:
                        TrackedVisit.OccupationalVisionTest = null;
                        nav.GoBack();
                        break;
                    case Response.NotFound:
                        ShowError("ไม่พบการตรวจนี้");
                        break;
                    default:
                        ShowError("เกิดข้อผิดพลาด");
                        break;
                }
            });

            DeleteCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });
        }

        public ReactiveCommand<Unit, Response> DeleteCommand { get; set; }

        protected override void SetUpLoadCommand()
        {
            LoadCommand = ReactiveCommand.CreateFromObservable(() => 
                _occupationalVisionService.LoadByCheckUp(TrackedVisit));

            LoadCommand.Subscribe(data =>
            {
                // When the service returns no record, a fresh one carrying the visit's Id is
                // edited instead, so CurrentEntity is not null after a successful load.
                CurrentEntity = data ?? new OccupationalVisionData { VisitId = TrackedVisit.Id };
                // Adapt copies the visit's held record into a new instance, giving cancel a
                // separate object to copy back from.
                OldEntity = TrackedVisit.OccupationalVisionTest?.Adapt(new OccupationalVisionData());
            });

            // The load starts immediately; the empty error handler keeps a failed load from being
            // rethrown from this subscription.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });

            base.SetUpLoadCommand();
        }

        protected override void SetUpCancelCommand()
        {
            // Adapt with an existing destination overwrites CurrentEntity's properties in place,
            // so bindings on that object see the restored values.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                // restore old data
                if (OldEntity != null)
                    OldEntity.Adapt<OccupationalVisionData, OccupationalVisionData>(CurrentEntity);
                else 
                    TrackedVisit.OccupationalVisionTest = null;
                    
                // back to previous page
                nav.GoBack();
        });
        }

        protected override void SetUpSaveCommand()
        {
            SaveCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // Clearing the earlier conflict copy and error before each attempt keeps stale
                // results from showing after a retry.
                ConflictedEntity = null;
                ResetError();

                return _occupationalVisionService.TrySave(CurrentEntity);
            });

            SaveCommand.Subscribe(r =>
            {
                // The saved record arrives with OK, and the entity returned with the conflict
                // arrives with Conflict.
                var (code, result) = r;
                switch (code)
                {
                    case Response.OK:
                        TrackedVisit.OccupationalVisionTest = result;
                        nav.GoBack();
                        break;
                    case Response.Conflict:
                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\n" +
                                          "โปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
                        ConflictedEntity = result;
                        // The next save then carries the latest version stamp while CurrentEntity
                        // keeps the user's edited values.
                        CurrentEntity.RowVersion = result.RowVersion; // ensure update subsequent requests
                        break;
                    case Response.NotFound:
                        ShowError("ไม่พบ Visit Id นี้");
                        break;
                    default:
                        ShowError("ผิดพลาด");
                        break;
                }
            });

            // Exceptions from the save observable are shown as messages instead of reaching the
            // result subscriber above.
            SaveCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });
        }

        public ReactiveCommand<Unit, (Response, OccupationalVisionData)> SaveCommand { get; set; }
    }
}
