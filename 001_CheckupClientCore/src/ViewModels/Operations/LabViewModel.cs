/*
 * Lets the user edit a visit's lab results. It loads the saved LabHolder for the tracked visit,
 * rebuilds grouped lab items from its stored JSON, and fetches hospital lab records so they can be
 * imported into those groups. Every edit goes through the private _selectedLabGroup source list,
 * which DynamicData binds into SelectedLabGroups and, flattened, into SelectedLabs. Save
 * serializes the groups back into LabViewJson and sends the holder with TrySave; on a conflict it
 * shows the server's copy and adopts its RowVersion. Load, save and the lab fetch together drive
 * IsBusy and WorkingTask, and cancel copies the snapshot taken at load back over the entity.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Checkup.Client.Core.Extensions;
using Checkup.Client.Core.Helper;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Operations.Lab;
using DynamicData;
using DynamicData.Binding;
using Mapster;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

#endregion

namespace Checkup.Client.Core.ViewModels.Operations
{
  public class LabViewModel : OperationViewModelBase
  {
    private readonly ICheckUpEntityService<LabHolder> _labHolderService;
    private readonly HospitalInformationService _hospitalInformationService;
    /// <summary>
    /// Holds the subscription to the first LoadCommand execution so that cancel can dispose it and
    /// stop a load still in flight.
    /// </summary>
    private IDisposable loadCommandSubscription;
    /// <summary>
    /// Backs DBLabs; cancel disposes it together with the load subscription.
    /// </summary>
    private ObservableAsPropertyHelper<List<LabEntity>> getAllLabsubscription;

    private IDialogService _dialogService;

    [Reactive] public LabHolder CurrentEntity { get; private set; }


    /// <summary>
    /// A separate copy of TrackedVisit.Labs taken after load, or null when the visit had no labs;
    /// cancel copies it back into CurrentEntity.
    /// </summary>
    public LabHolder OldEntity { get; private set; }


    /// <summary>
    /// Set to the server's latest copy after a save conflict and cleared at the start of each save.
    /// </summary>
    [Reactive] public LabHolder ConflictedEntity { get; private set; }

    /// <summary>
    /// Stays null until GetAllLabsCommand yields a result, and hasDBLabs keeps fill and auto-import
    /// disabled until then.
    /// </summary>
    [ObservableAsProperty] public List<LabEntity> DBLabs { get; }
    /// <summary>
    /// Set by the view; ImportSelectedDBLabItem imports whatever it holds at the time the command
    /// runs.
    /// </summary>
    public IEnumerable<LabEntity> SelectedDBLabs { get; set; }
    /// <summary>
    /// The one list that all group edits go through. ImportLabToGroup and AddLab look groups up
    /// with SingleOrDefault, so it must hold at most one group per LabGroup value.
    /// </summary>
    private SourceList<LabGroupItem> _selectedLabGroup { get; set; } = new SourceList<LabGroupItem>();

    [Reactive] public IObservableCollection<LabItem> SelectedLabs { get; set; } = new ObservableCollectionExtended<LabItem>();

    [Reactive] public IObservableCollection<LabGroupItem> SelectedLabGroups { get; set; } = new ObservableCollectionExtended<LabGroupItem>();

    public ReactiveCommand<Unit, List<LabEntity>> GetAllLabsCommand { get; private set; }


    public ReactiveCommand<Unit, Unit> FillLabCommand { get; private set; }
    public ReactiveCommand<Unit, Unit> AutoImportTodayLabCommand { get; private set; }
    public ReactiveCommand<Unit, Unit> ImportSelectedDBLabItemCommand { get; private set; }
    public ReactiveCommand<Unit, Unit> AddLabCommand { get; private set; }
    public ReactiveCommand<object, Unit> DeleteLabCommand { get; private set; }
    public ReactiveCommand<Unit, Unit> DeleteUnknownCommand { get; private set; }

    public LabViewModel(
      ICheckUpEntityService<LabHolder> labHolderService = null,
      HospitalInformationService hospitalInformationService = null,
      IDialogService dialogService = null,
      InstanceService instance = null) : base(instance)
    {
      _labHolderService = labHolderService ?? Locator.Current.GetService<ICheckUpEntityService<LabHolder>>();
      _hospitalInformationService = hospitalInformationService ?? Locator.Current.GetService<HospitalInformationService>();
      _dialogService = dialogService ?? Locator.Current.GetService<IDialogService>();

      // SetUpDeleteCommand uses the dialog and holder services, so it runs only after those are
      // resolved above.
      DynamicData();
      Initialize();
      SetUpDeleteCommand();

      // The patient's hospital labs of the past 60 days, fetched once when the page opens.
      GetAllLabsCommand = ReactiveCommand.CreateFromObservable(GetAllLabs);
      getAllLabsubscription = GetAllLabsCommand.ToPropertyEx(this, p => p.DBLabs);
      // Errors from the fetch are reported here. The empty error handler on Execute keeps the same
      // exception from also surfacing through that subscription.
      GetAllLabsCommand.ThrownExceptions.Subscribe(ShowError);
      GetAllLabsCommand.Execute().Subscribe(_ => { }, _ => { });

      IObservable<bool> hasDBLabs = this.WhenAnyValue(p => p.DBLabs).Select(labs => labs is not null);
      // Imports every fetched lab regardless of date. ImportLabToGroup does not check for items
      // already present, so running it twice adds each lab again.
      FillLabCommand = ReactiveCommand.Create(() =>
      {
        foreach (var lab in DBLabs)
        {
          ImportLabToGroup(lab);
        }
      }, hasDBLabs);
      AutoImportTodayLabCommand = ReactiveCommand.Create(AutoImportTodayLab, hasDBLabs);
      ImportSelectedDBLabItemCommand = ReactiveCommand.Create(ImportSelectedDBLabItem);
      AddLabCommand = ReactiveCommand.Create(AddLab);
      DeleteLabCommand = ReactiveCommand.Create<object>(DeleteLab);
      DeleteUnknownCommand = ReactiveCommand.Create(DeleteUnknown);

      // ReactiveUI's IsExecuting streams start with false, so CombineLatest emits at once and the
      // page starts not busy. For example, loadingLabs true and saving false gives the loading
      // label and IsBusy true.
      LoadCommand.IsExecuting
        .CombineLatest(SaveCommand.IsExecuting, GetAllLabsCommand.IsExecuting, (loading, saving, loadingLabs) => (loading, saving, loadingLabs))
        .Select(UpdateWorkingTask)
        .Subscribe(UpdateIsBusy);
    }

    protected override IReactiveCommand LoadCommandBase => LoadCommand;

    public override IReactiveCommand SaveCommandBase => SaveCommand;

    private void DynamicData()
    {
      // TransformMany flattens each group's Labs into SelectedLabs. With a reset threshold of 25,
      // a change set larger than 25 items reaches the bound collection as a reset rather than as
      // single notifications.
      _selectedLabGroup
        .Connect()
        .TransformMany(d => d.Labs)
        .Bind(SelectedLabs, 25)
          .Subscribe();

      _selectedLabGroup.Connect()
        .Bind(SelectedLabGroups, 25)
        .Subscribe();
    }

    #region Load

    public ReactiveCommand<Unit, (LabHolder, ICollection<LabGroupItem>)> LoadCommand { get; private set; }

    private void SetUpDeleteCommand()
    {
      // Delete is only possible for an entity that has been saved, meaning its Id is non-zero; a
      // freshly created holder keeps the command disabled.
      IObservable<bool> canDelete = this.WhenAnyValue(p => p.CurrentEntity).Select(p => p is not null && p.Id != 0);
      DeleteCommand = ReactiveCommand.CreateFromObservable(() =>
        {
          ResetError();
          // The dialog is shown synchronously. When the user declines, Where drops the value and
          // the command completes without a result, so the handler below does not run. Switch
          // flattens the Delete response into the command's output.
          return Observable.Return(_dialogService.ShowYesNoDialog("ต้องการลบรายการตรวจนี้ ?", "ลบรายการตรวจ"))
            .Where(ok => ok)
            .Select(_ => _labHolderService.Delete(CurrentEntity))
            .Switch();
        }
        , canDelete);
      DeleteCommand.Subscribe(r =>
      {
        switch (r)
        {
          case Response.OK:
            // A successful delete also clears the visit's labs before navigating back.
            TrackedVisit.Labs = null;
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
      DeleteCommand.ThrownExceptions.Subscribe(exception => ShowError(exception.Message));

    }

    public ReactiveCommand<Unit, Response> DeleteCommand { get; set; }

    private void ImportLabToGroup(LabEntity lab)
    {
      // Lab codes missing from LabCode_GroupEnum fall into group 0.
      if (!CheckUpLabsView.LabCode_GroupEnum.TryGetValue(lab.InternalLabCode, out var group))
      {
        group = 0;
      }

      // SingleOrDefault throws if two groups share this value, which is why the source list must
      // keep groups unique by Group.
      LabGroupItem? groupItem = _selectedLabGroup.Items.SingleOrDefault(p => p.Group == group);

      if (groupItem is null)
      {
        // The new group is filled with its first item before being added, so the bound collections
        // never see it empty.
        groupItem = new LabGroupItem { Group = group };
        var labItem = ImportLabEntity(lab);
        labItem.Group = groupItem;
        groupItem.Labs.Add(labItem);
        _selectedLabGroup.Add(groupItem);
      }
      else
      {
        var labItem = ImportLabEntity(lab);
        labItem.Group = groupItem;

        groupItem.Labs.Add(labItem);
      }
    }
    protected override void SetBusyIndicator()
    {

    }
    private LabItem ImportLabEntity(LabEntity labEntity)
    {
      // A lab becomes a StandaloneLabItem only when its code maps to true in LabCode_Standalone;
      // otherwise a plain LabItem is built. Both copy the same fields, and Name uses the display
      // name only for Known status and the database name otherwise.
      if (
          CheckUpLabsView.LabCode_Standalone.TryGetValue(labEntity.InternalLabCode, out var standalone)
          &&
          standalone
         )
      {
        return new StandaloneLabItem
        {
          Status = labEntity.Status,
          Date = labEntity.RequestDate,
          LabCode = labEntity.InternalLabCode,
          Name = labEntity.Status == LabStatus.Known ? labEntity.DisplayLabName : labEntity.DatabaseLabName,
          Result = labEntity.result,
          NormalLimit = labEntity.NormalLimit,
          Unit = labEntity.ITMUN,
        };
      }
      else
      {
        return new LabItem
        {
          Status = labEntity.Status,
          Date = labEntity.RequestDate,
          LabCode = labEntity.InternalLabCode,
          Name = labEntity.Status == LabStatus.Known ? labEntity.DisplayLabName : labEntity.DatabaseLabName,
          Result = labEntity.result,
          NormalLimit = labEntity.NormalLimit,
          Unit = labEntity.ITMUN,
        };
      }
    }
    protected override void SetUpCancelCommand()
    {
      CancelCommand = ReactiveCommand.Create(() =>
      {
        // Any exception from disposal is swallowed so that restoring and navigation still happen.
        try { loadCommandSubscription.Dispose(); getAllLabsubscription.Dispose(); } catch (Exception) { }
        // Copies the snapshot back over CurrentEntity to undo edits. When there was no snapshot,
        // the visit's labs are cleared instead.
        if (OldEntity is not null)
        {
          OldEntity.Adapt(CurrentEntity);
        }
        else
        {
          TrackedVisit.Labs = null;
        }

        nav.GoBack();
      });
    }


    protected override void SetUpLoadCommand()
    {
      // The async selector turns each loaded holder into a Task, and Switch unwraps it. A JSON
      // failure shows an error and leaves selectedLab null, so the page loads with no groups
      // rather than failing.
      LoadCommand = ReactiveCommand.CreateFromObservable(() => _labHolderService.LoadByCheckUp(TrackedVisit)
        .Select(async data =>
        {

          ICollection<LabGroupItem>? selectedLab = null;
          if (data?.LabViewJson != null)
          {
            try
            {
              selectedLab = await ViewModelHelper.LoadLabFromJSON(data.LabViewJson).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
              ShowError($"Unable to deserialize LabJSON. The saved labs data will be lose \r\n {ex.Message}");
            }

          }
          return (data, selectedLab);
        }
        ).Switch()
      );
      LoadCommand.Subscribe(result =>
      {
        var (data, selectedLab) = result;
        // When nothing is saved yet, a new holder tied to the visit Id is used; its Id of 0 keeps
        // delete disabled.
        CurrentEntity = data ?? new LabHolder { VisitId = TrackedVisit.Id };
        if (selectedLab is not null)
        {
          _selectedLabGroup.AddRange(selectedLab);
        }
        OldEntity = TrackedVisit.Labs?.Adapt(new LabHolder());
      });
      // Starts loading immediately; the empty error handler leaves error reporting to
      // ThrownExceptions.
      loadCommandSubscription = LoadCommand.Execute().Subscribe(_ => { }, _ => { });
      base.SetUpLoadCommand();
    }
    #endregion
    #region Save
    protected override void SetUpSaveCommand()
    {
      SaveCommand = ReactiveCommand.CreateFromObservable(() =>
      {
        ConflictedEntity = null;
        // The current groups are written into LabViewJson before sending, so the save persists
        // exactly what the user sees.
        CurrentEntity.LabViewJson = ViewModelHelper.SaveToJson(_selectedLabGroup.Items);
        ResetError();
        return _labHolderService.TrySave(CurrentEntity);
      });
      SaveCommand.Subscribe(r =>
      {
        var (response, newEntity) = r;
        switch (response)
        {
          case Response.OK:
            TrackedVisit.Labs = newEntity;
            nav.GoBack();
            break;
          case Response.Conflict:
            ShowConflictError(
              "Concurrency conflict | ผิดผลาด: พบว่ามีผู้อื่นได้ทำการเขียนข้อมูลที่ต้องการแก้ไขไปก่อนหน้านี้ ระบบได้แสดงข้อมูลล่าสุดจากฐานข้อมูลไว้ใต้กล่องข้อความ \r\nโปรดตรวจสอบค่าที่ต้องการแก้ไขอีกครั้ง และหากยังยืนยันการบันทึกให้กดปุ่มบันทึกอีกครั้ง");
            // The server's copy is shown for comparison, and its RowVersion is adopted so that
            // pressing save again overwrites the newer row.
            ConflictedEntity = newEntity;
            CurrentEntity.RowVersion = newEntity.RowVersion;
            break;
          case Response.NotFound:
            ShowError("ไม่พบ Visit Id นี้");
            break;
          case Response.Unauthorized:
          case Response.Forbidden:
          case Response.InternalServerError:
          case Response.UnknownError:
          default:
            ShowError("ผิดพลาด");
            break;
        }

      });
      SaveCommand.ThrownExceptions.Subscribe(exception => ShowError(exception.Message));
    }
    public ReactiveCommand<Unit, (Response, LabHolder)> SaveCommand { get; set; }

    #endregion
    private IObservable<List<LabEntity>?> GetAllLabs()
    {
      // Queries by instance.Current.CurrentVNMST, the visit currently held by the instance
      // service.
      return
          this._hospitalInformationService.GetAllLabs(instance.Current.CurrentVNMST, 60);
    }

    private void AutoImportTodayLab()
    {
      foreach (var lab in DBLabs)
      {
        // Only the date parts are compared, so a lab requested at any time on the visit day is
        // imported.
        if (lab.RequestDate.Date == TrackedVisit.VisitDate.Date)
        {
          ImportLabToGroup(lab);
        }
      }
    }

    private void DeleteLab(object param)
    {
      // Finds the group holding this item. If no group holds it, nothing changes; a group left
      // with no items is removed.
      var labGroup = _selectedLabGroup.Items.SingleOrDefault(p => p.Labs.Contains(param));
      if (labGroup is not null)
      {
        labGroup.Labs.Remove(param as LabItem);

        if (labGroup.Labs.Count == 0)
        {
          this._selectedLabGroup.Remove(labGroup);
        }
      }
    }

    private void ImportSelectedDBLabItem()
    {
      foreach (var lab in SelectedDBLabs)
      {
        ImportLabToGroup(lab);
      }
    }

    private void AddLab()
    {
      // Manually added items start with today's date and a result status and always go to the
      // Manual group.
      var labItem = new StandaloneLabItem
      {
        Status = LabStatus.Manual,
        Date = DateTime.Today,
      };

      var labGroupItem =
          this._selectedLabGroup.Items.SingleOrDefault(p => p.Group == LabGroup.Manual);
      // Follows the same add-or-create pattern as ImportLabToGroup, keeping a single Manual group.
      if (labGroupItem is null)
      {
        labGroupItem = new LabGroupItem { Group = LabGroup.Manual };
        labItem.Group = labGroupItem;
        labGroupItem.Labs.Add(labItem);
        this._selectedLabGroup.Add(labGroupItem);
      }
      else
      {
        labItem.Group = labGroupItem;
        labGroupItem.Labs.Add(labItem);
      }
    }

    private void DeleteUnknown()
    {
      // Removes the whole first Unknown group together with all of its items.
      this._selectedLabGroup.Remove(this._selectedLabGroup.Items.FirstOrDefault(p => p.Group == LabGroup.Unknown));
    }

    private bool UpdateWorkingTask((bool, bool, bool) state)
    {
      var (loading, saving, loadingLabs) = state;
      // Loading takes priority over saving for the label. The return value is true while any of
      // the three commands runs.
      if (loading || loadingLabs)
      {
        WorkingTask = "กำลังโหลด";
      }
      else if (saving)
      {
        WorkingTask = "กำลังบันทึก";
      }
      else
      {
        WorkingTask = string.Empty;
      }

      return loading || saving || loadingLabs;
    }

    private void UpdateIsBusy(bool isExecuting)
    {
      IsBusy = isExecuting;
    }
  }
}
