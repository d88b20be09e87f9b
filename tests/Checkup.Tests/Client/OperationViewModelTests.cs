/*
 * Drives the check-up page view models headlessly against the shared in-process server. Each test
 * makes a fresh visit with NewVisitAsync and builds a view model over that InstanceService. It
 * polls with Until until the view model's asynchronous load has filled its entity, then edits
 * properties and runs commands. It checks the outcome through a second, freshly loaded view model
 * or by loading the visit through ICheckUpService. Where a test waits on a derived result
 * property, it calls Activator.Activate first. TestDialog and TestSpirometryPdfReader stand in for
 * dialogs and PDF reading, so no window is needed.
 */
using System.Reactive.Linq;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Operations.Audiogram;
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Models.Queries;
using Checkup.Tests.Server;
using static Checkup.Tests.Client.ClientSetup;

namespace Checkup.Tests.Client;

/// <summary>
/// The view models of the check-up pages, headless, against the in-process server.
/// </summary>
[Collection("Server")]
public class OperationViewModelTests
{
    /// <summary>
    /// Points the static client helpers at this collection's server factory before each test; tests
    /// share one server, so each builds its own visit instead of reusing another test's data.
    /// </summary>
    public OperationViewModelTests(ServerFactory factory) => Use(factory);

    [Fact]
    public async Task CheckupViewModel_SavesReloadsShowsTheServerCopyOnAStaleSaveAndCancels()
    {
        // Two view models load the same visit; stale keeps the row version from before editing
        // saves, which the conflict check further down relies on.
        var instance = await NewVisitAsync();
        var stale = new CheckupViewModel(instance: instance);
        await Until(() => stale.CurrentPhysicalExamination != null);
        var editing = new CheckupViewModel(instance: instance);
        await Until(() => editing.CurrentPhysicalExamination != null);

        // VisitType is changed on the instance's visit object, not through the view model, yet the
        // reload expects Period, so the save carries the visit the instance holds.
        instance.Current.CurrentCandidateCheckup.VisitType = VisitType.Period;
        editing.CurrentPersonalInformation.Allergies = "penicillin";
        editing.CurrentOccupationalInformation.Company = "ACME";
        editing.CurrentPhysicalExamination.Height = 180;
        await editing.SaveCommand.Execute();
        Assert.False(editing.HasError, editing.ErrorMessage);

        // A new InstanceService holding only the visit id forces a full load from the server, so
        // these asserts read persisted values rather than the objects edited above.
        var reloaded = new CheckupViewModel(instance: new InstanceService { Current = { CurrentCandidateCheckup = new Visit { Id = instance.Current.CurrentCandidateCheckup.Id } } });
        await Until(() => reloaded.CurrentPhysicalExamination != null);
        Assert.Equal(VisitType.Period, reloaded.TrackedVisit.VisitType);
        Assert.Equal("penicillin", reloaded.CurrentPersonalInformation.Allergies);
        Assert.Equal("ACME", reloaded.CurrentOccupationalInformation.Company);
        Assert.Equal(180, reloaded.CurrentPhysicalExamination.Height);

        // stale still carries the row version from before editing saved, so its save is refused as
        // a concurrency conflict and the server's copy (height 180) is exposed instead of 150.
        stale.CurrentPhysicalExamination.Height = 150;
        await stale.SaveCommand.Execute();
        Assert.True(stale.HasConcurrencyConflict);
        Assert.Equal(180, stale.ConflictedPhysicalExamination.Height);

        var cancelled = new CheckupViewModel(instance: instance);
        await Until(() => cancelled.CurrentOccupationalInformation != null);
        cancelled.CurrentOccupationalInformation.Company = "changed";
        // Cancel drops the unsaved "changed" and restores the saved company.
        await cancelled.CancelCommand.Execute();
        Assert.Equal("ACME", cancelled.CurrentOccupationalInformation.Company);
    }

    [Fact]
    public async Task TaskViewModel_SavesTheSelectedTasks()
    {
        var instance = await NewVisitAsync();
        var vm = new TaskViewModel(instance: instance);
        await Until(() => vm.CurrentEntity != null);
        vm.CurrentEntity.IsAudiometryTested = true;
        await vm.SaveCommand.Execute();

        var reloaded = new TaskViewModel(instance: instance);
        await Until(() => reloaded.CurrentEntity != null);
        Assert.True(reloaded.CurrentEntity.IsAudiometryTested);
    }

    [Fact]
    public async Task VisionViewModels_EnterSaveReloadInterpretAndDelete()
    {
        var instance = await NewVisitAsync();

        var acuity = new VisualAcuityViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => acuity.CurrentEntity != null);
        acuity.CurrentEntity.Test1_LeftEye = "20/200";
        acuity.CurrentEntity.Test1_RightEye = "20/20";
        await acuity.SaveCommand.Execute();
        acuity = new VisualAcuityViewModel(dialogService: new TestDialog(), instance: instance);
        // Waiting for Id > 0 ensures the saved row was loaded rather than a new blank entity, and
        // the suggestion must match what the entity's own Interpret gives.
        await Until(() => acuity.CurrentEntity?.Id > 0 && acuity.SuggestedConclusion != null);
        Assert.Equal("20/200", acuity.CurrentEntity.Test1_LeftEye);
        Assert.Equal(acuity.CurrentEntity.Interpret().SuggestConclusion, acuity.SuggestedConclusion);

        var ishihara = new ColorBlindnessViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => ishihara.CurrentEntity != null);
        // Activation comes before the wait because the test expects IshiharaResult only after
        // activating.
        ishihara.Activator.Activate();
        await Until(() => ishihara.IshiharaResult != null);
        ishihara.CurrentEntity.Plate1 = "12";
        await ishihara.SaveCommand.Execute();

        var occupational = new OccupationalVisionViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => occupational.CurrentEntity != null);
        occupational.Activator.Activate();
        await Until(() => occupational.OccupationalVisionResult != null);
        occupational.CurrentEntity.DepthPerception = 3;
        await occupational.SaveCommand.Execute();

        // The service load checks what reached the server, independent of any view model state.
        var loaded = await Get<ICheckUpService>().LoadCheckUp(new CheckUpInfo { Id = instance.Current.CurrentCandidateCheckup.Id });
        Assert.Equal("12", loaded.ColorBlindnessTest.Plate1);
        Assert.Equal(3, loaded.OccupationalVisionTest.DepthPerception);

        Assert.Equal(Response.OK, await acuity.DeleteCommand.Execute());
        Assert.Null(acuity.TrackedVisit.VisionTest);
        // A new view model is built so it holds the saved Id before Delete is run; the final load
        // shows both deletions persisted.
        ishihara = new ColorBlindnessViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => ishihara.CurrentEntity?.Id > 0);
        Assert.Equal(Response.OK, await ishihara.DeleteCommand.Execute());
        loaded = await Get<ICheckUpService>().LoadCheckUp(new CheckUpInfo { Id = instance.Current.CurrentCandidateCheckup.Id });
        Assert.Null(loaded.VisionTest);
        Assert.Null(loaded.ColorBlindnessTest);
    }

    [Fact]
    public async Task AudiometryViewModel_SavesAndComparesWithAnEarlierAudiogram()
    {
        var instance = await NewVisitAsync();
        // earlier keeps the first visit, because the instance is switched to a second visit for
        // the same candidate below.
        var earlier = instance.Current.CurrentCandidateCheckup;
        var first = new AudiometryViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => first.CurrentEntity != null);
        first.CurrentEntity.L_4000 = 10;
        await first.SaveCommand.Execute();
        Assert.False(first.HasError, first.ErrorMessage);

        // The second visit makes the first visit's audiogram a previous one for comparison.
        instance.Current.CurrentCandidateCheckup = await Get<ICheckUpService>().CreateCheckUp(instance.Current.CurrentCandidate);
        var vm = new AudiometryViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => vm.CurrentEntity != null);
        vm.Activator.Activate();
        await Until(() => vm.PreviousAudiometry != null);
        // Only the earlier visit has an audiogram, so exactly one previous entry is expected.
        var previous = Assert.Single(vm.PreviousAudiometry);
        Assert.Equal(earlier.Id, previous.Id);

        vm.CurrentEntity.L_4000 = 40;
        // Index 4 of LeftEarPoints tracks L_4000 as soon as the property changes, without a save.
        Assert.Equal(40, vm.LeftEarPoints[4].Y);
        vm.SelectedPreviousAudiometry = previous;
        Assert.Equal(10, vm.PreviousLeftEarPoints[4].Y);
        // Shift worked out from the selected earlier audiogram: 40 now minus 10 before gives 30,
        // under both NIOSH and OSHA.
        Assert.Equal(30, vm.NIOSHResult.Delta_L_4000);
        Assert.Equal(30, vm.OSHAResult.Delta_L_4000);
        await vm.SaveCommand.Execute();

        var reloaded = new AudiometryViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => reloaded.CurrentEntity?.Id > 0);
        Assert.Equal(40, reloaded.CurrentEntity.L_4000);
        Assert.Equal(Response.OK, await reloaded.DeleteCommand.Execute());
        // After deletion, loading the audiogram for this visit returns null.
        Assert.Null(await Get<IAudiogramService>().LoadByCheckUp(instance.Current.CurrentCandidateCheckup));
    }

    [Fact]
    public async Task SpriometryViewModel_TakesThePdfValuesShowsTheResultSavesAndDeletes()
    {
        var instance = await NewVisitAsync();
        var pdf = new TestSpirometryPdfReader();
        // The file dialog returns a fixed name and both render hooks do nothing, so loading the
        // PDF needs no UI.
        var vm = new SpriometryViewModel(dialogService: new TestDialog(), instance: instance, pdf: pdf)
        {
            OpenFileDialogueFunc = () => "spirometry.pdf",
            RenderCroppedImage = _ => { },
            RenderFullImage = _ => { },
        };
        await Until(() => vm.CurrentEntity != null);
        vm.Activator.Activate();
        // Height is set before loading because the expected result below is interpreted with
        // height 170.
        vm.CurrentPhysicalExamination.Height = 170;
        await vm.LoadPDFCommand.Execute();
        Assert.Equal("spirometry.pdf", pdf.Loaded);
        // 3.2 comes straight from TestSpirometryPdfReader.FEV1.
        Assert.Equal(3.2, vm.CurrentEntity.FEV1);
        Assert.NotNull(vm.SpirometryResult);
        Assert.Equal(vm.CurrentEntity.Interpret(Checkup.Core.Entities.Gender.Male, vm.TrackedCandidate.Age, 170).Result, vm.SpirometryResult.Result);
        await vm.SaveCommand.Execute();
        Assert.False(vm.HasError, vm.ErrorMessage);

        // A fresh reader that has loaded nothing reports no values, so FVC 4.0 and the image bytes
        // here must come from the server.
        var reloaded = new SpriometryViewModel(dialogService: new TestDialog(), instance: instance, pdf: new TestSpirometryPdfReader()) { RenderCroppedImage = _ => { } };
        await Until(() => reloaded.CurrentEntity?.Id > 0);
        Assert.Equal(4.0, reloaded.CurrentEntity.FVC);
        // PNGData builds a new array on every read; Assert.Equal compares arrays element by
        // element, so equal contents suffice.
        Assert.Equal(pdf.PNGData, reloaded.CurrentEntity.GraphPNGImage);
        Assert.Equal(Response.OK, await reloaded.DeleteCommand.Execute());
    }
}

/// <summary>
/// Reader double with fixed measurements; IsSuccess and PNGData depend only on whether LoadPDF has
/// set Loaded, so an unused reader reports failure and a null image.
/// </summary>
public class TestSpirometryPdfReader : ISpirometryPdfReader
{
    public string Loaded;
    public object FullImage => "full";
    public object CroppedImage => "cropped";
    public byte[] PNGData => Loaded == null ? null : new byte[] { 1, 2, 3 };
    public double FVC => 4.0;
    public double FEV1 => 3.2;
    public double FEV1_FVC => 0.8;
    public double PEF => 8.0;
    public double FEF25_75 => 3.5;
    public bool IsSuccess => Loaded != null;
    public void ReCropImage(SpirometryCropMode Mode, double x = 40, double y = 250, double width = 720, double height = 320) { }
    public void LoadPDF(string filename) => Loaded = filename;
    public void Dispose() { }
}
