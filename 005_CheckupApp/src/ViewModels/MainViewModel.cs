/*
 * Root view model for the app: scans the machine once, opens its saved record, builds the
 * diagnostics and stress-setup pages, and then handles tabs, the single overlay slot and every
 * command. StartAsync has to run first. Until it has built the pages, OpenTab does nothing and the
 * scanning page stays up. Stress and memory tests pass through the same _starting, _busy and
 * TestRunning gates. The hardware a test takes (load, sensors, power scheme, CSV writer) sits in
 * fields until EndTestHardware or Shutdown releases it. Each system change the app makes is
 * written to the MachineRecord through SaveRecord, so that the revert step can later undo it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Checkup.App.Ui;
using Checkup.Core;
using Checkup.Hardware;
using Checkup.Hardware.Demo;

namespace Checkup.App.ViewModels;

/// <summary>
/// Корневая модель: собирается один раз при старте, потом только real-time показания и кнопки.
/// Тест идёт на вкладке стресс-теста. Прошлый тест помнится за машиной, выведенное пишется в лог.
/// </summary>
public sealed partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// Tab indices, also passed to TabViewModel as its Index and compared in OpenTab to pick the
    /// page.
    /// </summary>
    public const int DiagnosticsTab = 0;
    public const int StressTab = 1;

    private readonly AppEnvironment _env;
    private readonly AppSettings _settings;
    private readonly IInventorySource _source;
    /// <summary>
    /// Null in demo mode or when the environment cannot write. Then TrySave reports failure outside
    /// the demo, and ReadOnlyFlash and ReadTweak refuse changes that could not be recorded.
    /// </summary>
    private readonly MachineStore? _store;
    private InventorySnapshot? _snapshot;
    private DiagnosticsViewModel? _diagnostics;
    private readonly StressSetupViewModel _setup;
    private TestViewModel? _test;
    private readonly ISystemTweaks _tweaks;
    private readonly ICleaner _cleaner;
    private readonly QuickSettingsViewModel _quickPanel;
    private QuickSettings? _quick;
    /// <summary>
    /// _saved marks whether the current user action has saved once yet. _busy is held by the
    /// cleanup scan and clean, and blocks tweaks, tests and revert. _startupChanged and _cleaned
    /// tell OnSettingsClosed which parts of the snapshot to read again.
    /// </summary>
    private bool _saved, _busy, _startupChanged, _cleaned;
    private ISensorSource? _sensors;
    private ILoadGenerator? _load;
    /// <summary>
    /// Power scheme in force during the current stress test, stored into its TestRecord. After a
    /// switch it is the scheme switched to, not the one active before.
    /// </summary>
    private PowerScheme? _testScheme;
    private bool _closing;
    /// <summary>
    /// Generation counter for the log-cleanup prompt. Any increment makes a scan that is still
    /// running drop its result.
    /// </summary>
    private int _logsAsk;
    /// <summary>
    /// Set only when HoldPowerScheme actually switched schemes. It holds the scheme to restore and
    /// the record entry to drop once restored.
    /// </summary>
    private Guid? _schemeToRestore;
    private SystemChange? _ourSchemeChange;
    private BackgroundWriter? _csv;
    /// <summary>
    /// True from the start of a test launch until its finally block, so a second click cannot start
    /// another session in the meantime.
    /// </summary>
    private bool _starting;
    /// <summary>
    /// The finished test from this run, passed to Verdicts. _record.LastTest also keeps results
    /// from earlier runs.
    /// </summary>
    private TestRecord? _runTest;
    private MemoryTestViewModel? _memTest;
    private MemoryCheck? _runMemoryCheck;
    /// <summary>
    /// Set by RevertDriverAsync when the uninstaller was rejected. RevertAsync appends a note about
    /// it and then clears it.
    /// </summary>
    private bool _setupRejectedOnRevert;
    private MachineRecord _record = new MachineRecord();
    /// <summary>
    /// Outcome of the last save and of the first save since ResetSaveResult. FailureText reads
    /// both.
    /// </summary>
    private bool _lastSaveOk = true;
    private bool _firstSaveOk = true;
    /// <summary>
    /// CSV files written during this run. The set ignores case so that LogCleanup excludes them
    /// however the path is spelled.
    /// </summary>
    private readonly HashSet<string> _runCsvFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The source generator turns these fields into the bindable CurrentPage and Overlay
    /// properties.
    /// </summary>
    [ObservableProperty]
    private object? _currentPage;

    /// <summary>
    /// One modal slot, where null means nothing is shown. ShowAbout and ShowReport return early
    /// while it is occupied, and ShowMessage replaces whatever is there.
    /// </summary>
    [ObservableProperty]
    private object? _overlay;

    public MainViewModel(AppEnvironment env)
    {
        _env = env;
        // Missing settings fall back to a 5-minute test, the default autostop margin and no
        // contact.
        _settings = env.Settings ?? new AppSettings(5, AutostopGuard.DefaultMargin, null);
        _store = env.CanWrite && !env.Demo ? new MachineStore(env.MachinesRoot) : null;
        if (env.Demo)
        {
            // The demo source gets the same tweaks and cleaner objects, so a demo scan reflects
            // the changes made through them.
            var demoTweaks = new DemoTweaks();
            var demoCleaner = new DemoCleaner();
            _tweaks = demoTweaks;
            _cleaner = demoCleaner;
            _source = new DemoInventorySource(!env.DemoNoSensors, demoTweaks, demoCleaner);
        }
        else
        {
            var windows = new WindowsTweaks();
            _tweaks = windows;
            _cleaner = new WindowsCleaner(windows.OtherUser);
            _source = new InventoryScanner();
        }
        // Passes this instance in, so the panel can call back into ToggleTweak, ToggleStartup and
        // the cleanup methods.
        _quickPanel = new QuickSettingsViewModel(this);
        Tabs = new[]
        {
            new TabViewModel(DiagnosticsTab, Loc.Get("Tab_Diagnostics"), Icons.Diagnostics,
                Loc.Get("Tab_DiagnosticsHint"), this),
            new TabViewModel(StressTab, Loc.Get("Tab_Stress"), Icons.Pulse,
                Loc.Get("Tab_StressHint"), this)
        };

        // The setup page keeps its own minutes, seeded from settings.
        _setup = new StressSetupViewModel(this) { Minutes = _settings.TestMinutes };
        // StartAsync casts CurrentPage to ScanningViewModel, so nothing may replace this page
        // before StartAsync runs. IsReady is false at this point, so OpenTab cannot replace it.
        CurrentPage = new ScanningViewModel();
        // Here IsReady is false, so each tab receives the not-ready state.
        RefreshTabs();
    }

    public bool IsDemo => _env.Demo;

    public string? Contact => _settings.Contact;

    /// <summary>Ссылка фиксированная в сборке, не из файла настроек.</summary>
    private string? SupportUrl => Author.Support(IsDemo);

    public bool HasSupport => SupportUrl != null;

    /// <summary>
    /// With a contact set, the hint includes it. Otherwise the generic hint is used.
    /// </summary>
    public string SupportHint => Contact is { } c
        ? Loc.Format("Support_HintContact", c)
        : Loc.Get("Support_Hint");

    /// <summary>
    /// A second callback closes About and then opens the report. Overlay has to be cleared first,
    /// because ShowReport does nothing while an overlay is shown.
    /// </summary>
    [RelayCommand]
    private void ShowAbout()
    {
        if (Overlay != null) return;
        Overlay = new AboutViewModel(SupportUrl, _env.LicensesFolder, () => Overlay = null, () =>
        {
            Overlay = null;
            ShowReport();
        });
    }

    [RelayCommand]
    private void ShowReport()
    {
        if (Overlay != null) return;
        // The folder comes from the current log file. Without a log file the report opens with no
        // delete-logs action.
        var logs = Log.File is { } f ? Path.GetDirectoryName(f) : null;

        Overlay = new ReportViewModel(BuildReport(), logs, () => Overlay = null,
            logs == null ? null : () => AskDeleteLogsAsync(logs));
    }

    /// <summary>Журнал и замеры этого запуска — их не трогаем.</summary>
    private IReadOnlyList<string> CurrentLogFiles()
    {
        // Builds a new list, so adding the log file leaves _runCsvFiles unchanged.
        var files = _runCsvFiles.ToList();
        var log = Log.File;
        if (log != null) files.Add(log);
        return files;
    }

    /// <summary>
    /// Подсчитывает и спрашивает явно: на маленьком диске логи занимают место.
    /// </summary>
    private async Task AskDeleteLogsAsync(string folder)
    {
        // Cleaning up logs is refused while a test starts or runs, and when the files cannot be
        // changed outside the demo.
        if (TestRunning || _starting)
        {
            ShowMessage(Loc.Get("Revert_TestRunning"));
            return;
        }
        if (!IsDemo && !_env.CanWrite)
        {
            ShowMessage(Loc.Get("Logs_ReadOnly"));
            return;
        }
        // Remembers which prompt this is. The cancel callback increments the counter, so a scan
        // that finishes later sees a mismatch and shows nothing. For example, ask is 3, the user
        // cancels and _logsAsk becomes 4, the scan returns, and 3 != 4 causes a return.
        int ask = ++_logsAsk;
        Overlay = new MessageViewModel(Loc.Get("Logs_Scanning"), () => { _logsAsk++; Overlay = null; });
        var current = CurrentLogFiles();
        LogCleanupPlan plan;
        // The folder is scanned on the thread pool and the files of the current run are left out.
        try { plan = await Task.Run(() => LogCleanup.Scan(folder, current)); }
        catch (Exception ex)
        {
            Log.Warn("Удаление логов: папка не прочиталась", ex);
            // A failure is reported only if the prompt is still the current one.
            if (ask == _logsAsk) ShowMessage(Loc.Get("Logs_ScanFailed"));
            return;
        }
        if (ask != _logsAsk) return;
        // With nothing to delete, a message is shown instead of a confirm dialog.
        if (plan.Count == 0) { ShowMessage(Loc.Get("Logs_None")); return; }

        var files = Plural.Format(plan.Count, Loc.Get("Plural_File"));
        var size = Names.FileSize(plan.Bytes);
        // The count and size text is built once here and reused by the result message.
        Overlay = new ConfirmViewModel(Loc.Get("Logs_ConfirmTitle"), Loc.Format("Logs_ConfirmText", files, size),
            Loc.Get("Logs_Confirm"), () => DeleteLogsAsync(plan, files, size), () => Overlay = null,
            destructive: true);
    }

    private async Task DeleteLogsAsync(LogCleanupPlan plan, string files, string size)
    {
        Overlay = null;
        // In demo mode the result is reported without deleting anything.
        if (IsDemo) { ShowMessage(Loc.Format("Logs_Demo", files, size)); return; }
        // Current files are collected again at delete time and passed to Delete along with the
        // plan.
        var current = CurrentLogFiles();
        LogCleanupResult? result = null;
        try { result = await Task.Run(() => LogCleanup.Delete(plan, current)); }
        catch (Exception ex) { Log.Warn("Удаление логов: сбой", ex); }
        // If Delete threw, the result is null, so 0 files count as deleted and the partial-result
        // text is used.
        var deleted = result?.Deleted ?? 0;
        Log.Info($"Удаление старых логов: удалено {deleted} из {plan.Count}");
        var text = Loc.Format(result is { Complete: true } ? "Logs_Done" : "Logs_DonePartial",
            deleted, plan.Count, Names.FileSize(result?.FreedBytes ?? 0));
        // The result is shown only if no other overlay opened during the delete.
        if (Overlay == null) ShowMessage(text);
    }

    /// <summary>Текст отчёта для поддержки.</summary>
    private string BuildReport()
    {
        var v = typeof(MainViewModel).Assembly.GetName().Version;
        var sensors = _snapshot?.Temps?.SensorsAvailable;
        // ReportDropped is called before the recent problems are gathered for the report.
        Log.ReportDropped();
        // The user name and machine name are passed to BugReport.Build as a separate list next to
        // the other fields.
        return BugReport.Build(new BugReportInfo(
            AboutViewModel.ShortVersion(v), IsDemo, _env.IsAdmin,
            _snapshot?.Machine,
            sensors,
            Log.RecentProblems(),
            new[] { Environment.UserName, Environment.MachineName },
            Environment.OSVersion.VersionString));
    }

    public IReadOnlyList<TabViewModel> Tabs { get; }
    public int CurrentTab { get; private set; }
    /// <summary>
    /// Becomes true once BuildPages has created the diagnostics page.
    /// </summary>
    private bool IsReady => _diagnostics != null;

    private bool SensorsAvailable => _snapshot?.Temps is { } t && t.SensorsAvailable;

    /// <summary>
    /// Demo runs tick eight times a second. Real runs tick once a second.
    /// </summary>
    private static readonly TimeSpan DemoTick = TimeSpan.FromMilliseconds(125);

    public async Task StartAsync()
    {
        // Valid only because the constructor set the scanning page and no tab could open before
        // this point.
        var scanning = (ScanningViewModel)CurrentPage!;
        _snapshot = await _source.ScanAsync(new Progress<ScanUpdate>(scanning.Report));
        var machine = _snapshot.Machine;
        // Opening the record reads files and checks the driver, so it runs on the thread pool.
        _record = await Task.Run(() => OpenRecord(machine));
        // QuickSettings receives SaveRecord as a callback, so its changes are persisted through
        // the same save tracking.
        _quick = new QuickSettings(_tweaks, _record, SaveRecord);
        if (!IsDemo)
            _quick.Tidy();
        // BuildPages sets _diagnostics, which makes IsReady true, so the OpenTab call after it
        // takes effect.
        BuildPages();
        OpenTab(DiagnosticsTab);

        // A problem with the record file is shown with the tool note appended. If the record is
        // fine, the note is shown alone without its leading blank lines.
        var note = ToolRejectionNote();
        if (_record.Problem != MachineFileProblem.None)
            ShowMessage(Loc.Get(_record.Problem == MachineFileProblem.MovedAside
                ? "Machine_FileBroken" : "Machine_FileBusy") + note);
        else if (note.Length > 0)
            ShowMessage(note.TrimStart());
    }

    /// <summary>Если бинарник из sidecar-папки не прошёл проверку хешей — человек должен
    /// увидеть это на экране, а не гадать, почему датчики или стресс не работают.</summary>
    private static string ToolRejectionNote()
    {
        // With rejected tools, for example one file, the result is two newlines and the formatted
        // list. This lets callers append it directly after other text.
        var bad = Tools.TakeRejected();
        if (bad.Count == 0) return "";
        return "\n\n" + Loc.Format("Tools_Rejected", string.Join(", ", bad));
    }

    public void OpenTab(int tab)
    {
        // Calls made before StartAsync has built the pages are ignored.
        if (!IsReady) return;
        CurrentTab = tab;
        // The setup page appears only on the stress tab when neither a stress nor a memory test
        // screen exists.
        var showsSetup = tab == StressTab && _test == null && _memTest == null;
        if (showsSetup) RefreshSetup();
        // Priority on the stress tab is the stress test screen, then the memory test screen, then
        // setup.
        CurrentPage = tab == DiagnosticsTab ? _diagnostics! : (object?)_test ?? (object?)_memTest ?? _setup;
        RefreshTabs();
        // На экране настройка — пока она открыта, температура течёт в живой график.
        if (showsSetup) StartMonitor(); else _ = StopMonitorAsync();
    }

    private bool TestRunning => _test?.IsRunning == true || _memTest?.IsRunning == true;

    private CancellationTokenSource? _monitorCancel;
    private Task? _monitor;

    /// <summary>Живые показания от «Сейчас», пока настройка открыта.</summary>
    private void StartMonitor()
    {
        // Only one monitor runs at a time. A second start is a no-op until StopMonitorAsync clears
        // _monitor.
        if (_monitor != null) return;
        _monitorCancel = new CancellationTokenSource();
        _monitor = MonitorAsync(_monitorCancel.Token);
    }

    private async Task StopMonitorAsync()
    {
        // _monitor is cleared before cancelling, so StartMonitor can start a fresh monitor right
        // after. The old task may still be finishing.
        var task = _monitor;
        if (task == null) return;
        _monitor = null;
        _monitorCancel?.Cancel();
        // Не ждём насмерть: чтение датчиков может застрять.
        await Task.WhenAny(task, Task.Delay(3000));
    }

    private async Task MonitorAsync(CancellationToken cancel)
    {
        _setup.NowStatus = Loc.Get("Stress_NowOpening");
        ISensorSource? sensors = null;
        try
        {
            try
            {
                // Real sensors are opened on the thread pool. The token only keeps that work from
                // starting once cancelled.
                sensors = IsDemo
                    ? new DemoSensorSource(DemoProfile.Idle, gpuLoaded: false, cpuLoaded: true)
                    : await Task.Run(() => new LiveSensorSource(), cancel);
                // If cancelled during opening, the finally block still disposes the new source.
                if (cancel.IsCancellationRequested) return;
                // Without a reported TjMax, the runner default limit is used for the live graph.
                _setup.StartLive(sensors.TjMax ?? StressRunner.DefaultTjMax, _settings.AutostopMarginC);

                var watch = System.Diagnostics.Stopwatch.StartNew();
                var source = sensors;   // локальная, чтобы замыкание не таскало «this»
                while (!cancel.IsCancellationRequested)
                {
                    var elapsed = watch.Elapsed;
                    // Elapsed is captured before the read, so each sample is stamped with the
                    // moment its read began.
                    var sample = await Task.Run(() => source.Read(elapsed));
                    if (cancel.IsCancellationRequested) break;
                    _setup.AddLive(sample with { Elapsed = elapsed });
                    // Cancelling makes Delay throw OperationCanceledException. The catch below
                    // ends the loop quietly.
                    await Task.Delay(1000, cancel);
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                Log.Warn("Живой график: датчики не отвечают", ex);
                // Any other sensor failure ends the monitor and shows the no-sensors status on the
                // setup page.
                _setup.NowStatus = Loc.Get("Stress_NowNoSensors");
            }
        }
        finally
        {
            // Источник создан здесь и отдан только сюда — освобождается на любом выходе.
            sensors?.Dispose();
        }
    }

    public async Task StartTestAsync(TestSource source, int minutes)
    {
        if (_starting || _busy || TestRunning) return; // повторный клик не должен открыть вторую сессию
        // The memory test also needs sensors through StressBlock. It has its own launch path and
        // does not use the stress hardware fields.
        if (source == TestSource.Memory)
        {
            if (StressBlock() != null) return;
            await StopMonitorAsync();
            await StartMemoryTestAsync(minutes);
            return;
        }

        // BuiltIn loads the CPU, Gpu loads the GPU, CpuGpu loads both and RecordOnly loads
        // neither.
        var loadsCpu = source is TestSource.BuiltIn or TestSource.CpuGpu;
        var loadsGpu = source is TestSource.CpuGpu or TestSource.Gpu;
        // Only CPU-loading runs are blocked when idle sensors are missing. GPU-only and
        // record-only runs go on to the live sensor check below.
        if (loadsCpu && StressBlock() != null) return;

        _starting = true;
        var started = false;
        LiveSensorSource? live = null;
        try
        {
            await StopMonitorAsync();
            // Old test screens are cleared before the new session's hardware is set up.
            ResetTests();

            string? powerNote = null;
            if (IsDemo)
            {
                // Demo CPU runs with no prior test, or an incomplete one, get Cool. A GPU-only
                // run, or any run after a finished test, gets Hot.
                var profile = source != TestSource.Gpu && _record.LastTest?.Incomplete != false
                    ? DemoProfile.Cool : DemoProfile.Hot;
                _sensors = new DemoSensorSource(profile, loadsGpu, loadsCpu);
            }
            else
            {
                // Opening sensors can take a while, so a message with no close action covers the
                // screen meanwhile.
                Overlay = new MessageViewModel(Loc.Get("Test_Preparing"), null);
                try { live = await Task.Run(() => new LiveSensorSource()); }
                catch (Exception ex) { Log.Warn("Стресс-тест: датчики не открылись", ex); }
                // A CPU temperature is required only when the CPU is loaded. A GPU-only or
                // record-only run just needs the sensor source to open.
                if (live == null || (loadsCpu && live.FirstCpuTemp == null))
                {
                    live?.Dispose();
                    Log.Warn("Стресс-тест: нет температуры процессора — не запускаю");
                    ShowMessage(Loc.Get("Stress_SensorsFailed"));
                    return;
                }
                GpuLoad? gpu = null;
                if (loadsGpu)
                {
                    // GpuLoad is created on the thread pool. An empty adapter name means no
                    // DirectX device, and a failed FocusGpu means no temperature for that adapter.
                    gpu = await Task.Run(() => new GpuLoad());
                    var focus = gpu.AdapterName is { Length: > 0 } name
                        ? (await Task.Run(() => live.FocusGpu(name)) ? null : "Stress_GpuNoSensor")
                        : "Stress_GpuNoDirectX";
                    if (focus != null)
                    {
                        // Без показаний температуры автостоп и график были бы пусты — молча включать нельзя.
                        live.Dispose();
                        Log.Warn("Стресс-тест: видеокарту не нагружаю — " + Loc.Get(focus));
                        ShowMessage(Loc.Get(focus));
                        return;
                    }
                }
                // gpu is non-null for CpuGpu because loadsGpu is true there. RecordOnly gets no
                // load generator.
                _load = source switch
                {
                    TestSource.CpuGpu => new CombinedLoad(new ILoadGenerator[] { new CpuLoad(), gpu! }),
                    TestSource.Gpu => gpu,
                    TestSource.BuiltIn => new CpuLoad(),
                    _ => null,
                };
                // From here _sensors owns live, so the catch below disposes live only when this
                // line was never reached.
                _sensors = live;
                // Switching schemes happens before KeepAwake and the CSV, and the returned note is
                // shown on the test screen.
                powerNote = HoldPowerScheme();
                PowerPlan.KeepAwake(true);
                OpenCsv();
                Overlay = null;
            }

            // The third option is false only for RecordOnly, the tick depends on demo mode, and
            // the autostop margin comes from settings.
            var runner = new StressRunner(_sensors, _load, new StressOptions(
                TimeSpan.FromMinutes(minutes),
                IsDemo ? DemoTick : TimeSpan.FromSeconds(1),
                source != TestSource.RecordOnly,
                _settings.AutostopMarginC, loadsGpu, loadsCpu));
            // The last saved test, as selected by TestHistory.For for this source, goes to the
            // test screen.
            var stock = TestHistory.For(_record.LastTest, source);
            // Each sample is appended as a CSV line only while a writer is open. The finish,
            // new-test and repeat callbacks route back into this class.
            _test = new TestViewModel(source, runner, TimeSpan.FromMinutes(minutes), Tabs[StressTab],
                stock, powerNote,
                s => _csv?.Append(TestCsv.Line(s) + Environment.NewLine),
                outcome => OnTestFinished(outcome, source, minutes), NewTest,
                CpuFamilies.RunsAtLimitByDesign(_snapshot?.Machine.Cpu),
                () => RepeatTest(source, minutes));
            string loadNote = source switch
            {
                TestSource.BuiltIn => "нагрузка процессора",
                TestSource.CpuGpu => $"нагрузка процессора и видеокарты · автостоп видеокарты {GpuVerdicts.StopAt:0} °C",
                TestSource.Gpu => $"нагрузка видеокарты · автостоп видеокарты {GpuVerdicts.StopAt:0} °C",
                _ => "только запись",
            };
            // The autostop figure is TjMax minus the margin, for example 100 - 5 gives 95 °C. The
            // limit is marked approximate when the sensor gave none or flagged it as approximate.
            Log.Info($"Стресс-тест: старт · {minutes} мин · {loadNote} · " +
                     $"предел {runner.TjMax:0} °C{(_sensors!.TjMax == null || _sensors.TjMaxApproximate ? " (примерно)" : "")} · " +
                     $"автостоп {runner.TjMax - _settings.AutostopMarginC:0} °C · " +
                     $"питание {(PowerPlan.OnBattery() is { } b ? (b ? "от батареи" : "от сети") : "батареи нет")}" +
                     (CpuFamilies.RunsAtLimitByDesign(_snapshot?.Machine.Cpu)
                         ? " · процессор по задумке держится у предела нагрева" : ""));
            // The tab is opened before Start so the test screen is already current. started then
            // stops the finally block from restarting the monitor.
            OpenTab(StressTab);
            _test.Start();
            started = true;
        }
        catch (Exception ex)
        {
            Log.Error("Стресс-тест: не запустился", ex);
            _test = null;
            // Датчики ещё не переданы в _sensors — освободить их здесь.
            if (_sensors == null) live?.Dispose();
            // EndTestHardware releases whatever was taken before the failure. Each of its steps
            // checks its field, so a partial setup is fine.
            EndTestHardware();
            ShowMessage(Loc.Get("Stress_StartFailed"));
        }
        finally
        {
            _starting = false;
            // After any failed or abandoned start, including the early returns above, the live
            // monitor resumes if the user still sees the setup page.
            if (!started && CurrentTab == StressTab && _test == null && _memTest == null) StartMonitor();
        }
    }

    private void OnTestFinished(TestOutcome outcome, TestSource source, int minutes)
    {
        // Hardware is released first, so the power scheme and load are undone even if saving or
        // page building below throws.
        EndTestHardware();

        var samples = outcome.Samples;
        // Missing readings are logged as н/д. Elapsed comes from the last sample, or 0 when there
        // are none.
        Log.Info($"Стресс-тест: {outcome.Stop} на {(samples.LastOrDefault()?.Elapsed.TotalSeconds ?? 0):0} с · " +
                 $"ЦП {TestMath.Steady(samples, s => s.CpuTemp)?.ToString("0.#") ?? "н/д"} °C (макс {samples.Max(s => s.CpuTemp)?.ToString("0.#") ?? "н/д"}) · " +
                 $"частота {TestMath.Steady(samples, s => s.CpuClockMhz)?.ToString("0") ?? "н/д"} из {TestMath.PeakClock(samples)?.ToString("0") ?? "н/д"} МГц · " +
                 $"ГП {TestMath.Steady(samples, s => s.GpuTemp)?.ToString("0.#") ?? "н/д"} °C (макс {samples.Max(s => s.GpuTemp)?.ToString("0.#") ?? "н/д"}), " +
                 $"загрузка {TestMath.Steady(samples, s => s.GpuLoad)?.ToString("0") ?? "н/д"}%" +
                 $") · вывод {outcome.Verdict?.Kind.ToString() ?? "нет"}" +
                 $"{(outcome.GpuVerdict is { } gpuV ? $", видеокарта {gpuV.Kind}" : "")}");

        // Completed, SensorLost and Autostop become the final result for this run and the saved last
        // test. Other stops save nothing, except a User stop with samples.
        if (outcome.Stop is StressStop.Completed or StressStop.SensorLost or StressStop.Autostop)
        {
            var complete = TestRecord.From(samples, outcome.Verdict, minutes,
                source, DateTime.Now, _testScheme?.Id, _testScheme?.Name, outcome.GpuVerdict);
            // The finished test replaces the saved last test and becomes this run's test for the
            // verdicts.
            _record.LastTest = complete;
            _runTest = complete;
            SaveRecord();
            BuildPages();
            // BuildPages creates a new diagnostics page, so the tab is reopened to show it when it
            // is visible.
            if (CurrentTab == DiagnosticsTab) OpenTab(DiagnosticsTab);
        }
        else if (outcome.Stop == StressStop.User && samples.Count > 0 && !_closing)
        {
            var incomplete = TestRecord.From(samples, outcome.Verdict, minutes,
                source, DateTime.Now, _testScheme?.Id, _testScheme?.Name, outcome.GpuVerdict, incomplete: true);
            if (TestRecord.ShouldReplace(_record.LastTest, incomplete))   // не вытесняем прежний окончательный
            {
                _record.LastTest = incomplete;
                SaveRecord();
            }
        }
        // Refreshes the setup page, whose view depends on the last test.
        RefreshSetup();
    }

    /// <summary>Снимает то, что завёл стресс-тест: нагрузку, режим питания, запись замеров, датчики. Повторный вызов безопасен.</summary>
    private void EndTestHardware()
    {
        // Each field is nulled after release, so a second call finds nothing left to do.
        _load?.Stop();
        _load = null;
        if (!IsDemo) PowerPlan.KeepAwake(false);
        ReleasePowerScheme();
        _csv?.Dispose();
        _csv = null;
        _sensors?.Dispose();
        _sensors = null;
    }

    /// <summary>Окно закрывается: остановить тесты, снять нагрузку и вернуть режим питания.</summary>
    public void Shutdown()
    {
        // The monitor is cancelled without waiting, because the window is closing.
        _monitorCancel?.Cancel();
        _memTest?.Abort();
        if (_test?.IsRunning == true)
        {
            // Set before Abort so that a User stop arriving afterwards does not save an
            // incomplete record.
            _closing = true;
            Log.Info("Окно закрыто во время теста: снимаю нагрузку и возвращаю режим питания");
            _test!.Abort();
            _load?.Stop();
            _load = null;
            if (!IsDemo) PowerPlan.KeepAwake(false);
            ReleasePowerScheme();
            // The CSV writer gets up to one second to flush the rows it holds before it is
            // disposed.
            _csv?.Flush(TimeSpan.FromSeconds(1));
            _csv?.Dispose();
            _csv = null;
        }
    }

    private void RepeatTest(TestSource source, int minutes)
    {
        if (_starting || _busy || TestRunning) return;
        // Parsed as (source is BuiltIn or CpuGpu or Memory) && StressBlock() != null. Without
        // sensors, the user lands on the setup page with its notice instead of a silent no-op.
        if (source is TestSource.BuiltIn or TestSource.CpuGpu or TestSource.Memory && StressBlock() != null)
        {
            NewTest(); return;
        }
        // Fire-and-forget. StartTestAsync catches its own failures.
        _ = StartTestAsync(source, minutes);
    }

    private void NewTest()
    {
        ResetTests();
        OpenTab(StressTab);
    }

    /// <summary>Убирает экраны прошлых тестов.</summary>
    private void ResetTests()
    {
        // Each test screen resets its tab before it is dropped.
        _test?.ResetTab();
        _test = null;
        _memTest?.ResetTab();
        _memTest = null;
    }

    private async Task StartMemoryTestAsync(int minutes)
    {
        _starting = true;
        IMemoryTest? tester = null;
        MemoryWatchdog? watchdog = null;
        try
        {
            ResetTests();
            Overlay = new MessageViewModel(Loc.Get("Mem_Preparing"), null);
            if (IsDemo)
            {
                // The demo watchdog runs on a hot profile with its own demo source.
                watchdog = new MemoryWatchdog(new DemoSensorSource(DemoProfile.Hot, gpuLoaded: false, cpuLoaded: true),
                    _settings.AutostopMarginC);
            }
            else
            {
                LiveSensorSource? live = null;
                try { live = await Task.Run(() => new LiveSensorSource()); }
                catch (Exception ex) { Log.Warn("Проверка памяти: датчики не открылись", ex); }
                // The memory test needs a CPU temperature for its watchdog. Otherwise it does not
                // start.
                if (live == null || live.FirstCpuTemp == null)
                {
                    live?.Dispose();
                    Log.Warn("Проверка памяти: нет температуры процессора — не запускаю");
                    Overlay = null;
                    ShowMessage(Loc.Get("Stress_SensorsFailed"));
                    return;
                }
                watchdog = new MemoryWatchdog(live, _settings.AutostopMarginC);
            }
            // Allocation runs on the thread pool, and null means there is too little memory to
            // test.
            tester = IsDemo ? new DemoMemoryTest() : await Task.Run(() => MemoryTester.Allocate());
            Overlay = null;
            if (tester == null)
            {
                ShowMessage(Loc.Get("Mem_TooLittle"));
                return;
            }
            // Bytes are divided by 1048576 to give MB, so 8589934592 bytes logs as 8192.
            Log.Info($"Проверка памяти: старт · {minutes} мин · {tester.TestedBytes / 1048576} из {tester.TotalBytes / 1048576} МБ · " +
                     $"предел {watchdog.TjMax:0} °C · автостоп {watchdog.Limit:0} °C");
            _memTest = new MemoryTestViewModel(tester, TimeSpan.FromMinutes(minutes), Tabs[StressTab],
                OnMemoryTestFinished, NewTest, watchdog);
            OpenTab(StressTab);
            _memTest.Start();
        }
        catch (Exception ex)
        {
            Log.Error("Проверка памяти: не запустилась", ex);
            // The tester is disposed only if no view model took it over.
            if (_memTest == null) tester?.Dispose();
            _memTest = null;
            ShowMessage(Loc.Get("Stress_StartFailed"));
        }
        finally
        {
            _starting = false;
            // Covers every early return: the watchdog is disposed unless the memory test screen
            // now owns it.
            if (_memTest == null) watchdog?.Dispose();
            if (_memTest == null && _test == null && CurrentTab == StressTab) StartMonitor();
        }
    }

    private void OnMemoryTestFinished(MemoryCheck check)
    {
        // A run with zero completed passes leaves the verdicts unchanged.
        if (check.Passes == 0) return;
        _runMemoryCheck = check;
        BuildPages();
        if (CurrentTab == DiagnosticsTab) OpenTab(DiagnosticsTab);
    }

    /// <summary>
    /// На время теста включает режим питания, в котором шёл прошлый тест.
    /// Вернуть потом в <see cref="EndTestHardware"/> через <see cref="ReleasePowerScheme"/>.
    /// </summary>
    private string? HoldPowerScheme()
    {
        // The active scheme is recorded as the test scheme even when no switch follows.
        var plan = PowerPlan.GetActive();
        _testScheme = plan;
        Log.Info($"Режим питания: {plan?.Name ?? "н/д"} ({plan?.Id}) · ползунок Windows {PowerPlan.GetPowerMode()?.ToString() ?? "н/д"}");
        if (plan == null) return null;
        // The scheme is switched only when the last test ran under a different scheme that NameOf
        // still resolves. For example, with A active and the last test on B, the code records A to
        // B, saves, activates B and remembers A for restoring.
        if (_record.LastTest?.PowerSchemeId is { } tested && tested != plan.Id
            && PowerPlan.NameOf(tested) is { } name)
        {
            var held = _record.HoldPowerScheme(plan.Id, tested, DateTime.Now);
            // The change entry is saved before switching. If the save fails, the entry is removed
            // and the machine stays on its scheme.
            if (held != null && !SaveRecord())
            {
                // Без записи о смене потом нечего будет вернуть — машина осталась бы на несвоём плане.
                _record.Changes.Remove(held);
                Log.Warn("Режим питания: служебный файл не записался — режим на время теста не меняю");
                return Loc.Format("Test_Power", plan.Name);
            }
            if (PowerPlan.SetActive(tested))
            {
                _schemeToRestore = plan.Id;
                _ourSchemeChange = held;
                _testScheme = new PowerScheme(tested, name);
                return Loc.Format("Test_PowerSwitched", name);
            }
            // If activation failed, the entry saved for it is removed again.
            if (held != null)
            {
                _record.Changes.Remove(held);
                SaveRecord();
            }
        }
        return Loc.Format("Test_Power", plan.Name);
    }

    private void ReleasePowerScheme()
    {
        // Does nothing unless HoldPowerScheme switched schemes.
        if (_schemeToRestore is not { } id) return;
        // Both fields are cleared before restoring, so Shutdown and EndTestHardware can each call
        // this without a second restore.
        _schemeToRestore = null;
        var ours = _ourSchemeChange;
        _ourSchemeChange = null;
        if (PowerPlan.SetActive(id))
        {
            if (ours != null)
            {
                _record.Changes.Remove(ours);
                SaveRecord();
            }
        }
        else
        {
            // Запись о смене остаётся — режим можно вернуть через «Вернуть как было».
            Log.Warn("Режим питания после теста не вернулся — остаётся в «Вернуть как было»");
            // Rebuilt so the change list on the diagnostics page shows the pending revert.
            BuildPages();
        }
    }

    private void OpenCsv()
    {
        var log = Log.File;
        // Without a log file no CSV is opened, and the sample callback writes nothing because _csv
        // is null.
        if (log == null) return;
        // The file sits next to the log and is named by the start time down to the second.
        string path = Path.Combine(Path.GetDirectoryName(log)!, $"stress-{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.csv");
        _csv = new BackgroundWriter(path);
        _runCsvFiles.Add(path);   // замеры этого запуска не удаляются вместе со старыми логами
        // The header names the semicolon-separated columns that TestCsv.Line writes for each
        // sample.
        _csv.Append("sec;cpu_temp;cpu_clock_mhz;cpu_load;cpu_power_w;gpu_temp;gpu_load" + Environment.NewLine);
        Log.Info("Стресс-тест: замеры пишутся в " + path);
    }

    private Notice? StressBlock()
    {
        // Returns null when idle sensors exist. Otherwise the notice offers the enable action when
        // CanEnableSensors allows it, or else explains why it does not.
        if (SensorsAvailable) return null;
        return CanEnableSensors()
            ? new Notice(Loc.Get("Stress_NoSensor"), Loc.Get("Notice_EnableSensors"),
                EnableSensorsCommand, Loc.Get("Notice_EnableSensorsHint"))
            : new Notice(Loc.Get(_env.IsAdmin ? "Stress_NoSensorFound" : "Stress_NoSensorAdmin"));
    }

    private void RefreshSetup()
    {
        var notes = new List<string>();
        if (_settings.EarlyAutostop)
            notes.Add(Loc.Format("Stress_EarlyAutostop", _settings.AutostopMarginC.ToString("0.#")));
        // Battery power is checked only on real machines.
        if (!IsDemo && PowerPlan.OnBattery() == true)
            notes.Add(Loc.Get("Stress_OnBattery"));
        // Notes are joined line by line, so an early autostop and battery power give a two-line
        // notice.
        _setup.Update(StressBlock(), notes.Count > 0 ? new Notice(string.Join("\n", notes)) : null, _record.LastTest);
    }

    public void RefreshQuickSettings() => _quickPanel.Update(ReadTweak);

    private (TweakState State, string? Note) ReadTweak(Tweak tweak)
    {
        // Before StartAsync creates QuickSettings, every tweak reads as unavailable.
        if (_quick == null) return (TweakState.Unavailable, null);
        var state = _quick.State(tweak, out var note);
        // Off is shown as unavailable when nothing can be recorded, so no change gets applied that
        // a revert could not find.
        if (state == TweakState.Off && !IsDemo && _store == null)
            return (TweakState.Unavailable, Loc.Get("Settings_ReadOnly"));
        return (state, note);
    }

    internal void ToggleTweak(Tweak tweak)
    {
        // _busy returns without a message, while a running or starting test shows one.
        if (_quick == null || _busy) return;
        if (_starting || TestRunning) { ShowMessage(Loc.Get("Revert_TestRunning")); return; }
        var state = ReadTweak(tweak).State;
        // Only Off and On can be toggled. Any other state refreshes the panel, because the shown
        // state was out of date.
        if (state is not (TweakState.Off or TweakState.On))
        {
            RefreshQuickSettings();   // показание устарело — подтянуть, ничего не меняя
            return;
        }
        // Cleared before QuickSettings calls SaveRecord, so FailureText judges only the saves of
        // this toggle.
        ResetSaveResult();
        bool ok;
        try { ok = state == TweakState.Off ? _quick.Enable(tweak) : _quick.Disable(tweak); }
        catch (Exception ex)
        {
            Log.Error($"Быстрые настройки: {tweak} — ошибка", ex);
            ok = false;
        }
        Log.Info($"Быстрые настройки: {tweak} {(state == TweakState.Off ? "включить" : "вернуть")} → {(ok ? "готово" : "НЕ вышло")}");
        RefreshQuickSettings();
        // The diagnostics page's change list is updated right away, without rebuilding the page.
        _diagnostics?.SetChanges(Changes());
        if (!ok)
            ShowMessage(FailureText(state == TweakState.Off,
                Loc.Format("Settings_Failed", Loc.Get($"Tweak_{tweak}"))));
    }

    internal void RefreshStartupList()
    {
        var task = Loc.Get("Startup_Task");
        // Counts snapshot entries that are enabled and sit either under the localized
        // scheduled-task location or a location ending in RunOnce, compared by ordinal.
        var enabled = _snapshot?.Startup?.Count(e =>
            e.Enabled && (e.Location == task || e.Location.EndsWith("RunOnce", StringComparison.Ordinal))) ?? 0;
        _quickPanel.SetStartup(_tweaks.ReadStartup(), enabled);
    }

    internal void ToggleStartup(StartupItem item)
    {
        if (_quick == null || _busy || ReadOnlyFlash()) return;
        var enable = !item.Enabled;
        // True when a change is already recorded for this item. FailureText then treats a failure
        // as a revert rather than a new change.
        bool wasKnown = _record.Changes.Any(c => c.Kind == "Startup" && c.Key == item.Id);
        ResetSaveResult();
        bool ok;
        try { ok = _quick.SetStartup(item, enable); }
        catch (Exception ex) { Log.Error($"Автозагрузка: {item.Name} — ошибка", ex); ok = false; }
        Log.Info($"Автозагрузка: {item.Name} ({item.Id}) → {(enable ? "включить" : "выключить")} · {(ok ? "готово" : "НЕ вышло")}");
        // Set even on failure, so the startup numbers are read again when settings close.
        _startupChanged = true;
        RefreshStartupList();
        _diagnostics?.SetChanges(Changes());
        if (!ok) ShowMessage(FailureText(!wasKnown, Loc.Format("Startup_Failed", item.Name)));
    }

    private bool ReadOnlyFlash()
    {
        // Shows the read-only message and returns true only on a real machine with no store.
        if (IsDemo || _store != null) return false;
        ShowMessage(Loc.Get("Settings_ReadOnly"));
        return true;
    }

    internal async Task ScanCleanupAsync()
    {
        if (_busy) return;
        _busy = true;
        _quickPanel.SetCleanup(CleanupState.Scanning, Loc.Get("Cleanup_Scanning"));
        try
        {
            // The scan runs on the thread pool and cannot be cancelled.
            var scans = await Task.Run(() => _cleaner.Scan(CancellationToken.None));
            _quickPanel.SetScan(scans);
        }
        catch (Exception ex)
        {
            Log.Error("Очистка: подсчёт не удался", ex);
            // The cleanup panel returns to idle with a read-failure text.
            _quickPanel.SetCleanup(CleanupState.Idle, Loc.Get("Tweak_ReadFailed"));
        }
        finally { _busy = false; }
    }

    internal void AskCleanup(IReadOnlyList<CleanupArea> areas, long bytes)
    {
        if (_busy || areas.Count == 0) return;
        if (_starting || TestRunning) { ShowMessage(Loc.Get("Revert_TestRunning")); return; }
        // Lower-cases each area label's first character in the UI culture, so "Temp files" becomes
        // "temp files" in the list.
        var which = string.Join(", ", areas.Select(a => Loc.Get($"Cleanup_{a}"))
            .Select(s => char.ToLower(s[0], Loc.Culture) + s[1..]));
        Overlay = new ConfirmViewModel(Loc.Format("Cleanup_ConfirmTitle", Names.Size(bytes)),
            Loc.Format("Cleanup_ConfirmText", which), Loc.Get("Cleanup_Confirm"),
            () => CleanAsync(areas), () => Overlay = null, destructive: true);
    }

    private async Task CleanAsync(IReadOnlyList<CleanupArea> areas)
    {
        Overlay = null;
        _busy = true;
        long freed = 0;
        int skipped = 0;
        try
        {
            // Areas are cleaned one after another, and the progress text shows the running total
            // freed.
            foreach (var area in areas)
            {
                _quickPanel.SetCleanup(CleanupState.Cleaning,
                    Loc.Format("Cleanup_Working", Names.Size(freed)));
                var done = await Task.Run(() => _cleaner.Clean(area, CancellationToken.None));
                freed += done.FreedBytes;
                // An exception stops the remaining areas, but the totals so far are still
                // reported.
                skipped += done.Skipped;
            }
        }
        catch (Exception ex) { Log.Error("Очистка: ошибка", ex); }
        finally { _busy = false; _cleaned = true; }

        Log.Info($"Очистка: всего освобождено {freed / 1048576.0:0} МБ, пропущено {skipped}");
        var doneText = skipped > 0
            ? Loc.Format("Cleanup_DoneSkipped", Names.Size(freed), Plural.Format(skipped, Loc.Get("Plural_File")))
            : Loc.Format("Cleanup_Done", Names.Size(freed));
        // The rescan comes before the Done state is set, so the rescan's own state does not
        // overwrite the summary.
        await ScanCleanupAsync();
        _quickPanel.SetCleanup(CleanupState.Done, doneText);
    }

    internal void OnSettingsClosed()
    {
        _quickPanel.Reset();
        // Nothing changed means the pages stay as built.
        if (_snapshot == null || (!_startupChanged && !_cleaned)) return;
        // Обновить счётчики — из того же источника, откуда они взялись при сборке снимка.
        if (_startupChanged) _snapshot = _snapshot with { Startup = _source.ReadStartup() ?? _snapshot.Startup };
        if (_cleaned) _snapshot = _snapshot with { SystemDrive = _source.ReadSystemDrive() ?? _snapshot.SystemDrive };
        _startupChanged = _cleaned = false;
        BuildPages();
        // Pages were rebuilt, so the current tab is reopened to show the new instances.
        OpenTab(CurrentTab);
    }

    /// <summary>
    /// The generated EnableSensorsCommand is the action offered in the sensor notices.
    /// </summary>
    [RelayCommand]
    private void EnableSensors()
    {
        if (ReadOnlyFlash()) return;   // без записи некуда запомнить, что драйвер ставили мы
        string? setup = null;
        if (!IsDemo)
        {
            // In demo mode setup stays null, and InstallSensorsStepsAsync takes that as the
            // simulated path.
            setup = Tools.Find("PawnIO_setup.exe");
            if (setup == null) { ShowMessage(Loc.Get("Sensors_NoSetup")); return; }
            // Без прав администратора установка не пройдёт — назовём настоящую причину.
            if (!_env.IsAdmin) { ShowMessage(Loc.Get("Sensors_NeedAdmin")); return; }
        }
        Overlay = new ConfirmViewModel(Loc.Get("Sensors_Title"), Loc.Get("Sensors_Text"), Loc.Get("Sensors_Confirm"),
            () => InstallSensorsAsync(setup), () => Overlay = null, destructive: false);
    }

    private async Task InstallSensorsAsync(string? setup)
    {
        // The message has no close action, so the user waits for the result. The finally block
        // clears it even on failure.
        Overlay = new MessageViewModel(Loc.Get("Sensors_Installing"), null);
        string result;
        try
        {
            result = await InstallSensorsStepsAsync(setup);
        }
        catch (Exception ex)
        {
            Log.Error("Включить датчики: ошибка", ex);
            result = Loc.Get("Sensors_Failed");
        }
        finally { Overlay = null; }
        ShowMessage(result);
    }

    private async Task<string> InstallSensorsStepsAsync(string? setup)
    {
        bool after;
        if (setup == null)
        {
            await Task.Delay(900);                       // имитация установки, чтобы было видно процесс
            after = _record.SensorDriverInstalledByUs = true;
            Log.Info("Включить датчики (демо, система не менялась)");
        }
        else
        {
            // Whether the driver was present before decides if this run owns it.
            bool before = PawnIoDriver.IsInstalled();
            if (!before)
            {
                // The flag is saved before the install runs, so an install that happens always has
                // a revert entry behind it.
                _record.SensorDriverInstalledByUs = true;
                if (!SaveRecord())
                {
                    // Без флажка «Вернуть как было» потом не тронет драйвер.
                    _record.SensorDriverInstalledByUs = false;
                    Log.Warn("Включить датчики: служебный файл не записался — драйвер не ставлю");
                    return Loc.Get("Sensors_SaveFailed");
                }
            }
            string code;
            try
            {
                // The installer runs on the thread pool, and only its exit code is logged.
                var r = await Task.Run(() => PawnIoDriver.Install(setup));
                code = r.ExitCode.ToString();
            }
            catch (ToolRejectedException)
            {
                _record.SensorDriverInstalledByUs = false;
                SaveRecord();
                Log.Warn("PawnIO: установщик не запущен — хеш не прошёл проверку");
                var note = ToolRejectionNote().TrimStart();
                return note.Length > 0 ? note : Loc.Get("Sensors_NoSetup");
            }
            catch (Exception ex) { Log.Error("PawnIO: установщик не отработал", ex); code = "ошибка"; }
            after = PawnIoDriver.IsInstalled();
            Log.Info($"PawnIO: установка, код {code}, был {before}, стал {after}");
            // The flag is cleared only if this run set it and the driver still did not install.
            if (!before && !after)
            {
                _record.SensorDriverInstalledByUs = false;   // драйвер так и не встал — снимать нечего
                SaveRecord();
            }
        }

        // Demo sensors are turned on, and the temperatures and pages are refreshed.
        await RereadTempsAsync(demoSensorsOn: true);
        if (_monitor != null)                 // живой график перезапускается уже с новыми датчиками
        {
            await StopMonitorAsync();
            StartMonitor();
        }
        // With sensors working the result is done. With the driver present but no sensors it is
        // still none. Otherwise it is failed.
        return SensorsAvailable ? Loc.Get("Sensors_Done")
            : Loc.Get(after ? "Sensors_StillNone" : "Sensors_Failed");
    }

    /// <summary>
    /// Датчики включили или сняли: перечитать температуры простоя и пересобрать страницы. Демо-машина
    /// получает датчики по <paramref name="demoSensorsOn"/>.
    /// </summary>
    private async Task RereadTempsAsync(bool demoSensorsOn)
    {
        // In the demo source, this flag decides whether the read returns sensor data.
        if (_source is DemoInventorySource demo) demo.SensorsOn = demoSensorsOn;
        // A null read keeps the existing temperatures, but the pages are rebuilt either way.
        var temps = await Task.Run(_source.ReadTemps);
        if (_snapshot == null) return;
        if (temps != null) _snapshot = _snapshot with { Temps = temps };
        BuildPages();
        OpenTab(CurrentTab);
    }

    /// <summary>
    /// Real machines qualify only with admin rights and no driver installed yet.
    /// </summary>
    private bool CanEnableSensors() => IsDemo || (_env.IsAdmin && !PawnIoDriver.IsInstalled());

    public void AskRevert()
    {
        if (_busy) return;
        if (_starting || TestRunning) { ShowMessage(Loc.Get("Revert_TestRunning")); return; }
        var changes = Changes();
        // With no recorded changes, no dialog opens.
        if (changes.Count == 0) return;
        var text = Loc.Format("Revert_Text", string.Join(", ", changes));
        // The driver removal is named separately, since the text lists only localized change
        // names.
        if (_record.SensorDriverInstalledByUs) text += "\n\n" + Loc.Get("Revert_TextDriver");

        Overlay = new ConfirmViewModel(Loc.Get("Revert_Title"), text, Loc.Get("Revert_Confirm"),
            () => RevertAsync(), () => Overlay = null, destructive: false);
    }

    private async Task RevertAsync()
    {
        Overlay = new MessageViewModel(Loc.Get("Revert_Working"), null);
        var failed = new List<string>();
        bool settingsStepDone = false;      // шаг настроек пройден, удачно или нет
        bool otherAccount = false;
        string textDone;
        try
        {
            // Order matters here: driver first, then settings, then one save, then a screen
            // refresh. A failure in any step adds to the failed list, and the later steps still
            // run.
            bool driverRemoved = false;
            if (_record.SensorDriverInstalledByUs)
            {
                try { driverRemoved = await RevertDriverAsync(); }
                catch (Exception ex) { Log.Error("Вернуть как было: драйвер датчиков — ошибка", ex); }
                if (driverRemoved) _record.SensorDriverInstalledByUs = false;
                else failed.Add(Loc.Get("Change_SensorDriver"));
            }
            try
            {
                // RevertAll returns the kinds it could not revert, and they are shown under their
                // localized change names.
                var bad = _quick?.RevertAll() ?? Array.Empty<string>();
                Log.Info("Вернуть как было: изменения " + (bad.Count == 0 ? "возвращены" : "НЕ все: " + string.Join(", ", bad)));
                failed.AddRange(bad.Select(kind => Loc.Get("Change_" + kind)));
                otherAccount = _quick?.SkippedOtherAccount > 0;
                settingsStepDone = true;
            }
            catch (Exception ex)
            {
                Log.Error("Вернуть как было: настройки Windows — ошибка", ex);
                failed.Add(Loc.Get("Revert_StepSettings"));
                settingsStepDone = true;
            }
            // A failed save is only logged. Per the log text, the next launch removes the reverted
            // entries from the list.
            if (!SaveRecord())
            {
                Log.Warn("Вернуть как было: служебный файл не записался — возвращённое уберёт из списка следующий запуск");
            }
            try
            {
                if (_snapshot != null) _snapshot = _snapshot with { Startup = _source.ReadStartup() ?? _snapshot.Startup };
                // After driver removal the temperatures are read again with demo sensors off. That
                // rebuilds and reopens the pages too.
                if (driverRemoved) await RereadTempsAsync(demoSensorsOn: false);
                else { BuildPages(); OpenTab(CurrentTab); }
            }
            catch (Exception ex) { Log.Error("Вернуть как было: экран не обновился", ex); }

            textDone = failed.Count == 0 ? Loc.Get("Revert_Done") : Loc.Format("Revert_Failed", string.Join(", ", failed));
            if (otherAccount) textDone += "\n\n" + Loc.Get("Revert_OtherAccount");
        }
        catch (Exception ex)
        {
            Log.Error("Вернуть как было: ошибка", ex);
            // If the outer block failed before the settings step ran, that step is reported as
            // failed too.
            if (!settingsStepDone) failed.Add(Loc.Get("Revert_StepSettings"));
            textDone = failed.Count == 0 ? Loc.Get("Revert_Done") : Loc.Format("Revert_Failed", string.Join(", ", failed));
        }
        finally { Overlay = null; }

        if (_setupRejectedOnRevert)
        {
            textDone += "\n\n" + Loc.Get("Revert_SetupRejected");
            _setupRejectedOnRevert = false;
        }
        // Appends any tool rejection raised while reverting.
        ShowMessage(textDone + ToolRejectionNote());
    }

    /// <summary>true — драйвер снят; false — снять не удалось, флажок остаётся.</summary>
    private async Task<bool> RevertDriverAsync()
    {
        // The demo waits briefly and reports success without changing anything.
        if (IsDemo)
        {
            await Task.Delay(900);
            Log.Info("Вернуть как было (демо, система не менялась)");
            return true;
        }
        // Uninstall runs on the thread pool and returns its output lines and a rejection flag.
        var (lines, rejected) = await Task.Run(() =>
        {
            var output = PawnIoDriver.Uninstall(Tools.Find("PawnIO_setup.exe"), out var rej);
            return (output, rej);
        });
        foreach (var line in lines)
            Log.Info("PawnIO: " + line);
        _setupRejectedOnRevert = rejected;
        // Counts as removed only when the uninstaller was not rejected and the driver is gone
        // afterwards.
        var removed = !rejected && !PawnIoDriver.IsInstalled();
        Log.Info($"Вернуть как было: драйвер датчиков {(removed ? "убран" : "НЕ убран")}");
        return removed;
    }

    private IReadOnlyList<string> Changes()
    {
        var items = new List<string>();
        if (_record.SensorDriverInstalledByUs)
            items.Add(Loc.Get("Change_SensorDriver"));
        // Changes of the same kind show once, so two recorded startup changes give a single entry.
        items.AddRange(_record.Changes
            .Select(c => Loc.Get("Change_" + c.Kind))
            .Distinct());
        return items;
    }

    private MachineRecord OpenRecord(MachineInfo m)
    {
        MachineRecord record;
        try
        {
            // Without a store the record lives only in memory, keyed by the machine key and model
            // name.
            record = _store?.Open(m) ?? new MachineRecord
            {
                MachineKey = MachineStore.MachineKey(m),
                Machine = Names.Model(m),
            };
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            Log.Warn("Служебный файл машины не открыт", ex);
            record = new MachineRecord { MachineKey = MachineStore.MachineKey(m), Machine = Names.Model(m) };
        }
        // A stale driver flag is cleared when the driver is already gone on a real machine.
        if (record.SensorDriverInstalledByUs && !IsDemo && !PawnIoDriver.IsInstalled())
        {
            // Драйвер уже удалён — снимать больше нечего.
            Log.Info("Драйвер датчиков, который ставили мы, уже удалён — снимаю флаг");
            record.SensorDriverInstalledByUs = false;
            // _record is assigned before saving because TrySave writes _record. StartAsync assigns
            // the same object again.
            _record = record;
            SaveRecord();
        }
        // An empty File means the record was never written, and the log says it is kept in memory.
        Log.Info($"Служебный файл: {(record.File.Length > 0 ? MachineStore.LogName(record.File) : "в памяти")} · " +
                 $"изменений: {Changes(record)} · прошлый тест: {record.LastTest?.Time.ToString("dd.MM HH:mm") ?? "нет"}");
        return record;
    }

    /// <summary>
    /// Counts the driver as one change plus each recorded entry, without removing duplicates.
    /// </summary>
    private static int Changes(MachineRecord r) =>
        (r.SensorDriverInstalledByUs ? 1 : 0) + r.Changes.Count;

    /// <summary>Учитывает её успешность для текста «Не вышло»: отказ записи не должен маскироваться под отказ Windows.</summary>
    private bool SaveRecord()
    {
        // The first result after ResetSaveResult is kept apart from the latest. For example, a
        // failed first save and a later good one leave _firstSaveOk false and _lastSaveOk true.
        bool result = TrySave();
        _lastSaveOk = result;
        if (!_saved) { _saved = true; _firstSaveOk = result; }
        return result;
    }

    /// <summary>Демо всегда «сохраняет».</summary>
    private bool TrySave()
    {
        // Returns true in demo mode and false without a store. Otherwise it saves and turns an
        // exception into a logged false.
        if (IsDemo) return true;             // запись не нужна, ничего не пишем
        if (_store == null) return false;    // предупреждение о «только чтение» уже видно
        try { _store.Save(_record); return true; }
        catch (Exception ex) { Log.Warn("Служебный файл не сохранён: " + ex.GetType().Name); return false; }
    }

    private void ResetSaveResult()
    {
        // Called at the start of a user action, so the save flags describe only that action.
        _saved = false;
        _lastSaveOk = _firstSaveOk = true;
    }

    /// <summary>Если первая запись этого хода осталась в памяти — честно скажем, что применилось только в сессии.</summary>
    private string FailureText(bool isNew, string usual)
    {
        // A new change whose first save failed gets the session-only text. Any failed last save
        // gets the partial text. Otherwise the usual failure text is used.
        if (isNew && !_firstSaveOk) return Loc.Get("Settings_SaveFailed");
        if (!_lastSaveOk) return Loc.Get("Settings_PartialSaveFailed");
        return usual;
    }

    private void BuildPages()
    {
        // Creates a new diagnostics page each time, so callers reopen the tab to show it.
        // _snapshot must already be set.
        _diagnostics = new DiagnosticsViewModel(
            Verdicts.Build(_snapshot!, _runTest, _runMemoryCheck),
            this, Notices(), Changes(), _quickPanel);
        _setup.SetMachine(_snapshot!.Machine, _snapshot.Memory);
        RefreshSetup();
    }

    private IReadOnlyList<Notice> Notices()
    {
        var notices = new List<Notice>();
        // Notices cover missing admin rights outside the demo, read-only mode, and missing sensors
        // when they could be enabled or reported.
        if (!IsDemo && !_env.IsAdmin)
            notices.Add(new Notice(Loc.Get("Notice_NotAdmin")));
        if (!_env.CanWrite)
            notices.Add(new Notice(Loc.Get("Notice_ReadOnly")));
        if (!SensorsAvailable && (IsDemo || _env.IsAdmin))
            notices.Add(CanEnableSensors()
                ? new Notice(Loc.Get("Notice_SensorsOff"), Loc.Get("Notice_EnableSensors"),
                    EnableSensorsCommand, Loc.Get("Notice_EnableSensorsHint"))
                : new Notice(Loc.Get("Notice_NoCpuSensor")));
        return notices;
    }

    /// <summary>
    /// Replaces any overlay shown, and its close action clears the slot.
    /// </summary>
    private void ShowMessage(string text) => Overlay = new MessageViewModel(text, () => Overlay = null);

    private void RefreshTabs()
    {
        // Marks the tab matching CurrentTab as selected, and passes readiness to every tab.
        foreach (var tab in Tabs) tab.SetState(tab.Index == CurrentTab, IsReady);
    }
}
