using Checkup.Client.Core.Helper;
using Checkup.Client.Core.Model;
using Microsoft.Extensions.Configuration;
using Splat;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Checkup.Client.Core.Services;

/// <summary>
/// Reads and writes the server address setting.
/// </summary>
public class SettingService
{
    private const string AppSettingFilename = "appsettings.json";

    private readonly IConfiguration _configuration;

    public SettingService(IConfiguration configuration = null)
    {
        // Falls back to the IConfiguration registered in the Splat locator.
        _configuration = configuration ?? Locator.Current.GetService<IConfiguration>();
    }

    public SettingJsonModel LoadSetting()
    {
        return new()
        {
            ServerUrl = _configuration["ServerUrl"],
        };
    }

    public async Task SaveSettingAsync(SettingJsonModel model, CancellationToken token = default)
    {
        // A relative name resolves against the process's current working directory, not
        // necessarily the application folder.
        // FileMode.Create truncates the file, so the whole file is replaced with only the fields
        // of the model.
        await using var fileStream = File.Open(AppSettingFilename, FileMode.Create);

        await JsonHelper.SerializeToFileStream(model, fileStream, token);

        await fileStream.FlushAsync(token);
    }
}
