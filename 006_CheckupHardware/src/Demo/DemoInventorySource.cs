using Checkup.Core;

namespace Checkup.Hardware.Demo;

/// <summary>
/// Приёмка для демо: опись <see cref="DemoInventory"/>, разложенная по тем же разделам и с теми же
/// паузами на экране, что и настоящий обход. Автозагрузка — из <see cref="DemoTweaks"/>, место на
/// диске растёт на то, что «очистил» <see cref="DemoCleaner"/>, датчики — по <see cref="SensorsOn"/>.
/// </summary>
public sealed class DemoInventorySource(bool sensorsOn, DemoTweaks tweaks, DemoCleaner cleaner) : IInventorySource
{
    /// <summary>Whether the demo machine has sensors; «Включить датчики» and its revert switch it.</summary>
    public bool SensorsOn { get; set; } = sensorsOn;

    public async Task<InventorySnapshot> ScanAsync(IProgress<ScanUpdate>? progress = null,
        CancellationToken cancel = default)
    {
        var s = DemoInventory.Create() with
        {
            Startup = tweaks.StartupEntries(),
            SystemDrive = ReadSystemDrive(),
            Temps = ReadTemps(),
        };
        // Sections in the order the real sources usually answer; each block follows its section.
        var sections = new (string Key, Func<AcceptanceBlock>? Block)[]
        {
            ("Scan_System", null),
            ("Block_SystemDrive", () => Verdicts.SystemDrive(s.SystemDrive)),
            ("Block_Startup", () => Verdicts.Startup(s.Startup)),
            ("Block_Memory", () => Verdicts.Memory(s.Memory, s.Machine.Kind)),
            ("Block_Battery", () => Verdicts.Battery(s.Battery)),
            ("Block_Drivers", () => Verdicts.Drivers(s.Devices, s.Machine, s.Taken)),
            ("Block_Crashes", () => Verdicts.Crashes(s.Crashes, s.Taken)),
            ("Block_Storage", () => Verdicts.Storage(s.Disks)),
            ("Scan_Sensors", () => Verdicts.Cooling(s.Temps)),
        };
        foreach (var (key, block) in sections)
        {
            await Task.Delay(200, cancel);
            progress?.Report(new ScanUpdate(Loc.Get(key), null));
            if (block is not null) progress?.Report(new ScanUpdate(null, block()));
        }
        Log.Info("Приёмка (демо): опись готова");
        return s;
    }

    public IReadOnlyList<StartupEntry>? ReadStartup() => tweaks.StartupEntries();

    /// <summary>The demo drive with what the demo cleanup freed added to its free space.</summary>
    public DriveSpace? ReadSystemDrive()
    {
        var d = DemoInventory.Create().SystemDrive;
        return d with { FreeBytes = Math.Min(d.TotalBytes, d.FreeBytes + cleaner.Freed) };
    }

    public IdleTemps? ReadTemps() => SensorsOn ? DemoInventory.Create().Temps : new IdleTemps(null, null, false);
}
