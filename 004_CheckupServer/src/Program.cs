using System;
using System.IO;
using Checkup.Server.Adapters;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Databases;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Splat;

var builder = WebApplication.CreateBuilder(args);

// Checkup.Core is compiled with nullable annotations, but its DTOs don't require their reference members
// (a new record comes without RowVersion).
builder.Services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true)
    .AddNewtonsoftJson();
builder.Services.AddDbContext<CheckUpDbContext>();
builder.Services.AddDbContext<HospitalDbContext>();
builder.Services.AddScoped<IParentEntityAdapterFactory, ParentEntityAdapterFactory>();
builder.Services.AddScoped<IVisitChildEntityAdapterFactory, VisitChildEntityAdapterFactory>();

var app = builder.Build();

// The contexts made outside a request (DatabaseContextManager) read the configuration from Splat's Locator.
Locator.CurrentMutable.RegisterConstant(app.Configuration, typeof(IConfiguration));

var postgreSql = app.Configuration["DatabaseProvider"] == "PostgreSQL";
if (postgreSql)
{
    // Keeps DateTime as the code uses it (local times, no UTC conversion).
    AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
}

using (var scope = app.Services.CreateScope())
{
    // The migrations are SQL Server's and do not replay as a chain: the schema comes from the model.
    var checkUpDbContext = scope.ServiceProvider.GetRequiredService<CheckUpDbContext>();
    checkUpDbContext.Database.EnsureCreated();
    if (postgreSql)
    {
        using var script = typeof(CheckUpDbContext).Assembly.GetManifestResourceStream("rowversion.sql");
        checkUpDbContext.Database.ExecuteSqlRaw(new StreamReader(script).ReadToEnd());
    }
}

app.MapControllers();
app.Run();

public partial class Program { }
