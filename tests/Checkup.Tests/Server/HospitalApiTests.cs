/*
 * Exercises the hospital lookup endpoints against the PostgreSQL hospital database, which the test
 * writes to directly. SeedPatient inserts a random patient with raw SQL through Execute: name,
 * gender, citizen ID, two visits, two labs of different ages and an X-ray. Each test then queries
 * the server for that patient. The tests cover search by name, hospital number and citizen ID,
 * rejection of bad input, adding and removing visitor rows, and lab and X-ray reads.
 */
using System.Net;
using Checkup.Core.Dtos.Hospitals;
using Checkup.Core.Entities.Hospital;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace Checkup.Tests.Server;

/// <summary>
/// The hospital endpoints on the stand-in database (stubs/hospital-db); each test seeds its own patient.
/// </summary>
[Collection("Server")]
public class HospitalApiTests(ServerFactory factory)
{
    private readonly HttpClient _http = factory.CreateClient();

    private record Patient(string HN, string FirstName, string CitizenId);

    /// <summary>
    /// Opens its own connection for each statement; the values bind in order to the positional
    /// placeholders $1, $2 and so on.
    /// </summary>
    private static async Task Execute(string sql, params object[] values)
    {
        await using var connection = new NpgsqlConnection(ServerFactory.HospitalConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        foreach (var value in values)
        {
            command.Parameters.Add(new NpgsqlParameter { Value = value });
        }
        await command.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// A patient with two visits (VN "A"+HN on 2024-01-01, "B"+HN on 2024-02-01), a citizen ID, a lab 5 days old and
    /// one 100 days old, and an X-ray.
    /// </summary>
    private static async Task<Patient> SeedPatient()
    {
        // An eight-digit random hospital number keeps each seeded patient apart from those of
        // other tests.
        var hn = Random.Shared.Next(10_000_000, 99_999_999).ToString();
        // Each hex character of a new GUID maps to a lowercase letter ('a' + c % 26), giving a
        // 32-letter first name that is in practice unique, so a name search matches one patient.
        var firstName = new string(Guid.NewGuid().ToString("N").Select(c => (char)('a' + c % 26)).ToArray());
        // Twelve digits with the first in 1–8 (Random.Next's upper bound is exclusive) and the
        // rest in 0–9.
        var digits = Enumerable.Range(0, 12).Select(i => i == 0 ? Random.Shared.Next(1, 9) : Random.Shared.Next(10)).ToArray();
        // The thirteenth digit is a weighted checksum using weights 13 down to 2. For example, 1
        // followed by eleven zeros sums to 13; 13 % 11 = 2, and (11 − 2) % 10 = 9.
        var checkDigit = (11 - digits.Select((d, i) => d * (13 - i)).Sum() % 11) % 10;
        var citizenId = string.Concat(digits) + checkDigit;

        await Execute("INSERT INTO dbo.patient_name VALUES ($1, $2, 'Tester')", hn, firstName);
        // The gender code 2 is what the search results are expected to report as Female.
        await Execute("INSERT INTO dbo.patient_info VALUES ($1, 2, '1985-05-06')", hn);
        await Execute("INSERT INTO dbo.patient_ref VALUES ($1, '01', $2)", hn, citizenId);
        // The patient gets two visits, "A"+HN and "B"+HN; the B visit is the later one, which
        // searches are expected to return.
        await Execute("INSERT INTO dbo.vnmst VALUES ('2024-01-01 08:00', $1, $2), ('2024-02-01 08:00', $3, $2)", "A" + hn, hn, "B" + hn);
        // One lab is 5 days old and the other 100 days old, so the 30-day and 365-day queries
        // return different counts.
        await Execute("INSERT INTO dbo.resultview (hn, requestdate, internallabcode, databaselabname, result) VALUES ($1, $2, 'H001A', 'Hb', '14'), ($1, $3, 'H001B', 'Hct', '40')",
            hn, DateTime.Now.AddDays(-5), DateTime.Now.AddDays(-100));
        // The X-ray request and its result share the key "X"+HN; the request supplies the entry
        // time that the test expects back.
        await Execute("INSERT INTO dbo.xrayreq VALUES ($1, $2, '2024-02-01 09:00')", "X" + hn, hn);
        await Execute("INSERT INTO dbo.xrayresult VALUES ($1, 'Normal chest')", "X" + hn);
        return new Patient(hn, firstName, citizenId);
    }

    [Fact]
    public async Task SearchFindsThePatientByNameHospitalNumberAndCitizenId()
    {
        var patient = await SeedPatient();

        // The query is eight characters taken from the middle of the first name, so the match
        // cannot depend on a prefix.
        var byName = Assert.Single((await _http.GetJsonAsync<SearchCandidateResultDto[]>($"api/hospital/search/{patient.FirstName[2..10]}")).Value);
        // A patient with two visits comes back as one result that carries the later visit.
        Assert.Equal((patient.HN, "B" + patient.HN, PATIENT_INFO_GENDER.Female), (byName.HN, byName.VN, byName.SEX));

        var byHn = Assert.Single((await _http.GetJsonAsync<SearchCandidateResultDto[]>($"api/hospital/search/{patient.HN}")).Value);
        Assert.Equal(("B" + patient.HN, new DateTime(2024, 2, 1, 8, 0, 0), patient.FirstName), (byHn.VN, byHn.VISITDATE, byHn.FIRSTNAME));
        Assert.Equal(patient.FirstName, Assert.Single((await _http.GetJsonAsync<SearchCandidateResultDto[]>($"api/hospital/checkup/search/{patient.HN}")).Value).FIRSTNAME);

        Assert.Equal("B" + patient.HN, Assert.Single((await _http.GetJsonAsync<SearchCandidateResultDto[]>($"api/hospital/searchByCitizenID/{patient.CitizenId}")).Value).VN);
        // The check-up search by citizen ID finds a patient with no hospital visit too.
        await Execute("DELETE FROM dbo.vnmst WHERE hn = $1", patient.HN);
        Assert.Equal(patient.HN, Assert.Single((await _http.GetJsonAsync<SearchCandidateResultDto[]>($"api/hospital/checkup/searchByCitizenID/{patient.CitizenId}")).Value).HN);
    }

    [Fact]
    public async Task BadCitizenIdAndUnknownHospitalNumberAreRefused()
    {
        var patient = await SeedPatient();
        // Adding 1 to the last digit modulo 10 always changes it, so the checksum no longer holds.
        var wrongCheckDigit = patient.CitizenId[..12] + (patient.CitizenId[12] - '0' + 1) % 10;

        Assert.Equal(HttpStatusCode.BadRequest, (await _http.GetJsonAsync<object>($"api/hospital/searchByCitizenID/{wrongCheckDigit}")).Status);
        // A five-digit ID is refused as a bad request before any lookup.
        Assert.Equal(HttpStatusCode.BadRequest, (await _http.GetJsonAsync<object>("api/hospital/checkup/searchByCitizenID/12345")).Status);
        // An unknown hospital number gets a server error from the check-up search but an empty
        // list from the plain search.
        Assert.Equal(HttpStatusCode.InternalServerError, (await _http.GetJsonAsync<object>("api/hospital/checkup/search/0000000001")).Status);
        Assert.Empty((await _http.GetJsonAsync<SearchCandidateResultDto[]>("api/hospital/search/0000000001")).Value);
    }

    [Fact]
    public async Task VisitorRowIsAddedCheckedAndRemoved()
    {
        var patient = await SeedPatient();
        var visit = $"api/hospital/visit/vn/B{patient.HN}/doctorcode/D42";

        // Two adds and two deletes all succeed, and the check reports false only after the second
        // delete; a third delete finds nothing.
        Assert.Equal(HttpStatusCode.OK, (await _http.GetJsonAsync<object>(visit + "/add")).Status);
        Assert.Equal(HttpStatusCode.OK, (await _http.GetJsonAsync<object>(visit + "/add")).Status);
        Assert.True((await _http.GetJsonAsync<bool>(visit)).Value);
        Assert.Equal(HttpStatusCode.OK, (await _http.SendJsonAsync<object>(HttpMethod.Delete, visit)).Status);
        Assert.Equal(HttpStatusCode.OK, (await _http.SendJsonAsync<object>(HttpMethod.Delete, visit)).Status);
        Assert.False((await _http.GetJsonAsync<bool>(visit)).Value);
        Assert.Equal(HttpStatusCode.NotFound, (await _http.SendJsonAsync<object>(HttpMethod.Delete, visit)).Status);
        // Adding a visitor for a VN the hospital database does not hold gets NotFound.
        Assert.Equal(HttpStatusCode.NotFound, (await _http.GetJsonAsync<object>("api/hospital/visit/vn/NOSUCHVN/doctorcode/D42/add")).Status);

        // Once a lower suffix is removed, the next row still takes a suffix no row holds.
        var other = $"api/hospital/visit/vn/B{patient.HN}/doctorcode/D41";
        // This sequence leaves a D42 row with a gap below it in the suffixes, where the removed
        // D41 row was.
        await _http.GetJsonAsync<object>(other + "/add");
        await _http.GetJsonAsync<object>(visit + "/add");
        await _http.SendJsonAsync<object>(HttpMethod.Delete, other);
        Assert.Equal(HttpStatusCode.OK, (await _http.GetJsonAsync<object>(visit + "/add")).Status);
    }

    [Fact]
    public async Task LabsOfThePastDaysAndXraysAreRead()
    {
        var patient = await SeedPatient();

        // Only the 5-day-old lab falls inside 30 days; the 365-day window takes both.
        var lab = Assert.Single((await _http.GetJsonAsync<LabEntity[]>($"api/hospital/labs/hn/{patient.HN}/past/30")).Value);
        Assert.Equal(("H001A", "14"), (lab.InternalLabCode, lab.result));
        Assert.Equal(2, (await _http.GetJsonAsync<LabEntity[]>($"api/hospital/labs/hn/{patient.HN}/past/365")).Value.Length);

        var xray = Assert.Single((await _http.GetJsonAsync<XrayResult[]>($"api/hospital/xray/hn/{patient.HN}")).Value);
        // The memo comes from xrayresult and the entry time from the matching xrayreq row.
        Assert.Equal(("Normal chest", new DateTime(2024, 2, 1, 9, 0, 0)), (xray.RESULTMEMO, xray.ENTRYDATETIME));
    }
}
