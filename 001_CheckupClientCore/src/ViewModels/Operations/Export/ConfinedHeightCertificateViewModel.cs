/*
 * Backs a screen that shows and edits a visit's confined-space and height report, saves it through
 * the report service and exports it to Word files. Loading pulls the visit's report and lab data,
 * parses the stored report JSON and lab JSON, then overrides the CBC and FBS fields from the labs.
 * Saving writes ConfinedSpaceDataView into CurrentEntity as JSON and handles OK, conflict and
 * not-found replies. Each export command attaches the current report to TrackedVisit, asks for a
 * file path, runs a generator off the UI thread, then triggers a save. Busy state and status text
 * follow the four commands' executing flags.
 */
using ReactiveUI;
using Checkup.Client.Core.Services.Generators;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Helper;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Checkup.Client.Core.Services.Abstracts;
using System.Reactive;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Hospital;
using Mapster;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using ReactiveUI.Fody.Helpers;
using static Checkup.Client.Core.Helper.ViewModelHelper;

namespace Checkup.Client.Core.ViewModels.Operations.Export
{
	public class ConfinedHeightCertificateViewModel : OperationViewModelBase
	{
		private readonly ICheckUpService _checkUpService;
		private readonly ICheckUpEntityService<ReportData> _reportService;

		[Reactive] public ConfinedSpaceAndHeightReportData ConfinedSpaceDataView { get; private set; } = new ConfinedSpaceAndHeightReportData();
		[Reactive] public string FBSValue { get; private set; }

		/// <summary>
		/// Supplied by the view: it receives a suggested file name and returns a path, or null,
		/// which makes the export skip generation.
		/// </summary>
		public Func<string, string?> SaveFileDialogueFunc { get; set; }

		[Reactive] public ReportData CurrentEntity { get; private set; }
		[Reactive] public ReportData ConflictedEntity { get; private set; }
		/// <summary>
		/// Copy of the report taken after load; cancel copies it back onto CurrentEntity to undo
		/// unsaved edits.
		/// </summary>
		public ReportData OldEntity { get; private set; }

		public ReactiveCommand<Unit, Unit> ConfinedSpaceExportCommand { get; private set; }
		public ReactiveCommand<Unit, Unit> HeightExportCommand { get; private set; }

		protected override IReactiveCommand LoadCommandBase => LoadCommand;

		public override IReactiveCommand SaveCommandBase => SaveCommand;
		public ReactiveCommand<Unit, (Response result, ReportData entity)> SaveCommand { get; set; }

		public ConfinedHeightCertificateViewModel(ICheckUpService checkUpService = null, ICheckUpEntityService<ReportData> reportService = null, InstanceService instance = null) : base(instance)
		{
			_checkUpService = checkUpService ?? Locator.Current.GetService<ICheckUpService>();
			_reportService = reportService ?? Locator.Current.GetService<ICheckUpEntityService<ReportData>>();

			Initialize();
			this.WhenActivated(cleanup =>
			{
				SetUpConfinedSpaceExportCommand(cleanup);

				// The status text is chosen by priority: loading, then saving, then either export.
				// IsBusy stays true while any of the four commands runs. Because an export invokes
				// SaveCommand when it finishes, the text moves from the export text to the saving
				// text.
				LoadCommandBase.IsExecuting.CombineLatest(
					SaveCommandBase.IsExecuting,
					ConfinedSpaceExportCommand.IsExecuting,
					HeightExportCommand.IsExecuting,
					(loading, saving, exportingConfinedSpace, exportingHeight) =>
					{ return (loading, saving, exportingConfinedSpace, exportingHeight); })
					.Select(v =>
					{
						if (v.loading)
						{
							WorkingTask = "กำลังโหลด";
						}
						else if (v.saving)
						{
							WorkingTask = "กำลังบันทึก";
						}
						else if (v.exportingConfinedSpace || v.exportingHeight)
						{
							WorkingTask = "กำลังบันทึกเป็นไฟล์ Word";
						}
						else
						{
							WorkingTask = string.Empty;
						}
						return v.loading || v.saving || v.exportingConfinedSpace || v.exportingHeight;
					})
					.Subscribe(isExecuting => IsBusy = isExecuting)
					.DisposeWith(cleanup);
			});
		}

		/// <summary>
		/// Left empty because the busy state is set by the activation subscription instead.
		/// </summary>
		protected override void SetBusyIndicator()
		{
		}

		protected override void SetUpCancelCommand()
		{
			CancelCommand = ReactiveCommand.Create(() =>
			{
				if (OldEntity is object)
				{
					// Mapster copies the snapshot's values into the existing CurrentEntity
					// instance, so anything bound to that object sees the restored values.
					OldEntity.Adapt(CurrentEntity);
				}

				nav.GoBack();
			});
		}

		private string OpenFilePickerDialogue(string? overrideName = null)
		{
			// Without an override, the name joins the visit date, the visit type description, the
			// first name and the surname with underscores and adds .docx. Both export commands
			// pass an override, so for them only the extension is added.
			string filename = string.IsNullOrEmpty(overrideName) ?
				$"{ConversionHelperCore.ToDate(TrackedVisit.VisitDate)}_{ConversionHelperCore.GetEnumDescription(TrackedVisit.VisitType)}_{TrackedCandidate.Name}_{TrackedCandidate.Surname}.docx" :
				$"{overrideName}.docx";

			return SaveFileDialogueFunc.Invoke(filename);
		}

		private void SetUpConfinedSpaceExportCommand(CompositeDisposable cleanup)
		{
			ConfinedSpaceExportCommand = ReactiveCommand.CreateFromObservable(() =>
				{
					ErrorMessage = string.Empty;
					HasError = false;

					return Observable.FromAsync(async () =>
					{
						// The generator reads the report from TrackedVisit, so the edited entity
						// and view data are attached before generation.
						TrackedVisit.Report = CurrentEntity;
						TrackedVisit.Report.ConfinedSpaceAndHeightReport = ConfinedSpaceDataView;

						ErrorMessage = string.Empty;
						HasError = false;

						var filename = OpenFilePickerDialogue($"{ConversionHelperCore.ToDate(TrackedVisit.VisitDate)}_ConfinedSpace_{TrackedCandidate.Name}_{TrackedCandidate.Surname}");


						if (filename is not null)
						{
							await Task.Run(() =>
							{
								// The generator is resolved by contract name, and using disposes
								// it after it writes the file.
								using var generator = Locator.Current.GetService<IReportGenerator>("confinedspace");
								generator.Generate(TrackedCandidate, TrackedVisit, filename);
							});
						}
					});
				})
				.DisposeWith(cleanup);

			// Each completed export emits Unit into SaveCommand, so the report is saved after the
			// file step. A null path also completes, so it saves too. This needs SaveCommand to
			// exist before activation.
			ConfinedSpaceExportCommand.InvokeCommand(SaveCommand);
			// Failures from the picker or the generator arrive here on the UI thread and set the
			// error message.
			ConfinedSpaceExportCommand
				.ThrownExceptions
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(ExportCommandExceptionHandler);


			// Same flow as the confined-space export, differing only in the file name tag and the
			// generator contract.
			HeightExportCommand = ReactiveCommand.CreateFromObservable(() =>
				{
					ErrorMessage = string.Empty;
					HasError = false;

					return Observable.FromAsync(async () =>
					{
						TrackedVisit.Report = CurrentEntity;
						TrackedVisit.Report.ConfinedSpaceAndHeightReport = ConfinedSpaceDataView;

						ErrorMessage = string.Empty;
						HasError = false;

						var filename = OpenFilePickerDialogue($"{ConversionHelperCore.ToDate(TrackedVisit.VisitDate)}_Height_{TrackedCandidate.Name}_{TrackedCandidate.Surname}");

						if (filename is not null)
						{
							await Task.Run(() =>
							{
								using var generator = Locator.Current.GetService<IReportGenerator>("height");
								generator.Generate(TrackedCandidate, TrackedVisit, filename);
							});
						}
					});
				})
				.DisposeWith(cleanup);

			HeightExportCommand.InvokeCommand(SaveCommand);
			HeightExportCommand
				.ThrownExceptions
				.ObserveOn(RxApp.MainThreadScheduler)
				.Subscribe(ExportCommandExceptionHandler);
		}

		private void ExportCommandExceptionHandler(Exception ex)
		{
			ErrorMessage = ex.Message;
			HasError = true;
		}

		protected override void SetUpLoadCommand()
		{
			LoadCommand = ReactiveCommand.CreateFromObservable(() =>
				{
					return _checkUpService
						.LoadReportPageData(TrackedVisit)
						.Select(async data =>
						{
							ConfinedSpaceAndHeightReportData confined = null;
							ICollection<LabGroupItem> labGroups = null;

							// Stored JSON is parsed only when present; otherwise confined stays
							// null and the current view data is kept.
							if (data.Report is object && data.Report.ConfinedSpaceAndHeightReportJSON is object)
							{
								confined = await LoadFromJson<ConfinedSpaceAndHeightReportData>(data.Report.ConfinedSpaceAndHeightReportJSON).ConfigureAwait(false);
							}

							if (data.Labs is object && data.Labs.LabViewJson is object)
							{
								try
								{
									// A lab parse failure shows an error but still returns the
									// report data, with labGroups left null.
									labGroups = await LoadLabFromJSON(data.Labs.LabViewJson).ConfigureAwait(false);
								}
								catch (Exception)
								{
									ShowError("ไม่สามารถ Parse ผล Lab ได้ ให้กลับไปหน้า Lab แล้วบักทึกใหม่");
								}
							}

							return (data, confined, labGroups);
						})
						.Switch();
				});

			LoadCommand.Subscribe(result =>
			{
				// With no stored report, a fresh entity tied to the visit id is used.
				CurrentEntity = result.data.Report ?? new ReportData { VisitId = TrackedVisit.Id };
				if (result.confined is object)
				{
					ConfinedSpaceDataView = result.confined;
				}

				// Lab takes precedence over report
				if (result.labGroups is not null)
				{
					TrackedVisit.Labs.SelectedLab = result.labGroups;
					// Any CBC conclusion other than the normal text sets IsNormal_CBC to false. A
					// normal conclusion leaves the loaded flag as it was.
					var cbc = result.labGroups.FirstOrDefault(p => p.Group == LabGroup.CompletedBloodCount);
					if (cbc is not null)
					{
						ConfinedSpaceDataView.CBC = cbc.Conclusion;
						if (cbc.Conclusion != "ปกติ")
						{
							ConfinedSpaceDataView.IsNormal_CBC = false;
						}
					}

					// Finds the lab whose code maps to the display name FBS. Codes missing from
					// the map never match, and SingleOrDefault throws if more than one lab
					// matches.
					var fbs = result.labGroups.SelectMany(p => p.Labs).SingleOrDefault(p =>
					{
						var code = p.LabCode ?? string.Empty;
						if (CheckUpLabsView.LabCode_DisplayName.TryGetValue(code, out var name))
						{
							if (name == "FBS")
							{
								return true;
							}

							return false;
						}

						return false;
					});

					if (fbs is object && double.TryParse(fbs.Result, out var fbsResult))
					{
						// Example: a result of "95" parses to 95, marks FBS normal and shows "95
						// mg/dl". "120" marks it abnormal. A non-numeric result leaves both
						// untouched.
						ConfinedSpaceDataView.IsNormal_FBS = fbsResult <= 100;
						FBSValue = $"{fbsResult} mg/dl";
					}
				}

				// The snapshot comes from TrackedVisit.Report, which is null when the visit had no
				// report; in that case cancel skips the restore.
				OldEntity = TrackedVisit.Report?.Adapt<ReportData>();
			});

			// Starts loading at once. The empty error handler keeps a failed load from throwing
			// out of this Subscribe call.
			LoadCommand.Execute().Subscribe(_ => { }, _ => { });

			base.SetUpLoadCommand();
		}

		public ReactiveCommand<Unit, (Visit data, ConfinedSpaceAndHeightReportData confined, ICollection<LabGroupItem> labGroups)> LoadCommand { get; set; }

		protected override void SetUpSaveCommand()
		{
			SaveCommand = ReactiveCommand.CreateFromObservable(() =>
			{
				// Clears the conflict copy from a previous attempt before saving.
				ConflictedEntity = default;

				CurrentEntity.ConfinedSpaceAndHeightReportJSON = SaveToJson(ConfinedSpaceDataView);

				ResetError();

				return _reportService.TrySave(CurrentEntity);
			});

			SaveCommand.Subscribe(r =>
			{
				var (result, updated) = r;
				switch (result)
				{
					// The saved entity becomes the visit's report, which the export generators
					// read.
					case Response.OK: TrackedVisit.Report = updated; break;
					case Response.Conflict:
						ShowConflictError("Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
						ConflictedEntity = updated;
						// Taking the database row version lets the next save overwrite the
						// conflicting data if the user confirms. ConflictedEntity keeps the latest
						// copy for display.
						CurrentEntity.RowVersion = updated.RowVersion;
						break;
					case Response.NotFound: ShowError("ไม่พบ Visit Id นี้"); break;
					default: ShowError("ผิดพลาด"); break;
				}
			});

			// Exceptions from TrySave show their message instead of surfacing out of the command.
			SaveCommand.ThrownExceptions.Subscribe(exception => ShowError(exception.Message));
		}
	}
}
