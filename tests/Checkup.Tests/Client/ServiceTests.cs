/*
 * Calls the client services resolved through Get against the shared in-process server, checking
 * the round trip of each operation. Every test creates its own candidate, visit, session or
 * hospital patient first, using random names where a search could otherwise match rows left by
 * other tests. Results are checked by reading back through the same services, including null or
 * ContentDeleted after removals.
 */
using System.Reactive.Linq;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Client.Core.Services.Checkups;
using Checkup.Core.Entities.Checkups;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Models.Queries;
using Checkup.Tests.Server;
using static Checkup.Tests.Client.ClientSetup;

namespace Checkup.Tests.Client;

/// <summary>
/// The services of 001 through CommonIoc's registrations against the in-process server.
/// </summary>
[Collection("Server")]
public class ServiceTests
{
    public ServiceTests(ServerFactory factory) => Use(factory);

    [Fact]
    public async Task CandidateService_AddsACandidateAndFindsItAgain()
    {
        var candidates = Get<ICandidateService>();
        // A random suffix keeps the name search from matching other tests' candidates.
        var instance = await NewVisitAsync("Findme" + Guid.NewGuid().ToString("N")[..6]);
        var candidate = instance.Current.CurrentCandidate;

        Assert.NotEqual(Guid.Empty, candidate.Id);
        Assert.Equal(candidate.Id, (await candidates.GetCandidateAsync(candidate.HospitalNumber)).Id);
        Assert.Contains(await candidates.SearchCandidateAsync(candidate.Name), c => c.Id == candidate.Id);
        Assert.Contains(await candidates.GetTodayCandidatesAsync(), c => c.CandidateId == candidate.Id);
        Assert.Contains(await candidates.GetAllPartialCheckupsByCandidateId(candidate.Id), c => c.Id == instance.Current.CurrentCandidateCheckup.Id);
        // An unknown hospital number yields null rather than an error.
        Assert.Null(await candidates.GetCandidateAsync("no-such-hn"));
    }

    [Fact]
    public async Task CheckUpService_CreatesLoadsWithChildrenAndDeletes()
    {
        var checkUps = Get<ICheckUpService>();
        var visit = (await NewVisitAsync()).Current.CurrentCandidateCheckup;
        Assert.NotEqual(0, visit.Id);

        var loaded = await checkUps.LoadCheckUp(new CheckUpInfo { Id = visit.Id });
        // Creating a visit also creates its personal, occupational, physical and task records;
        // audiometry stays null until one is saved.
        Assert.Equal(visit.Id, loaded.PersonalInformation.VisitId);
        Assert.NotNull(loaded.OccupationalInformation);
        Assert.NotNull(loaded.PhysicalExamination);
        Assert.NotNull(loaded.SelectedTasks);
        Assert.Null(loaded.Audiometry);

        Assert.Equal(visit.Id, (await checkUps.LoadReportPageData(visit)).Report.VisitId);

        // Delete reports ContentDeleted, and a later Load finds nothing.
        Assert.Equal(Response.ContentDeleted, await checkUps.DeleteCheckUp(visit.Id));
        Assert.Null(await checkUps.Load(visit.Id));
    }

    [Fact]
    public async Task HospitalInformationService_AddsChecksAndRemovesTheVisitorRow()
    {
        var hospital = Get<HospitalInformationService>();
        var (_, vn) = await AddHospitalPatientAsync(Letters(), "Hospital", null);
        var vnmst = new VNMST_Entity { VN = vn };

        // The visitor row goes through absent, added, present, removed and absent again for the
        // same VN and code.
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
        // Surname and citizen id are random so the saved participant is unique.
        var participant = await participants.Save(new Participant { Name = "Participant", Surname = Letters(), CitizenId = NewCitizenId(), BirthDate = new DateTime(1990, 1, 2) });
        Assert.Equal(participant.Surname, (await participants.LoadById(participant.Id)).Surname);
    }
}
