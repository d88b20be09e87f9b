/*
 * Drives the screen for a visit's visual acuity and colour-vision record through reactive load,
 * save, delete and cancel commands. Loading fills CurrentEntity, or a new record tied to the
 * tracked visit when none comes back, and snapshots OldEntity from the visit's cached VisionTest
 * so Cancel can restore it. Changes to the loaded entity recompute SuggestedConclusion. A
 * successful save or delete updates TrackedVisit.VisionTest and navigates back; other results show
 * errors. A save conflict exposes the server copy in ConflictedEntity and copies its row version
 * onto CurrentEntity, so a repeated save carries the server's version.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Helper;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Checkup.Client.Core.ViewModels.Operations
{
    public class VisualAcuityViewModel : OperationViewModelBase
    {
        private readonly ICheckUpEntityService<VisualAcuityData> _visualAcuityService;
        private readonly IDialogService _dialogService;

        protected override IReactiveCommand LoadCommandBase => LoadCommand;

        public override IReactiveCommand SaveCommandBase => SaveCommand;

        /// <summary>
        /// Separate copy taken at load from TrackedVisit.VisionTest, so edits to CurrentEntity
        /// never reach it; null when the visit had no cached test, which Cancel treats as nothing
        /// to restore.
        /// </summary>
        public VisualAcuityData OldEntity { get; private set; }   

        [Reactive]
        public VisualAcuityData CurrentEntity { get; private set; }

        /// <summary>
        /// Set only when a save returns Conflict, and cleared at the start of every save attempt.
        /// </summary>
        [Reactive]
        public VisualAcuityData ConflictedEntity { get; private set; }

        [Reactive]
        public string SuggestedConclusion { get; private set; }

        public ReactiveCommand<Unit, VisualAcuityData> LoadCommand { get; private set; }
        public ReactiveCommand<Unit, (Response result, VisualAcuityData entity)> SaveCommand { get; set; }
        public ReactiveCommand<Unit, Response> DeleteCommand { get; set; }

        /// <summary>
        /// Choice lists for Ishihara plates 18 to 24, each pairing an interpretation value with its
        /// display label; the same value, such as Normal, recurs on several plates with a
        /// plate-specific label.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate18Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Normal, Name = "ปกติ: ลากได้ทั้ง แดง และ ม่วง" },            
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_MildProtanomaly, Name = "Mild Protanomaly: ลากได้ ม่วง ง่ายกว่า แดง" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_Protanomaly, Name = "Protanomaly: ลากได้แต่ ม่วง" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_MildDeuteranomaly, Name = "Mild Deuteranomaly: ลากได้ แดง ง่ายกว่า ม่วง" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_Deuteranomaly, Name = "Deuteranomaly: ลากได้แต่ แดง" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.TotalColorBlindness, Name = "บอดสี: ลากไม่ได้" },
        };

        public EnumItem<IshiharaInterpretation>[] Plate19Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Indefinite, Name = "ปกติและบอดสีอื่น: ลากไม่ได้" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_Unspecified, Name = "บอดสีแดงเขียว: ลากเส้นได้" },
        };

        public EnumItem<IshiharaInterpretation>[] Plate20Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Normal, Name = "ปกติ: ผ่าน น้ำเงินเขียว" },            
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.ColorBlindness_Unspecified, Name = "บอดสี: ลากไม่ได้หรือไม่อยู่ในเส้นน้ำเงินเขียว" },
        };

        public EnumItem<IshiharaInterpretation>[] Plate21Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Normal, Name = "ปกติ: ลากผ่าน ส้ม" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.ColorBlindness_Unspecified, Name = "บอดสี: ลากไม่ได้หรือไม่อยู่ในเส้นสีส้ม" },
        };

        public EnumItem<IshiharaInterpretation>[] Plate22Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Normal, Name = "ปกติ: ลากผ่าน น้ำเงินเขียว -> เหลืองเขียว" },        
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_Unspecified, Name = "บอดแดงเขียว: ลากผ่าน น้ำเงินเขียว -> ม่วง" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.TotalColorBlindness, Name = "บอดทุกสี: ลากไม่ได้" },
        };

        public EnumItem<IshiharaInterpretation>[] Plate23Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Normal, Name = "ปกติ: ปกติ: ลากผ่าน ม่วง -> ส้ม" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.RedGreenDeficiencies_Unspecified, Name = "บอดแดงเขียว: ลากผ่าน ม่วง-> น้ำเงินเขียว" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.TotalColorBlindness, Name = "บอดทุกสี: ลากไม่ได้" },
        };

        /// <summary>
        /// Plate 24 is the only list offering Deception.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate24Items = new EnumItem<IshiharaInterpretation>[]
        {
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Indefinite, Name = "ทุกคน: ลากได้" },
            new EnumItem<IshiharaInterpretation>{ Value = IshiharaInterpretation.Deception, Name = "แกล้งทำ: ลากไม่ได้" },
        };

        public VisualAcuityViewModel(
            ICheckUpEntityService<VisualAcuityData> visualAcuityService = null, 
            IDialogService dialogService = null, 
            InstanceService instance = null) 
            : base(instance)
        {
            // Dependencies passed in take precedence; otherwise they are resolved from the Splat
            // locator.
            _visualAcuityService = visualAcuityService ?? Locator.Current.GetService<ICheckUpEntityService<VisualAcuityData>>();
            _dialogService = dialogService ?? Locator.Current.GetService<IDialogService>();

            Initialize();

            // Waits for the first non-null entity, computes the conclusion once, then switches to
            // that entity's Changed stream so each property edit recomputes it on the main thread.
            // Because of Take(1), only the first entity's Changed stream is watched; the handler
            // still reads whatever CurrentEntity holds when it fires.
            this.WhenAnyValue(p => p.CurrentEntity)
                .Where(a => a != null)
                .Take(1)
                .Do(_ => SuggestedConclusion = CurrentEntity.Interpret().SuggestConclusion)
                .Select(_ => CurrentEntity.Changed)
                .Switch()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => SuggestedConclusion = CurrentEntity.Interpret().SuggestConclusion);

            SetUpDeleteCommand();
        }

        private void SetUpDeleteCommand()
        {
            // Deletion is enabled only for a stored record: a new record built at load has Id 0,
            // so the command stays disabled until it is saved.
            IObservable<bool> canDelete = this.WhenAnyValue(p => p.CurrentEntity)
                .Select(p => p != null && p.Id != 0);


            DeleteCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                ResetError();
                // The yes/no dialog runs when the command executes; a No answer is filtered out,
                // so the command finishes with no Response and the handler below is not called.
                // Switch flattens the service's delete observable into the command's result.
                return Observable.Return(_dialogService.ShowYesNoDialog("ต้องการลบรายการตรวจนี้ ?", "ลบรายการตรวจ"))
                    .Where(ok => ok == true)
                    .Select(_ => _visualAcuityService.Delete(CurrentEntity))
                    .Switch();
            }, canDelete);

            DeleteCommand.Subscribe(r =>
            {
                // On success the visit's cached test is cleared before navigating back, so the
                // visit no longer holds the deleted record.
                if (r == Response.OK)
                {
                    TrackedVisit.VisionTest = null;
                    nav.GoBack();
                }
                else if (r == Response.NotFound)
                {
                    ShowError("ไม่พบการตรวจนี้");
                }
                else
                {
                    ShowError($"เกิดข้อผิดพลาด");
                }
            });

            // Errors from the dialog or the delete call arrive here and are shown as messages.
            DeleteCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });

        }

        protected override void SetUpCancelCommand()
        {            
            // Adapt copies the snapshot's values onto the existing CurrentEntity object, undoing
            // edits on the instance the view is bound to; with no snapshot the visit's cached test
            // is set to null instead.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                if (OldEntity != null)
                {
                    OldEntity.Adapt(CurrentEntity);
                }
                else
                {
                    TrackedVisit.VisionTest = null;
                }

                nav.GoBack();
            });
        }

        protected override void SetUpLoadCommand()
        {
            LoadCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                return _visualAcuityService.LoadByCheckUp(TrackedVisit);
            });

            LoadCommand.Subscribe(data =>
            {
                // When the service returns null, a fresh record is created for this visit; its Id
                // stays 0, which keeps Delete disabled.
                CurrentEntity = data ?? new VisualAcuityData
                {
                    VisitId = TrackedVisit.Id
                };

                // Adapt onto a new instance makes OldEntity a copy of the cached test rather than
                // the same object.
                OldEntity = TrackedVisit.VisionTest?.Adapt(new VisualAcuityData());
            });
            // The load starts as soon as the command is set up; the empty handlers absorb errors
            // from this call, while the Subscribe above still receives the loaded value.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });

            // Runs after LoadCommand is assigned, since LoadCommandBase returns it.
            base.SetUpLoadCommand();
        }

        protected override void SetUpSaveCommand()
        {
            SaveCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // Clearing the previous conflict copy and error first means only the current
                // attempt's outcome is displayed.
                ConflictedEntity = null;
                ResetError();
                return _visualAcuityService.TrySave(CurrentEntity);
            });


            SaveCommand.Subscribe(r =>
            {
                (Response result, VisualAcuityData entity) = r;
                switch (result)
                {
                    case Response.OK:
                        // The entity returned by the service, not CurrentEntity, becomes the
                        // visit's cached test.
                        TrackedVisit.VisionTest = entity;
                        nav.GoBack();
                        break;
                    case Response.Conflict:
                        ShowConflictError($"Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
                        ConflictedEntity = entity;
                        // Example: the local copy holds row version A while the server holds B;
                        // CurrentEntity keeps the user's values but takes B, so pressing Save
                        // again sends B, and the server's values stay visible in ConflictedEntity
                        // for comparison.
                        CurrentEntity.RowVersion = entity.RowVersion;
                        break;
                    case Response.NotFound:
                        // Here NotFound is reported as an unknown visit id.
                        ShowError("ไม่พบ Visit Id นี้");
                        break;
                    default:
                        ShowError("ผิดพลาด");
                        break;
                }
            });

            // Exceptions from TrySave are shown as messages.
            SaveCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });

        }
    }
}
