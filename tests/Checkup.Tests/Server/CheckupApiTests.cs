/*
 * Drives the check-up and candidate JSON API of the in-process server over HTTP and asserts on
 * status codes and returned rows. NewCandidate and NewVisit create fresh records and assert OK, so
 * every test builds its own data rather than depending on other tests. Because the classes in the
 * "Server" collection share one database, results are always filtered to the test's own candidate
 * or visit. The tests cover lookup, creation of child rows, deletion, conflicts on stale row
 * versions, not-found handling, date-range summaries and audiogram history.
 */
using System.Net;
using Checkup.Core.Dtos;
using Checkup.Core.Models.Queries;
using Newtonsoft.Json.Linq;

namespace Checkup.Tests.Server;

/// <summary>
/// Joining the "Server" collection shares one ServerFactory with the other server test classes, and
/// xUnit does not run these classes in parallel with each other.
/// </summary>
[Collection("Server")]
public class CheckupApiTests(ServerFactory factory)
{
    private readonly HttpClient _http = factory.CreateClient();

    private async Task<CandidateDto> NewCandidate()
    {
        // A random seven-digit hospital number keeps candidates apart in the shared database; the
        // name embeds it, so a name search finds only this candidate.
        var hn = Random.Shared.Next(1_000_000, 9_999_999).ToString();
        var (status, candidate) = await _http.SendJsonAsync<CandidateDto>(HttpMethod.Post, "api/candidate",
            new CandidateDto { HospitalNumber = hn, Name = "Name" + hn, Surname = "Surname", BirthDate = new DateTime(1980, 1, 2) });
        Assert.Equal(HttpStatusCode.OK, status);
        return candidate;
    }

    private async Task<VisitDto> NewVisit(Guid candidateId, DateTime visitDate)
    {
        var (status, visit) = await _http.SendJsonAsync<VisitDto>(HttpMethod.Post, "api/checkup",
            new VisitDto { CandidateId = candidateId, VisitDate = visitDate });
        Assert.Equal(HttpStatusCode.OK, status);
        return visit;
    }

    [Fact]
    public async Task CandidateIsFoundByHospitalNumberNameAndIdUntilDeleted()
    {
        var candidate = await NewCandidate();
        Assert.NotEqual(Guid.Empty, candidate.Id);

        Assert.Equal(candidate.Id, (await _http.GetJsonAsync<CandidateDto>($"api/candidate/hospitalNumber/{candidate.HospitalNumber}")).Value.Id);
        // The query is the name followed directly by the start of the surname, and exactly one hit
        // is expected.
        Assert.Equal(candidate.Id, Assert.Single((await _http.GetJsonAsync<CandidateDto[]>($"api/candidate/search/{candidate.Name}Surn")).Value).Id);
        Assert.Equal(candidate.HospitalNumber, (await _http.GetJsonAsync<CandidateDto>($"api/candidate/{candidate.Id}")).Value.HospitalNumber);

        // Deleting a candidate answers NoContent; a second delete of the same ID answers NotFound.
        Assert.Equal(HttpStatusCode.NoContent, (await _http.SendJsonAsync<object>(HttpMethod.Delete, $"api/candidate/{candidate.Id}")).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetJsonAsync<CandidateDto>($"api/candidate/{candidate.Id}")).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await _http.SendJsonAsync<object>(HttpMethod.Delete, $"api/candidate/{candidate.Id}")).Status);
    }

    [Fact]
    public async Task NewVisitGetsItsFiveChildRows()
    {
        // A bare visit is enough to get its child rows; none are posted by the test.
        var visit = await NewVisit((await NewCandidate()).Id, DateTime.Now);

        Assert.Equal(visit.CandidateId, (await _http.GetJsonAsync<VisitDto>($"api/checkup/{visit.Id}")).Value.CandidateId);
        foreach (var child in new[] { "personalinformation", "occupationalinformation", "physicalexamination", "task", "report" })
        {
            var (status, row) = await _http.GetJsonAsync<JObject>($"api/checkup/id/{visit.Id}/{child}");
            Assert.Equal(HttpStatusCode.OK, status);
            // Each child row must point back to the visit through its integer visitId.
            Assert.Equal(visit.Id, (int)row["visitId"]);
        }
    }

    [Fact]
    public async Task ChildRecordIsSavedReadAndDeleted()
    {
        var visit = await NewVisit((await NewCandidate()).Id, DateTime.Now);

        // Unlike the five rows made with the visit, these six records exist only once posted, so
        // each one goes through a full save, read and delete cycle.
        foreach (var child in new[] { "spirometry", "visualacuity", "ishihara", "occupationalvision", "lab", "audiogram" })
        {
            var (saved, row) = await _http.SendJsonAsync<JObject>(HttpMethod.Post, $"api/checkup/{child}", new { VisitId = visit.Id });
            Assert.True(saved == HttpStatusCode.OK, $"{child}: {saved}");
            var (read, readRow) = await _http.GetJsonAsync<JObject>($"api/checkup/id/{visit.Id}/{child}");
            Assert.Equal(HttpStatusCode.OK, read);
            // The record read back must have the same id the save returned.
            Assert.Equal((int)row["id"], (int)readRow["id"]);

            // Deleting a child record answers OK rather than the NoContent a candidate delete
            // gives, and a repeat delete answers NotFound.
            Assert.Equal(HttpStatusCode.OK, (await _http.SendJsonAsync<object>(HttpMethod.Delete, $"api/checkup/id/{visit.Id}/{child}")).Status);
            Assert.Equal(HttpStatusCode.NotFound, (await _http.GetJsonAsync<JObject>($"api/checkup/id/{visit.Id}/{child}")).Status);
            Assert.Equal(HttpStatusCode.NotFound, (await _http.SendJsonAsync<object>(HttpMethod.Delete, $"api/checkup/id/{visit.Id}/{child}")).Status);
        }
    }

    [Fact]
    public async Task StaleRowVersionGetsConflictWithTheStoredCopy()
    {
        var candidate = await NewCandidate();
        // The row version is captured before any update, so it is stale by the time it is sent
        // back.
        var stale = candidate.RowVersion;

        candidate.Surname = "First";
        (_, candidate) = await _http.SendJsonAsync<CandidateDto>(HttpMethod.Put, "api/candidate", candidate);
        candidate.Surname = "Second";
        Assert.Equal(HttpStatusCode.OK, (await _http.SendJsonAsync<CandidateDto>(HttpMethod.Put, "api/candidate", candidate)).Status);

        candidate.Surname = "Third";
        // Sending the old version back gets Conflict, and the reply body holds the stored copy
        // with the last accepted surname.
        candidate.RowVersion = stale;
        var (status, stored) = await _http.SendJsonAsync<CandidateDto>(HttpMethod.Put, "api/candidate", candidate);
        Assert.Equal(HttpStatusCode.Conflict, status);
        Assert.Equal("Second", stored.Surname);

        var (_, personal) = await _http.GetJsonAsync<JObject>($"api/checkup/id/{(await NewVisit(candidate.Id, DateTime.Now)).Id}/personalinformation");
        personal["allergies"] = "Dust";
        // The first patch succeeds, but its reply is discarded, so the JObject still carries the
        // old row version.
        Assert.Equal(HttpStatusCode.OK, (await _http.SendJsonAsync<JObject>(HttpMethod.Patch, "api/checkup/personalinformation", personal)).Status);
        personal["allergies"] = "Pollen";
        // Patching again with that old version gets Conflict, and the stored value from the first
        // patch comes back.
        var (childStatus, childStored) = await _http.SendJsonAsync<JObject>(HttpMethod.Patch, "api/checkup/personalinformation", personal);
        Assert.Equal(HttpStatusCode.Conflict, childStatus);
        Assert.Equal("Dust", (string)childStored["allergies"]);
    }

    [Fact]
    public async Task UnknownIdGetsNotFound()
    {
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetJsonAsync<VisitDto>("api/checkup/987654321")).Status);
        // Posting a child record for a visit that does not exist gets NotFound rather than
        // creating an orphan row.
        Assert.Equal(HttpStatusCode.NotFound, (await _http.SendJsonAsync<object>(HttpMethod.Post, "api/checkup/spirometry", new { VisitId = 987654321 })).Status);

        // An update of a row that isn't there stores nothing and says so.
        var candidate = await NewCandidate();
        Assert.Equal(HttpStatusCode.NotFound, (await _http.SendJsonAsync<CandidateDto>(HttpMethod.Put, "api/candidate", new CandidateDto { Id = Guid.NewGuid(), Name = "Nobody" })).Status);
        var visit = await NewVisit(candidate.Id, DateTime.Now);
        // Updating a child record whose id does not exist gets NotFound, even though its visit
        // exists.
        Assert.Equal(HttpStatusCode.NotFound, (await _http.SendJsonAsync<object>(HttpMethod.Put, "api/checkup/spirometry", new { Id = 987654321, VisitId = visit.Id })).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetJsonAsync<CheckUpInfo[]>($"api/candidate/id/{Guid.NewGuid()}/checkupinfos")).Status);
    }

    [Fact]
    public async Task SummaryListsTheVisitsInTheDateRange()
    {
        var candidate = await NewCandidate();
        // The first visit falls inside the queried month even with a time of day; the second falls
        // in the following month and must be left out.
        var inRange = await NewVisit(candidate.Id, new DateTime(2001, 3, 10, 9, 30, 0));
        await NewVisit(candidate.Id, new DateTime(2001, 4, 10));

        var (_, summaries) = await _http.GetJsonAsync<CheckUpSummary[]>("api/candidate/summary/date/2001-03-01/2001-03-31");

        // Other tests' visits share the database, so the summaries are filtered to this candidate
        // before asserting a single row.
        var summary = Assert.Single(summaries, s => s.CandidateId == candidate.Id);
        Assert.Equal(inRange.Id, summary.CheckUpId);
        Assert.Equal(candidate.HospitalNumber, summary.HospitalNumber);
        // The physical examination row created with the visit is included in the summary.
        Assert.NotNull(summary.PhysicalExamination);
        Assert.Single((await _http.GetJsonAsync<CandidateInfo[]>("api/candidate/date/2001-03-01/2001-03-31")).Value, c => c.CandidateId == candidate.Id);
    }

    [Fact]
    public async Task AudiogramHistoryListsTheCandidatesAudiogramsNewestFirst()
    {
        // Three visits are made, but only the oldest and newest get an audiogram, so the middle
        // one must not appear in the history.
        var candidate = await NewCandidate();
        var older = await NewVisit(candidate.Id, new DateTime(2010, 1, 1));
        await NewVisit(candidate.Id, new DateTime(2011, 1, 1));
        var newer = await NewVisit(candidate.Id, new DateTime(2012, 1, 1));
        await _http.SendJsonAsync<AudiogramDataDto>(HttpMethod.Post, "api/checkup/audiogram", new AudiogramDataDto { VisitId = older.Id, L_500 = 10 });
        await _http.SendJsonAsync<AudiogramDataDto>(HttpMethod.Post, "api/checkup/audiogram", new AudiogramDataDto { VisitId = newer.Id, L_500 = 40 });

        var (status, history) = await _http.GetJsonAsync<AudiometryInfo[]>($"api/checkup/candidate/{candidate.Id}/audiogram");

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(new[] { newer.Id, older.Id }, history.Select(h => h.Id));
        // The L_500 values show each history entry carries its own visit's audiogram, newest
        // first.
        Assert.Equal(new[] { 40.0, 10.0 }, history.Select(h => h.Audiometry.L_500));
    }
}
