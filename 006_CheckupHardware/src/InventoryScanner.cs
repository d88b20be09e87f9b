using System.IO;
using System.Security;
using System.Collections.Concurrent;
using System.Diagnostics;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Снимок приёмки и теплового окна считают РАЗДЕЛЬНО и ПАРАЛЛЕЛЬНО. Прежде снимок, куда входит
/// PowerShell-запрос здоровья накопителей (5–15 с), лежал на критическом пути после такого же по
/// длине окна охлаждения — приёмка тонула в ожидании цифр, которые в её вердикт и не входят.
/// </summary>
public sealed partial class InventoryScanner : IInventorySource {
  public InventoryScanner(TimeSpan? slowLimit = null) {
    // A null limit falls back to the shared default.
    _slowLimit = slowLimit ?? SlowSources.DefaultLimit;
  }

  private readonly TimeSpan _slowLimit;


  public async Task<InventorySnapshot> ScanAsync(IProgress<ScanUpdate>? progress = null,
      CancellationToken cancel = default) {
    Stopwatch timer = Stopwatch.StartNew();
    // Любой источник падает по своей части: сбой в одном не оборачивает остальные в «обнаружить
    // не удалось».
    var now = DateTime.Now;
    // ConcurrentBag because sources add errors from parallel threads.
    var errors = new ConcurrentBag<string>();

    // Each source runs on the thread pool and never throws from its task: a failure is logged,
    // added to errors and turns into null, so one broken source cannot fault the others or the
    // snapshot.
    Task<T?> Timed<T>(string name, Func<T?> read) where T : class => Task.Run<T?>(() => {
      var watch = Stopwatch.StartNew();
      try {
        T? result = read();
        Log.Info($"Приёмка · {name}: ок за {watch.ElapsedMilliseconds} мс");
        return result;
      }
      catch (Exception ex) {
        Log.Warn($"Приёмка · {name}: н/д", ex);
        errors.Add($"{name}: {ex.Message}");
        return null;
      }
      finally { progress?.Report(new ScanUpdate(name, null)); }
    }, cancel);

    // Источники, дошедшие до аппаратуры, начинают работать СРАЗУ и параллельно.
    var system = Timed<SystemInfo>(Loc.Get("Scan_System"), SystemInfoReader.Read);
    var memory = Timed<MemoryInfo>(Loc.Get("Block_Memory"), MemoryReader.Read);
    var battery = Timed<BatteryInfo>(Loc.Get("Block_Battery"), ReadBattery);
    var crashes = Timed<CrashInfo>(Loc.Get("Block_Crashes"), () => CrashReader.Read(30));
    var drive = Timed<DriveSpace>(Loc.Get("Block_SystemDrive"), SystemDrive);
    var disks = Timed<IReadOnlyList<DiskHealth>>(Loc.Get("Block_Storage"), StorageScanner.Read);
    var startup = Timed<IReadOnlyList<StartupEntry>>(Loc.Get("Block_Startup"), StartupReader.Read);
    var devices = Timed<IReadOnlyList<DeviceProblem>>(Loc.Get("Block_Drivers"), DeviceReader.Read);
    var temps = Timed<IdleTemps>(Loc.Get("Scan_Sensors"), ReadIdleTemps);

    // The continuation runs whatever way the task ended and ignores cancellation. A failure while
    // building a block, including reading Result of a cancelled task, is only logged and never
    // reaches the scan.
    void Verdict(Task ready, Func<AcceptanceBlock> block)
        => ready.ContinueWith(_ => { try { progress?.Report(new ScanUpdate(null, block())); }
                  catch (Exception ex) { Log.Warn("Приёмка: блок для экрана проверки не собран", ex); } },
            CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
    Verdict(battery, () => Verdicts.Battery(battery.Result));
    Verdict(crashes, () => Verdicts.Crashes(crashes.Result is { } cr ? ToCrashes(cr) : null, now));
    Verdict(drive, () => Verdicts.SystemDrive(drive.Result));
    Verdict(disks, () => Verdicts.Storage(disks.Result));
    Verdict(startup, () => Verdicts.Startup(startup.Result));
    Verdict(temps, () => Verdicts.Cooling(temps.Result));
    // Memory and driver verdicts need the device kind or machine data, so they wait for system as
    // well as their own source.
    Verdict(Task.WhenAll(system, memory), () => Verdicts.Memory(Layout(memory.Result),
        system.Result?.Kind ?? DeviceKind.Unknown));
    // Logging is off here so the machine line is written once, when the snapshot is built.
    Verdict(Task.WhenAll(system, devices), () => Verdicts.Drivers(devices.Result, ToMachine(system.Result, 0, false), now));

    // Источник с твёрдым потолком (SlowSources) ярлык сдаёт и не ждёт дальше: запрос к WMI может
    // ждать неограниченно.
    var all = new List<(string Key, string Label, Task Task)> {
      ("system", Loc.Get("Scan_System"), system), ("memory", Loc.Get("Block_Memory"), memory),
      ("battery", Loc.Get("Block_Battery"), battery), ("crashes", Loc.Get("Block_Crashes"), crashes),
      ("drive", Loc.Get("Block_SystemDrive"), drive), ("disks", Loc.Get("Block_Storage"), disks),
      ("startup", Loc.Get("Block_Startup"), startup),
      ("devices", Loc.Get("Block_Drivers"), devices),
    };
    // All tasks are already running, so awaiting the unlimited ones one by one costs no more than
    // the slowest of them.
    foreach (var s in all.Where(s => !SlowSources.IsLimited(s.Key))) await s.Task;
    // Limited sources are waited for only up to _slowLimit. The labels returned are the ones that
    // did not answer in time, and each becomes an error entry.
    foreach (var label in await SlowSources.WaitAsync(
        all.Where(s => SlowSources.IsLimited(s.Key)).Select(s => (s.Label, s.Task)).ToList(),
        _slowLimit, cancel)) {
      Log.Warn($"Приёмка · {label}: не ответил за {_slowLimit.TotalSeconds:0} с — н/д");
      errors.Add($"{label}: не ответил за {_slowLimit.TotalSeconds:0} с");
    }
    // Temps is not in the list and has no limit, so the scan always waits for it to finish.
    await temps;

    // ResultOrNull rather than Result, because a limited source may still be running at this
    // point.
    var mem = SlowSources.ResultOrNull(memory);
    var crashesInfo = SlowSources.ResultOrNull(crashes);
    var snapshot = new InventorySnapshot(
      Taken: now,
      ScanTime: timer.Elapsed,
      Machine: ToMachine(SlowSources.ResultOrNull(system), mem?.TotalBytes ?? 0),
      Battery: SlowSources.ResultOrNull(battery),
      Crashes: crashesInfo is { } c ? ToCrashes(c) : null,
      Memory: Layout(mem),
      // Один внезапный обрыв (ERROR_NETNAME_DELETED и под) срывал съём всего снимка —
      // все шесть вердиктов сводки тогда светились одновременно и врали.
      SystemDrive: SlowSources.ResultOrNull(drive),
      Disks: SlowSources.ResultOrNull(disks),
      Startup: SlowSources.ResultOrNull(startup),
      Devices: SlowSources.ResultOrNull(devices),
      Temps: temps.Result, Errors: errors.ToList());
    Log.Info($"Приёмка готова за {timer.Elapsed.TotalSeconds:0.0} с, ошибок: {errors.Count}");
    return snapshot;
  }


  /// <summary>Новый снимок давления темп и скоростей вентиляторов — вызов со вкладки «Тепло».
  /// Can be null.</summary>
  public IdleTemps? ReadTemps() => ReadIdleTemps();

  /// <summary>Слоты памяти: модуль, загораживающий слот, попадает в #0 с пустым размером.
  /// Can be null.</summary>
  private static MemoryLayout? Layout(MemoryInfo? mem) => mem is null ? null
      : new MemoryLayout(mem.Modules.Select(m => new MemoryStick(
          m.Bank, m.Locator, m.CapacityBytes, m.SpeedMhz, m.ConfiguredMhz,
          // Сырая подстановка «NA» в снимок давала сводку «Память: NA».
          m.TypeName == Loc.Get("NA") ? "" : m.TypeName)).ToList(),
          mem.Slots);

  /// <summary>Сведения о машине для снимка; при log — строка в журнал о плате, BIOS и видеокартах.</summary>
  private static MachineInfo ToMachine(SystemInfo? s, long ramBytes, bool log = true) {
    // Without system data the machine is Unknown and the OS is plain "Windows", but the RAM total
    // is still kept.
    if (s is null) return new MachineInfo(DeviceKind.Unknown, null, null, null, null, null, ramBytes,
        "Windows", null, null, null, null, null, null, null, null, null);
    // ProductVersion берём вместо модели только у Lenovo: вендоры пишут в Version разное;
    // Names.IsPlaceholder отбрасывает заглушки вроде «Default string».
    string? model = s.Manufacturer?.StartsWith("LENOVO", StringComparison.OrdinalIgnoreCase) == true
        && !Names.IsPlaceholder(s.ProductVersion) ? s.ProductVersion : s.Model;
    // Редакция ОС без «Windows»: покупатель их однословным вариантам и верит.
    string os = s.WindowsName.Replace(" Pro", "").Replace(" Home", "")
        .Replace(" Enterprise", "").Replace(" Education", "").Replace(" Single Language", "")
        .Replace(" Домашняя", "").Trim();
    // VRAM is shown in GiB with one optional decimal, e.g. 4294967296 bytes gives "4 ГБ" and
    // 1610612736 gives "1.5 ГБ".
    if (log) Log.Info($"Машина: плата {s.BoardMaker} {s.Board} · BIOS {s.Bios ?? "н/д"} · " +
                      $"видеокарты: {(s.Gpus is { Count: > 0 } ? string.Join(", ",
                          s.Gpus.Select(x => $"{x.Name} {(x.VramBytes is long v ? $"{v / (double)(1L << 30):0.#} ГБ" : "н/д")}{(x.Integrated ? " встроенная" : "")}")) : "нет")}");
    return new MachineInfo(s.Kind, s.Manufacturer, model, s.Uuid, s.BiosSerial, s.CpuName,
        ramBytes, os, s.WindowsVersion, s.WindowsBuild, s.LastUpdate,
        s.BoardMaker, s.Board, s.Bios, s.Gpus, s.Activated, s.Antivirus);
  }

  /// <summary>Синие экраны (событие 1001) и внезапные выключения (событие 41) из журнала.</summary>
  private static CrashHistory ToCrashes(CrashInfo c) => new(
      c.Events.Where(e => e.EventId == 1001)
          .Select(e => new BlueScreen(e.Time, e.BugCheck)).ToList(),
      c.Events.Where(e => e.EventId == 41).Select(e => e.Time).ToList(),
      c.Minidumps.Count);


  /// <summary>
  /// Автозагрузка после запуска (перечтение по пультовой кнопке и после «Убрать»). Может дать null.
  /// </summary>
  public IReadOnlyList<StartupEntry>? ReadStartup() {
    // Only I/O and permission errors become null; any other exception reaches the caller.
    try { return StartupReader.Read(); }
    catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or SecurityException) {
      Log.Warn("Автозагрузка: не перечитана", ex);
      return null;
    }
  }


  /// <summary>Место на системном диске (перечтение по пультовой кнопке). Может дать null.</summary>
  public DriveSpace? ReadSystemDrive() {
    try { return SystemDrive(); }
    catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) {
      Log.Warn("Место на диске: не перечитано", ex);
      return null;
    }
  }
  private static DriveSpace SystemDrive() {
    // The root of the drive that holds the system directory, e.g. "C:\".
    string root = Path.GetPathRoot(Environment.SystemDirectory)!;
    var d = new DriveInfo(root);
    return new DriveSpace(root, d.AvailableFreeSpace, d.TotalSize);
  }


  /// <summary>Батарея ноутбука. Может дать экземпляр с HasBattery=false (настольный ПК).</summary>
  private static BatteryInfo ReadBattery() {
    // Настольный ПК WMI-провайдер батареи не регистрирует и запрос к нему не вернёт
    // ни строки.
    bool present = Wmi.Query("SELECT DeviceID FROM Win32_Battery", "root\\cimv2").Count > 0;
    // Ёмкости по принципу best-effort: no-op → null.
    var list = BatteryReader.ReadWmi().Where(b => (b.DesignedMWh ?? 0) > 0 || (b.FullMWh ?? 0) > 0).ToList();
    // WMI capacities take priority. The presence check only decides things when WMI returned none.
    if (list.Count > 0) return Sum(list);
    if (!present) return new BatteryInfo(false, null, null, null);
    // WMI ёмкостей не дал — берём отчёт powercfg.
    string tmp = Path.Combine(Path.GetTempPath(), $"checkup-battery-{Guid.NewGuid():N}.xml");
    try {
      var reports = BatteryReader.ReadPowercfg(tmp);
      Log.Info("Батарея: данные из powercfg");
      return reports.Count > 0 ? Sum(reports) : new BatteryInfo(true, null, null, null);
    }
    finally { File.Delete(tmp); }
  }

  /// <summary>
  /// Several packs count as one battery: capacities add up with missing values as 0, e.g. 40000 +
  /// 20000 = 60000 mWh, and cycles take the largest value.
  /// </summary>
  private static BatteryInfo Sum(IReadOnlyList<BatteryData> list) => new(true,
      list.Sum(b => b.DesignedMWh ?? 0),
      list.Sum(b => b.FullMWh ?? 0),
      list.Max(b => b.Cycles));
}
