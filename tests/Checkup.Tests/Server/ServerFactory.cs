using System.Net;
using System.Text;
using Checkup.Server.Databases;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace Checkup.Tests.Server;

/// <summary>
/// Checkup.Server in process on the private PostgreSQL (scripts/start-postgres.sh, 127.0.0.1:5433): a fresh checkup
/// database for each factory, and the hospital stand-in database "hospital". The contexts keep their connection
/// string in a static field, so every test class that uses the server joins the one collection "Server".
/// </summary>
public class ServerFactory : WebApplicationFactory<Program>
{
    public const string PostgreSql = "Host=127.0.0.1;Port=5433;Username=checkup;Password=checkup";

    public const string HospitalConnectionString = PostgreSql + ";Database=hospital;Search Path=dbo,public";

    public string CheckupConnectionString { get; } = PostgreSql + ";Database=checkup_test_" + Guid.NewGuid().ToString("N");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.ConfigureAppConfiguration(config => config.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["DatabaseProvider"] = "PostgreSQL",
            ["ConnectionStrings:CheckupDatabase"] = CheckupConnectionString,
            ["ConnectionStrings:HospitalDatabase"] = HospitalConnectionString,
        }));
    }

    public override async ValueTask DisposeAsync()
    {
        using (var scope = Services.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<CheckUpDbContext>().Database.EnsureDeletedAsync();
        }
        await base.DisposeAsync();
    }
}

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<ServerFactory>
{
}

/// <summary>
/// Calls of the server's JSON API with Newtonsoft, as the server writes it.
/// </summary>
public static class JsonCalls
{
    public static async Task<(HttpStatusCode Status, T Value)> SendJsonAsync<T>(this HttpClient http, HttpMethod method, string url, object body = null)
    {
        using var request = new HttpRequestMessage(method, url);
        if (body != null)
        {
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }
        using var response = await http.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        var isJson = response.Content.Headers.ContentType?.MediaType == "application/json";
        return (response.StatusCode, isJson ? JsonConvert.DeserializeObject<T>(text) : default);
    }

    public static Task<(HttpStatusCode Status, T Value)> GetJsonAsync<T>(this HttpClient http, string url)
        => http.SendJsonAsync<T>(HttpMethod.Get, url);
}
