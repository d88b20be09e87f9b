/*
 * Exercises the lab, certificate, hospital-number check, summary and setting view models
 * headlessly. Tests needing a visit create one with NewVisitAsync; those needing hospital records
 * add patients with AddHospitalPatientAsync. Each test waits with Until for the view model's
 * asynchronous loads before running commands. Report generators and the clipboard are replaced by
 * recording doubles, registered in Splat's Locator or passed in, so the tests can inspect what a
 * command handed them. The setting test rewrites appsettings.json in the working folder and puts
 * back the earlier bytes afterwards.
 */
using System.Reactive;
using System.Reactive.Linq;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Generators;
using Checkup.Client.Core.ViewModels;
using Checkup.Client.Core.ViewModels.Checkups;
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.Core.ViewModels.Operations.Export;
using Checkup.Client.Core.ViewModels.Statistics;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Models.Queries;
using Checkup.Client.Core.Services.Operations.Audiogram;
using Checkup.Tests.Server;
using Microsoft.Extensions.Configuration;
using ReactiveUI;
using Splat;
using static Checkup.Tests.Client.ClientSetup;

namespace Checkup.Tests.Client;

/// <summary>
/// The lab, certificate, HN check, summary and setting view models, headless, against the
/// in-process server and the hospital stand-in.
/// </summary>
[Collection("Server")]
public class PageViewModelTests
{
    /// <summary>
    /// Binds the static client helpers to the shared server before each test.
    /// </summary>
    public PageViewModelTests(ServerFactory factory) => Use(factory);

    [Fact]
    public async Task LabViewModel_ImportsHospitalLabsAddsAManualLabSavesAndReloads()
    {
        var instance = await NewVisitAsync();
        // Two hospital labs: H001A dated now and an unlisted code dated three days back, so only
        // one counts as today's.
        var (hn, vn) = await AddHospitalPatientAsync("Lab", "Patient", null,
            ("H001A", "Hemoglobin", DateTime.Now), ("ZZ999", "Unlisted test", DateTime.Now.AddDays(-3)));
        // Linking the visit to the hospital HN and VN is what lets the lab view model find those
        // two labs.
        instance.Current.CurrentVNMST = new VNMST_Entity { HN = hn, VN = vn, VISITDATE = DateTime.Today };

        var vm = new LabViewModel(dialogService: new TestDialog(), instance: instance);
        await Until(() => vm.CurrentEntity != null && vm.DBLabs?.Count == 2);
        // Importing today's labs brings in only H001A, grouped as CompletedBloodCount; AddLab
        // appends a Manual group after it.
        await vm.AutoImportTodayLabCommand.Execute();
        await vm.AddLabCommand.Execute();
        Assert.Equal(new[] { LabGroup.CompletedBloodCount, LabGroup.Manual }, vm.SelectedLabGroups.Select(g => g.Group));
        vm.SelectedLabs.OfType<StandaloneLabItem>().Single().Name = "Stool exam";
        await vm.SaveCommand.Execute();
        Assert.False(vm.HasError, vm.ErrorMessage);

        var reloaded = new LabViewModel(dialogService: new TestDialog(), instance: instance);
        // After reload exactly the imported and the manual lab come back.
        await Until(() => reloaded.SelectedLabs.Count == 2);
        Assert.Equal(LabGroup.CompletedBloodCount, reloaded.SelectedLabs.Single(l => l.LabCode == "H001A").Group.Group);
        Assert.Equal("Stool exam", reloaded.SelectedLabs.OfType<StandaloneLabItem>().Single().Name);
        // Every reloaded lab must appear in its own group's Labs list, so the group links are
        // rebuilt on load.
        Assert.All(reloaded.SelectedLabs, l => Assert.Contains(l, l.Group.Labs));

        await Until(() => reloaded.DBLabs != null);
        // Filling brings in hospital labs beyond today's; the unlisted one is expected to produce
        // an Unknown group, which DeleteUnknown then removes.
        await reloaded.FillLabCommand.Execute();
        Assert.Contains(reloaded.SelectedLabGroups, g => g.Group == LabGroup.Unknown);
        await reloaded.DeleteUnknownCommand.Execute();
        Assert.DoesNotContain(reloaded.SelectedLabGroups, g => g.Group == LabGroup.Unknown);
    }

    [Fact]
    public async Task CertificateViewModels_LoadTheVisitExportTheEditedReportAndSaveIt()
    {
        var instance = await NewVisitAsync();
        var visitId = instance.Current.CurrentCandidateCheckup.Id;
        // The visit is loaded with its children so the certificate view models have a Report to
        // edit.
        instance.Current.CurrentCandidateCheckup = await Get<ICheckUpService>().LoadCheckUp(new CheckUpInfo { Id = visitId });
        // One recording generator per contract name, registered under that name, so each export
        // can be checked against the generator it used.
        var generators = new[] { "medicalcertificate", "confinedspace", "height" }.ToDictionary(c => c, _ => new TestReportGenerator());
        foreach (var (contract, generator) in generators)
        {
            Locator.CurrentMutable.RegisterConstant<IReportGenerator>(generator, contract);
        }

        var normal = new NormalCertificateViewModel(instance: instance) { SaveFileDialogueFunc = name => Path.Combine(Path.GetTempPath(), name) };
        await Until(() => normal.CurrentEntity != null);
        normal.Activator.Activate();
        normal.CurrentEntity.FinalConclusion = "Fit for work";
        await normal.NormalExportCommand.Execute();
        // The export also saves the report; the wait ends once the instance's report row version
        // differs from the view model's, before the generator is inspected.
        await Until(() => instance.Current.CurrentCandidateCheckup.Report.RowVersion != normal.CurrentEntity.RowVersion);
        Assert.Equal("Fit for work", generators["medicalcertificate"].Report.FinalConclusion);
        Assert.Equal(instance.Current.CurrentCandidate.Id, generators["medicalcertificate"].Candidate.Id);

        var confined = new ConfinedHeightCertificateViewModel(instance: instance) { SaveFileDialogueFunc = name => Path.Combine(Path.GetTempPath(), name) };
        await Until(() => confined.CurrentEntity != null);
        confined.Activator.Activate();
        // The conclusion saved by the first export is visible to the second view model.
        Assert.Equal("Fit for work", confined.CurrentEntity.FinalConclusion);
        confined.ConfinedSpaceDataView.Q1 = true;
        confined.ConfinedSpaceDataView.Conclusion_Height = "Fit for height work";
        await confined.HeightExportCommand.Execute();
        await Until(() => instance.Current.CurrentCandidateCheckup.Report.RowVersion != confined.CurrentEntity.RowVersion);
        Assert.Equal("Fit for height work", generators["height"].Report.ConfinedSpaceAndHeightReport.Conclusion_Height);

        // A reloaded view model, never activated, reads the saved Q1 and height conclusion.
        var reloaded = new ConfinedHeightCertificateViewModel(instance: instance);
        await Until(() => reloaded.CurrentEntity != null);
        Assert.True(reloaded.ConfinedSpaceDataView.Q1);
        Assert.Equal("Fit for height work", reloaded.ConfinedSpaceDataView.Conclusion_Height);
    }

    [Fact]
    public async Task HNAvailabilityCheckViewModel_FindsTheHospitalNumberOfEachPastedRow()
    {
        var citizenId = NewCitizenId();
        var (byId, _) = await AddHospitalPatientAsync(Letters(), Letters(), citizenId);
        var byNameFirst = Letters();
        var (byName, _) = await AddHospitalPatientAsync(byNameFirst, "Known", null);
        // Row 0 has wrong names but a known citizen id, row 1 matches nobody, and row 2 matches by
        // name despite an unknown id.
        var clipboard = new TestClipboard(new[]
        {
            new[] { "Someone", "Else", citizenId },
            new[] { Letters(), "Unknown" },
            new[] { byNameFirst, "Known", "12345" },
        });

        var vm = new HNAvailabilityCheckViewModel(clipboard: clipboard);
        vm.Activator.Activate();
        await vm.PasteCandidateFromExcelCommand.Execute();
        // Awaiting an observable that completes empty throws, so DefaultIfEmpty keeps the await
        // from failing if the command emits nothing.
        await vm.CheckHnAvailabilityCommand.Execute().DefaultIfEmpty();

        // The hospital number is shown with a dash after its second character, e.g. "12345"
        // becomes "12-345".
        Assert.Equal(byId.Insert(2, "-"), vm.Candidates[0].Participant.HospitalNumber);
        Assert.False(vm.Candidates[1].IsDataAvailable);
        Assert.Equal(byName.Insert(2, "-"), vm.Candidates[2].Participant.HospitalNumber);
        // Progress and the missing-HN count settle later, so they are polled: 100 percent and one
        // row without an HN.
        await Until(() => vm.Progress == 100 && vm.NoHnCount == 1);
    }

    [Fact]
    public async Task SummaryViewModelCore_CountsAndListsTheAbnormalResultsOfADateRange()
    {
        var instance = await NewVisitAsync();
        // High thresholds are saved straight through the service so the summary has an abnormal
        // audiogram to list.
        await Get<IAudiogramService>().Save(new AudiogramData { VisitId = instance.Current.CurrentCandidateCheckup.Id, L_500 = 60, L_1000 = 60, L_2000 = 60, L_4000 = 70 });

        var vm = new TestSummary();
        // TestSummary loads on its own; the wait ends once this visit's audiogram appears.
        await Until(() => vm.Audiometries.Any(s => s.CheckUpId == instance.Current.CurrentCandidateCheckup.Id));
        Assert.Contains(vm.FilteredCandidates, s => s.CandidateId == instance.Current.CurrentCandidate.Id);
        Assert.Equal(vm.FilteredCandidates.Count, vm.CandidateCount);
        Assert.Equal(vm.CandidateCount, vm.MaleCandidateCount + vm.FemaleCandidateCount);

        // A two-day window a month back is expected to hold no visits, so counts and lists empty
        // out.
        await vm.LoadCandidateCommand.Execute((DateTime.Today.AddDays(-30), DateTime.Today.AddDays(-29)));
        Assert.Equal(0, vm.CandidateCount);
        Assert.Empty(vm.Audiometries);
    }

    [Fact]
    public async Task SettingViewModel_SavesTheServerAddressToAppSettings()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["ServerUrl"] = "http://checkup-server:5000/api/" })
            .Build();
        var vm = new SettingViewModel(new SettingService(configuration));
        Assert.Equal(("checkup-server", 5000, "api"), (vm.ServerHostName, vm.ServerPort, vm.ServerEndpoint));

        var file = Path.GetFullPath("appsettings.json");
        // Any existing appsettings.json is kept as bytes so the finally block can restore it, or
        // delete the file if there was none.
        var kept = File.Exists(file) ? File.ReadAllBytes(file) : null;
        try
        {
            vm.ServerHostName = "127.0.0.1";
            vm.ServerPort = 5050;
            await vm.SaveSettingCommand.Execute();
            var saved = new ConfigurationBuilder().AddJsonFile(file).Build();
            // The saved URL is rebuilt from the parts with the trailing slash.
            Assert.Equal("http://127.0.0.1:5050/api/", saved["ServerUrl"]);
        }
        finally
        {
            if (kept != null) File.WriteAllBytes(file, kept); else File.Delete(file);
        }
    }

    /// <summary>
    /// Minimal concrete summary; its save dialog returns null.
    /// </summary>
    private class TestSummary : SummaryViewModelCore
    {
        public override ReactiveCommand<Unit, Unit> ExportSummaryCommand { get; protected set; }
        protected override string SaveFileDialogDelegate(string suggestedFilename) => null;
    }
}

/// <summary>
/// Records the candidate and visit report handed to Generate instead of writing a document.
/// </summary>
public class TestReportGenerator : IReportGenerator
{
    public Candidate Candidate;
    public ReportData Report;
    public void Generate(Candidate candidate, Visit checkup, string outputDocxPath) => (Candidate, Report) = (candidate, checkup.Report);
    public void Dispose() { }
}

/// <summary>
/// Returns the fixed rows as if read from the clipboard.
/// </summary>
public class TestClipboard(IEnumerable<string[]> rows) : IClipboardService
{
    public IEnumerable<string[]> ReadClipboard() => rows;
}
