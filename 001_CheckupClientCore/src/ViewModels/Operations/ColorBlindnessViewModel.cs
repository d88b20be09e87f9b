/*
 * Drives the screen for recording an Ishihara colour-vision test on the tracked visit. It loads
 * the visit's record, recomputes an interpretation whenever that record changes, and saves,
 * deletes or cancels through the entity service. Each outcome is written back onto
 * TrackedVisit.ColorBlindnessTest before navigating back, so the visit stays in step with what was
 * stored. OldEntity holds a snapshot taken at load so that Cancel can roll back edits. The
 * PlateNNItems arrays supply the answer choices offered for plates 18 to 24.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Helper;
using Checkup.Core.Models.Operations.Vision;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Checkup.Client.Core.ViewModels.Operations
{
    public class ColorBlindnessViewModel : OperationViewModelBase
    {
        /// <summary>
        /// Snapshot of the visit's attached test, taken at load; it is null when the visit had no
        /// test, and Cancel reads that as a new record.
        /// </summary>
        public IshiharaData OldEntity { get; private set; }
        /// <summary>
        /// Server copy returned by a Conflict save response; it is cleared at the start of every
        /// save attempt.
        /// </summary>
        [Reactive] public IshiharaData ConflictedEntity { get; private set; }
        [Reactive] public IshiharaData CurrentEntity { get; private set; }
        /// <summary>
        /// Always derived from CurrentEntity.Interpret() by the activation pipeline, never set from
        /// the view.
        /// </summary>
        [Reactive] public IshiharaResult IshiharaResult { get; private set; }

        /// <summary>
        /// The data part is the saved entity on OK and the server's latest copy on Conflict.
        /// </summary>
        public ReactiveCommand<Unit, (Response, IshiharaData)> SaveCommand { get; set; }
        public ReactiveCommand<Unit, IshiharaData> LoadCommand { get; private set; }

        private readonly ICheckUpEntityService<IshiharaData> _ishiharaService;
        private IDialogService _dialogService;

        /// <summary>
        /// Each dependency is optional; a null argument falls back to the Splat locator, so tests
        /// can pass their own services.
        /// </summary>
        public ColorBlindnessViewModel(
            ICheckUpEntityService<IshiharaData> ishiharaService = null,
            IDialogService dialogService = null,
            InstanceService instance = null
        ) : base(instance)
        {
            _ishiharaService = ishiharaService ?? Locator.Current.GetService<ICheckUpEntityService<IshiharaData>>();
            _dialogService = dialogService ?? Locator.Current.GetService<IDialogService>();

            Initialize();
            SetUpDeleteCommand();

            this.WhenActivated(cleanup =>
            {
                // Waits for the first non-null CurrentEntity and switches to that entity's Changed
                // stream. Because of Take(1), only the Changed stream of that first entity is
                // followed.
                this.WhenAnyValue(p => p.CurrentEntity)
                    .Where(a => a != null)
                    .Take(1)
                    .Do(_ =>
                    {
                        // Computes the result once up front, so it is shown before any field is
                        // edited.
                        IshiharaResult = CurrentEntity.Interpret();
                    })
                    .Select(_ => CurrentEntity.Changed)
                    .Switch()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(v =>
                    {
                        IshiharaResult = CurrentEntity.Interpret();
                    })
                    .DisposeWith(cleanup)
                    ;
            });
        }

        #region delete

        private void SetUpDeleteCommand()
        {
            // Only a persisted record, one with a non-default Id, can be deleted; a freshly
            // created record leaves the command disabled.
            var canDelete = this.WhenAnyValue(p => p.CurrentEntity)
                .Select(p => (p != null && p.Id != default));

            DeleteCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                ResetError();
                // The dialog runs when the command executes. A No answer is filtered out, so the
                // command completes with no value and the subscriber below never runs. Switch
                // flattens the service's delete observable into the command's result.
                return Observable.Return(_dialogService.ShowYesNoDialog("ต้องการลบรายการตรวจนี้ ?", "ลบรายการตรวจ"))
                    .Where(ok => ok)
                    .Select(_ =>
                    {
                        return _ishiharaService.Delete(CurrentEntity);
                    })
                    .Switch();
            }, canDelete);

            DeleteCommand.Subscribe(r =>
            {
                // OK detaches the test from the visit before leaving; NotFound and any other
                // response stay on the screen with a message.
                if (r == Response.OK)
                {
                    TrackedVisit.ColorBlindnessTest = null;
                    nav.GoBack();
                }
                else if (r == Response.NotFound) ShowError("ไม่พบการตรวจนี้");
                else ShowError("เกิดข้อผิดพลาด");
            });
            // Exceptions from the service are shown as messages; an unobserved ThrownExceptions
            // would otherwise go to ReactiveUI's default handler.
            DeleteCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });
        }

        public ReactiveCommand<Unit, Response> DeleteCommand { get; set; }

        #endregion

        protected override IReactiveCommand LoadCommandBase => LoadCommand;
        public override IReactiveCommand SaveCommandBase => SaveCommand;

        protected override void SetUpCancelCommand()
        {
            // With a snapshot, its values are copied back onto CurrentEntity, undoing edits made
            // in place. Without one the test was new, so it is removed from the visit.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                if (OldEntity != null)
                {
                    OldEntity.Adapt(CurrentEntity);
                }
                else
                {
                    TrackedVisit.ColorBlindnessTest = null;
                }
                nav.GoBack();
            });
        }

        protected override void SetUpLoadCommand()
        {
            LoadCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                return _ishiharaService.LoadByCheckUp(TrackedVisit);
            });

            LoadCommand.Subscribe(data =>
            {
                // When nothing is stored yet, a new entity bound to the visit's Id is created, so
                // the first save creates the record.
                CurrentEntity = data ?? new IshiharaData
                {
                    VisitId = TrackedVisit.Id
                };
                // Adapt into a new instance keeps the snapshot a separate object from the visit's
                // test.
                OldEntity = TrackedVisit.ColorBlindnessTest?.Adapt(new IshiharaData());
            });

            // Loads right away; the empty error handler keeps a failed load from throwing at this
            // call.
            LoadCommand.Execute().Subscribe(_ => { }, _ => { });

            base.SetUpLoadCommand();
        }

        protected override void SetUpSaveCommand()
        {
            SaveCommand = ReactiveCommand
                .CreateFromObservable(() =>
                {
                    // Clears earlier conflict data and errors so they do not linger after a retry.
                    ConflictedEntity = null;
                    ResetError();
                    return _ishiharaService.TrySave(CurrentEntity);
                });
            SaveCommand.Subscribe((r) =>
            {
                var (x, data) = r;
                switch (x)
                {
                    case Response.OK:
                        // The entity returned by the server replaces the visit's test, so its Id
                        // and row version are current.
                        TrackedVisit.ColorBlindnessTest = data;
                        nav.GoBack();
                        break;
                    case Response.Conflict:
                        ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
                        // The user's edits stay in CurrentEntity while the server copy is shown
                        // beside them. Only the row version is taken over, so pressing Save again
                        // sends the user's values against the latest version.
                        ConflictedEntity = data;
                        CurrentEntity.RowVersion = data.RowVersion;
                        break;
                    case Response.NotFound:
                        // NotFound here refers to the visit, unlike the delete path where it
                        // refers to the test.
                        ShowError("ไม่พบ Visit Id นี้");
                        break;
                    default:
                        ShowError("ผิดพลาด");
                        break;
                }
            });
            SaveCommand.ThrownExceptions.Subscribe(exception =>
            {
                ShowError(exception.Message);
            });
        }

        /// <summary>
        /// Choices for plate 18. Each choice pairs the interpretation it stands for with the Thai
        /// label shown to the examiner.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate18Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.Normal,
                Name = "ปกติ: ลากได้ทั้ง แดง และ ม่วง"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_MildProtanomaly,
                Name = "Mild Protanomaly: ลากได้ ม่วง ง่ายกว่า แดง"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_Protanomaly,
                Name = "Protanomaly: ลากได้แต่ ม่วง"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_MildDeuteranomaly,
                Name = "Mild Deuteranomaly: ลากได้ แดง ง่ายกว่า ม่วง"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_Deuteranomaly,
                Name = "Deuteranomaly: ลากได้แต่ แดง"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.TotalColorBlindness,
                Name = "บอดสี: ลากไม่ได้"
            }
        };

        /// <summary>
        /// Plate 19 offers only two outcomes because a normal answer cannot be told apart from
        /// other defects.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate19Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                // Indefinite is used where normal vision and other colour blindness give the same
                // answer, so that answer is kept apart from Normal.
                Value = IshiharaInterpretation.Indefinite,
                Name = "ปกติและบอดสีอื่น: ลากไม่ได้"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_Unspecified,
                Name = "บอดสีแดงเขียว: ลากเส้นได้"
            },
        };

        /// <summary>
        /// Plate 20 separates normal vision from an unspecified colour defect.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate20Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.Normal,
                Name = "ปกติ: ผ่าน น้ำเงินเขียว"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.ColorBlindness_Unspecified,
                Name = "บอดสี: ลากไม่ได้หรือไม่อยู่ในเส้นน้ำเงินเขียว"
            }
        };


        /// <summary>
        /// Plate 21 uses the same two outcomes as plate 20.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate21Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.Normal,
                Name = "ปกติ: ลากผ่าน ส้ม"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.ColorBlindness_Unspecified,
                Name = "บอดสี: ลากไม่ได้หรือไม่อยู่ในเส้นสีส้ม"
            }
        };


        /// <summary>
        /// Plate 22 adds a total colour blindness outcome to the normal and red-green choices.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate22Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.Normal,
                Name = "ปกติ: ลากผ่าน น้ำเงินเขียว -> เหลืองเขียว"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_Unspecified,
                Name = "บอดแดงเขียว: ลากผ่าน น้ำเงินเขียว -> ม่วง"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.TotalColorBlindness,
                Name = "บอดทุกสี: ลากไม่ได้"
            }
        };


        /// <summary>
        /// Plate 23 uses the same three outcomes as plate 22.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate23Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.Normal,
                Name = "ปกติ: ปกติ: ลากผ่าน ม่วง -> ส้ม"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.RedGreenDeficiencies_Unspecified,
                Name = "บอดแดงเขียว: ลากผ่าน ม่วง-> น้ำเงินเขียว"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.TotalColorBlindness,
                Name = "บอดทุกสี: ลากไม่ได้"
            }
        };


        /// <summary>
        /// Plate 24 is the control plate, so its outcomes are Indefinite or Deception rather than a
        /// diagnosis.
        /// </summary>
        public EnumItem<IshiharaInterpretation>[] Plate24Items = new[]
        {
            new EnumItem<IshiharaInterpretation>()
            {
                // Plate 24 is expected to be traceable by everyone, so failing it is recorded as
                // Deception rather than as a colour defect.
                Value = IshiharaInterpretation.Indefinite,
                Name = "ทุกคน: ลากได้"
            },
            new EnumItem<IshiharaInterpretation>()
            {
                Value = IshiharaInterpretation.Deception,
                Name = "แกล้งทำ: ลากไม่ได้"
            }
        };

    }
}
