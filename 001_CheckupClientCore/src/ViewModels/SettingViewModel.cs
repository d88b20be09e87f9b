/*
 * Edits the server address as three fields: at construction the stored ServerUrl is split into
 * host, port and endpoint path. SaveSettingCommand rebuilds the URL from those fields and writes
 * it through SettingService.
 */
using Checkup.Client.Core.Model;
using Checkup.Client.Core.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Checkup.Client.Core.ViewModels;

public class SettingViewModel : ReactiveObject, IActivatableViewModel
{
    private readonly SettingService _settingService;
    private readonly INavigationService nav;
    private SettingJsonModel _settingJsonModel;

    [Reactive] public string ServerHostName { get; set; }

    [Reactive] public int ServerPort { get; set; }

    [Reactive] public string ServerEndpoint { get; set; }

    public ReactiveCommand<Unit, Unit> SaveSettingCommand { get; set; }

    public ViewModelActivator Activator { get; } = new();

    public SettingViewModel(SettingService settingService = null)
    {
        _settingService = settingService ?? Splat.Locator.Current.GetService<SettingService>();
        if (nav == null)
        {
            nav = Splat.Locator.Current.GetService<INavigationService>();
        }

        LoadSetting();
        SaveSettingCommand = ReactiveCommand.CreateFromTask(SaveSetting);
    }

    private void LoadSetting()
    {
        _settingJsonModel = _settingService.LoadSetting();
        // new Uri throws if the stored value is not an absolute URL; when it has no explicit port,
        // Port returns the scheme's default.
        var url = new Uri(_settingJsonModel.ServerUrl);
        ServerHostName = url.Host;
        ServerPort = url.Port;
        ServerEndpoint = url.AbsolutePath.Trim('/');
    }

    private Task SaveSetting(CancellationToken token)
    {
        // The scheme is always http, whatever scheme the loaded URL had.
        var builder = new UriBuilder(Uri.UriSchemeHttp, ServerHostName, ServerPort, ServerEndpoint.Trim('/'));
        _settingJsonModel.ServerUrl = builder.Uri.ToString() + "/";

        return _settingService.SaveSettingAsync(_settingJsonModel, token);
    }
}
