using System.Reactive.Linq;
using Checkup.Client.Core;
using Checkup.Client.Core.Services;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Tests.Server;
using Microsoft.Extensions.Configuration;
using Npgsql;
using Splat;

namespace Checkup.Tests.Client;

/// <summary>
/// The client core (001) as 002 starts it: its IConfiguration (ServerUrl) in the Locator, then
/// CommonIoc.RegisterCommonDependencies(); the HttpClient it uses is the in-process server's. The
/// UI services 002 holds are handed in by the tests.
/// </summary>
public static class ClientSetup
{
    private static readonly object Gate = new();
    private static ServerFactory _factory;

    public static TestNavigation Navigation { get; } = new();

    public static void Use(ServerFactory factory)
    {
        lock (Gate)
        {
            if (_factory == factory) return;
            // Creating the client starts the server, which puts its own IConfiguration into the Locator first.
            var http = factory.CreateClient();
            Locator.CurrentMutable.RegisterConstant<IConfiguration>(new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["ServerUrl"] = new Uri(http.BaseAddress, "api/").ToString() })
                .Build());
            CommonIoc.RegisterCommonDependencies();
            Locator.CurrentMutable.RegisterConstant(http);
            Locator.CurrentMutable.RegisterConstant<INavigationService>(Navigation);
            _factory = factory;
        }
    }

    public static T Get<T>() => Locator.Current.GetService<T>();

    /// <summary>A new candidate with a new visit, kept as the current screening.</summary>
    public static async Task<InstanceService> NewVisitAsync(string name = null)
    {
        var (_, candidate) = await Get<ICandidateService>().AddUpdateCandidateAsync(new Candidate
        {
            Name = name ?? "Name" + Guid.NewGuid().ToString("N")[..8],
            Surname = "Surname",
            HospitalNumber = Guid.NewGuid().ToString("N")[..9],
            BirthDate = new DateTime(1980, 5, 1),
            Gender = Gender.Male,
        });
        var visit = await Get<ICheckUpService>().CreateCheckUp(candidate);
        var instance = new InstanceService();
        instance.Current.CurrentCandidate = candidate;
        instance.Current.CurrentCandidateCheckup = visit;
        return instance;
    }

    /// <summary>
    /// A patient in the hospital stand-in with one visit today (VN) and the given lab results. Names are
    /// stored as the hospital does, behind a leading mark character that the client drops.
    /// </summary>
    public static async Task<(string HN, string VN)> AddHospitalPatientAsync(string firstName, string lastName, string citizenId,
        params (string Code, string Name, DateTime Date)[] labs)
    {
        var hn = Random.Shared.NextInt64(100_000_000, 999_999_999).ToString();
        var vn = "V" + hn;
        await using var connection = new NpgsqlConnection(ServerFactory.HospitalConnectionString);
        await connection.OpenAsync();
        async Task Execute(string sql, params object[] values)
        {
            await using var command = new NpgsqlCommand(sql, connection);
            foreach (var value in values) command.Parameters.Add(new NpgsqlParameter { Value = value });
            await command.ExecuteNonQueryAsync();
        }
        await Execute("INSERT INTO dbo.patient_name VALUES ($1, $2, $3)", hn, "*" + firstName, "*" + lastName);
        await Execute("INSERT INTO dbo.patient_info VALUES ($1, 1, $2)", hn, new DateTime(1975, 3, 4));
        await Execute("INSERT INTO dbo.vnmst VALUES ($1, $2, $3)", DateTime.Today, vn, hn);
        if (citizenId != null) await Execute("INSERT INTO dbo.patient_ref VALUES ($1, '01', $2)", hn, citizenId);
        foreach (var lab in labs)
        {
            await Execute("INSERT INTO dbo.resultview (hn, requestdate, internallabcode, databaselabname, result, normallimit, itmun) VALUES ($1, $2, $3, $4, '13.5', '12-16', 'g/dL')",
                hn, lab.Date, lab.Code, lab.Name);
        }
        return (hn, vn);
    }

    /// <summary>A Thai citizen ID with a right check digit.</summary>
    public static string NewCitizenId()
    {
        var digits = Random.Shared.NextInt64(100_000_000_000, 999_999_999_999).ToString();
        var sum = digits.Select((d, i) => (d - '0') * (13 - i)).Sum();
        return digits + (11 - sum % 11) % 10;
    }

    public static string Letters() => new(Guid.NewGuid().ToString("N")[..10].Select(c => (char)('a' + c % 16)).ToArray());

    /// <summary>Waits for a view model's own load (started in its constructor).</summary>
    public static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            await Task.Delay(50);
        }
        Assert.True(condition(), "timed out");
    }
}

public class TestNavigation : INavigationService
{
    public int BackCount;
    public bool CanGoBack => true;
    public void GoBack() => Interlocked.Increment(ref BackCount);
    public bool Navigate(Uri uri) => true;
}

public class TestDialog : IDialogService
{
    public bool ShowYesNoDialog(string messageBoxText, string caption) => true;
}
