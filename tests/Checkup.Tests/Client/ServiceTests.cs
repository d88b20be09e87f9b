using System.Reactive.Linq;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Client.Core.Services.Checkups;
using Checkup.Client.Core.Services.Operations.Audiogram;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Checkups;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Models.Queries;
using Checkup.Tests.Server;
using static Checkup.Tests.Client.ClientSetup;

namespace Checkup.Tests.Client;

/// <summary>
/// Issue 7: the services of 001 through CommonIoc's registrations against the in-process server.
/// </summary>
[Collection("Server")]
public class ServiceTests
{
    public ServiceTests(ServerFactory factory) => Use(factory);

    [Fact]
    public async Task CandidateService_AddsACandidateAndFindsItAgain()
    {
        var candidates = Get<ICandidateService>();
        var instance = await NewVisitAsync("Findme" + Guid.NewGuid().ToString("N")[..6]);
        var candidate = instance.Current.CurrentCandidate;

        Assert.NotEqual(Guid.Empty, candidate.Id);
        Assert.Equal(candidate.Id, (await candidates.GetCandidateAsync(candidate.HospitalNumber)).Id);
        Assert.Contains(await candidates.SearchCandidateAsync(candidate.Name), c => c.Id == candidate.Id);
        Assert.Contains(await candidates.GetTodayCandidatesAsync(), c => c.CandidateId == candidate.Id);
        Assert.Contains(await candidates.GetAllPartialCheckupsByCandidateId(candidate.Id), c => c.Id == instance.Current.CurrentCandidateCheckup.Id);
        Assert.Null(await candidates.GetCandidateAsync("no-such-hn"));
    }

    [Fact]
    public async Task CheckUpService_CreatesLoadsWithChildrenAndDeletes()
    {
        var checkUps = Get<ICheckUpService>();
        var visit = (await NewVisitAsync()).Current.CurrentCandidateCheckup;
        Assert.NotEqual(0, visit.Id);

        var loaded = await checkUps.LoadCheckUp(new CheckUpInfo { Id = visit.Id });
        Assert.Equal(visit.Id, loaded.PersonalInformation.VisitId);
        Assert.NotNull(loaded.OccupationalInformation);
        Assert.NotNull(loaded.PhysicalExamination);
        Assert.NotNull(loaded.SelectedTasks);
        Assert.Null(loaded.Audiometry);

        Assert.Equal(visit.Id, (await checkUps.LoadReportPageData(visit)).Report.VisitId);

        Assert.Equal(Response.ContentDeleted, await checkUps.DeleteCheckUp(visit.Id));
        Assert.Null(await checkUps.Load(visit.Id));
    }

    [Fact]
    public async Task CheckUpEntityService_SavesReloadsAndGetsConflictOnAStaleSave()
    {
        var service = Get<ICheckUpEntityService<PhysicalExamination>>();
        var visit = (await NewVisitAsync()).Current.CurrentCandidateCheckup;

        var stale = await service.LoadByCheckUp(visit);
        stale.Height = 170;
        var saved = await service.Save(stale);
        Assert.Equal(170, (await service.LoadByCheckUp(visit)).Height);

        stale.Height = 150;
        var (response, stored) = await service.TrySave(stale);
        Assert.Equal(Response.Conflict, response);
        Assert.Equal(170, stored.Height);
        Assert.Equal(saved.RowVersion, stored.RowVersion);
    }

    [Fact]
    public async Task AudiogramService_FindsThePreviousAudiogram()
    {
        var audiograms = Get<IAudiogramService>();
        var instance = await NewVisitAsync();
        var first = instance.Current.CurrentCandidateCheckup;
        await audiograms.Save(new AudiogramData { VisitId = first.Id, L_500 = 25 });
        var second = await Get<ICheckUpService>().CreateCheckUp(instance.Current.CurrentCandidate);

        Assert.Null(await audiograms.LoadByCheckUp(second));
        var previous = Assert.Single(await audiograms.LoadPreviousAudiometry(instance.Current.CurrentCandidate));
        Assert.Equal(first.Id, previous.Id);
        Assert.Equal(25, previous.Audiometry.L_500);
    }

    [Fact]
    public async Task HospitalInformationService_SearchesAPatientAndAddsChecksAndRemovesTheVisitorRow()
    {
        var hospital = Get<HospitalInformationService>();
        var first = Letters();
        var (hn, vn) = await AddHospitalPatientAsync(first, "Hospital", null, ("H001A", "Hemoglobin", DateTime.Now));

        var (candidate, vnmst) = Assert.Single(await hospital.SearchCandidate(first + " Hospital"));
        Assert.Equal((first, "Hospital", hn, Gender.Male), (candidate.Name, candidate.Surname, candidate.HospitalNumber, candidate.Gender));
        Assert.Equal(vn, vnmst.VN);
        Assert.Equal(vn, Assert.Single(await hospital.SearchCandidate(hn)).vnmst.VN);
        Assert.Equal("H001A", Assert.Single(await hospital.GetAllLabs(vnmst)).InternalLabCode);

        Assert.False(await hospital.HasAlreadyAddedVisitorToTable(vnmst, "D01"));
        Assert.True(await hospital.AddVisitorToVisitTable(vnmst, "D01"));
        Assert.True(await hospital.HasAlreadyAddedVisitorToTable(vnmst, "D01"));
        Assert.True(await hospital.RemoveVisitorFromVisitTable(vnmst, "D01"));
        Assert.False(await hospital.HasAlreadyAddedVisitorToTable(vnmst, "D01"));
    }

    [Fact]
    public async Task CheckupSessionAndParticipantServices_SaveListAndLoad()
    {
        var sessions = Get<ICheckupSessionService>();
        var saved = await sessions.Save(new CheckupSession { Name = "Session " + Guid.NewGuid(), Date = DateTime.Today });

        Assert.Contains(await sessions.ListCheckupSessions(), s => s.Id == saved.Id && s.Name == saved.Name);
        Assert.Equal(Response.ContentDeleted, await sessions.Delete(saved));

        var participants = Get<IEntityService<Participant, Guid>>();
        var participant = await participants.Save(new Participant { Name = "Participant", Surname = Letters(), CitizenId = NewCitizenId(), BirthDate = new DateTime(1990, 1, 2) });
        Assert.Equal(participant.Surname, (await participants.LoadById(participant.Id)).Surname);
    }
}
