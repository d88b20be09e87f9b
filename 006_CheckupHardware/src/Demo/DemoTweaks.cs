/*
 * Stands in for system tweaks and startup management by keeping all state in memory: a
 * tweak-to-flag map and a list of startup items. Plan and PlanStartup produce SystemChange records
 * with "on"/"off" values. Apply writes a change's new value and Revert its old one through Set.
 * TryCurrent reads the state back, so a journal-based rollback sees what Apply left. Apart from a
 * log line per change, nothing outside the instance is touched.
 */
using Checkup.Core;

namespace Checkup.Hardware.Demo;

/// <summary>
/// Быстрые настройки для демо: обратимый жест без реального применения.
/// Состояние держится в памяти — откат по журналу видит корректные предыдущие значения.
/// </summary>
public sealed class DemoTweaks : ISystemTweaks
{
    /// <summary>
    /// Read and Plan index this map directly, so they work only for these five tweaks; a missing
    /// key throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<Tweak, bool> _on = new()
    {
        [Tweak.DesktopIcons] = false,
        [Tweak.HighPerformance] = false,
        [Tweak.NoAds] = true,
        [Tweak.ExplorerThisPc] = false,
        [Tweak.NoFastStartup] = false,
    };

    // Демо-список автозагрузки: часть записей уже выключена.
    private readonly List<StartupItem> _startup =
    [
        new("HKCU|Run|Discord", "Discord", "Discord Inc. · Update.exe", true),
        new("HKCU|Run|Steam", "Steam", "Valve Corporation · steam.exe", true),
        new("HKCU|Run|Telegram Desktop", "Telegram Desktop", "Telegram FZ-LLC · Telegram.exe", true),
        new("HKCU|Run|Yandex", "Яндекс Браузер", "ООО «ЯНДЕКС» · browser.exe", true),
        new("HKCU|Run|OneDrive", "OneDrive", "Microsoft Corporation · OneDrive.exe", true),
        new("HKCU|Run|Spotify", "Spotify", "Spotify AB · Spotify.exe", true),
        new("HKCU|Run|uTorrent", "uTorrent", "BitTorrent Inc. · uTorrent.exe", true),
        new("HKCU|Run|EpicGamesLauncher", "Epic Games Launcher", "Epic Games, Inc. · EpicGamesLauncher.exe", true),
        new("HKLM|Run|RtkAudUService", "Realtek HD Audio", "Realtek Semiconductor · RtkAudUService64.exe", true),
        new("HKLM|Run|AdobeAAMUpdater", "Adobe Updater", "Adobe Systems · AAM Updates Notifier.exe", true),
        new("HKLM|Run|SecurityHealth", "SecurityHealth", "Microsoft Corporation · SecurityHealthSystray.exe", true, "Значок Защитника Windows — не отключаем."),
        new("HKCU|Run|Skype", "Skype", "Skype · Skype.exe", false),
        new("HKCU|Run|Zoom", "Zoom", "Zoom Video Communications · Zoom.exe", false),
        new("HKCU|StartupFolder|Punto Switcher.lnk", "Punto Switcher", "Папка «Автозагрузка»", false),
    ];

    public TweakReading Read(Tweak tweak) => new(_on[tweak]);

    /// <summary>
    /// An enabled tweak yields an empty plan. Otherwise the plan is one off→on change whose Kind is
    /// the enum name, which Set and TryCurrent parse back with Enum.TryParse.
    /// </summary>
    public IReadOnlyList<SystemChange> Plan(Tweak tweak) =>
        _on[tweak]
            ? []
            : [new SystemChange(tweak.ToString(), "demo", "off", "on", DateTime.Now)];

    /// <summary>
    /// Apply and Revert both return true whatever Set matched.
    /// </summary>
    public bool Apply(SystemChange change) => Set(change, change.NewValue);

    public bool Revert(SystemChange change) => Set(change, change.OldValue);

    /// <summary>Текущее состояние в демо — из памяти;
    /// Kind=Startup разбирается как элемент автозапуска, иначе — быстрая настройка.</summary>
    public bool TryCurrent(SystemChange change, out string? value)
    {
        value = null;
        // Startup changes are matched by item Id against Key; an unknown Id leaves value null, so
        // the method returns false.
        if (change.Kind == "Startup")
        {
            var item = _startup.FirstOrDefault(s => s.Id == change.Key);
            value = item == null ? null : item.Enabled ? "on" : "off";
        }
        else if (Enum.TryParse<Tweak>(change.Kind, out var tweak) && _on.TryGetValue(tweak, out var on))
        {
            value = on ? "on" : "off";
        }

        return value != null;
    }

    /// <summary>
    /// Returns a copy, so callers cannot add or remove items in the stored list.
    /// </summary>
    public IReadOnlyList<StartupItem> ReadStartup() => _startup.ToList();

    /// <summary>
    /// The old value comes from the item passed in, not from the stored list, so a stale item gives
    /// a stale OldValue.
    /// </summary>
    public SystemChange PlanStartup(StartupItem item, bool enable) =>
        new("Startup", item.Id, item.Enabled ? "on" : "off", enable ? "on" : "off", DateTime.Now);

    /// <summary>
    /// The location is the first Id segment plus "\Run". For example, "HKCU|StartupFolder|Punto
    /// Switcher.lnk" becomes "HKCU\Run".
    /// </summary>
    public IReadOnlyList<StartupEntry> StartupEntries() =>
        _startup.Select(s => new StartupEntry(s.Name, s.Id.Split('|')[0] + "\\Run", s.Enabled)).ToList();

    /// <summary>
    /// Any value other than "on" counts as off. An unknown Id or Kind changes nothing, yet the
    /// change is still logged and true is returned.
    /// </summary>
    private bool Set(SystemChange change, string value)
    {
        var on = value == "on";
        if (change.Kind == "Startup")
        {
            var i = _startup.FindIndex(s => s.Id == change.Key);
            if (i >= 0)
            {
                // The stored item is replaced by a copy with the new flag, because items are
                // records updated through a with expression.
                _startup[i] = _startup[i] with { Enabled = on };
            }
        }
        else if (Enum.TryParse<Tweak>(change.Kind, out var tweak) && _on.ContainsKey(tweak))
        {
            _on[tweak] = on;
        }

        Log.Info($"Быстрые настройки (демо, система не менялась): {change.Kind}/{change.Key} → {(on ? "вкл" : "выкл")}");
        return true;
    }
}
