using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Checkup.App.Ui;
using Checkup.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Checkup.App.ViewModels;

/// <summary>
/// Стресс-тест: работает в фоне вкладки, пока она открыта. Показывает температуру в реальном
/// времени и честный вердикт. Пока тест идёт, его не выгрузить — иначе потеряется ход теста.
/// </summary>
public sealed partial class TestViewModel : ObservableObject
{
    private const int VerdictAfterSeconds = 60;
    private readonly StressRunner _runner;
    /// <summary>
    /// Once cancelled, the source stays cancelled. Stop and Abort both end this instance's run.
    /// </summary>
    private readonly CancellationTokenSource _cancel = new();
    private readonly TabViewModel _tab;
    private readonly Action<TestSample> _sampled;
    private readonly Action<TestOutcome> _finished;
    private readonly Action _newTest;
    private TimeSpan _elapsed;
    private StressStop? _stop;
    private int _alarmTicks;
    private readonly bool _atLimitByDesign;

    public TestViewModel(TestSource source, StressRunner runner, TimeSpan duration, TabViewModel tab,
        string? previous, string? powerLine, Action<TestSample> sampled, Action<TestOutcome> finished, Action newTest,
        bool cpuAtLimitByDesign = false, Action? repeat = null)
    {
        _repeat = repeat;
        Source = source;
        _atLimitByDesign = cpuAtLimitByDesign;
        Duration = duration;
        Previous = previous;
        PowerLine = powerLine;
        _runner = runner;
        _tab = tab;
        _sampled = sampled;
        _finished = finished;
        _newTest = newTest;

        _runner.Sampled += OnSampled;
        Refresh();
    }

    public TestSource Source { get; }
    public TimeSpan Duration { get; }
    public ObservableCollection<TestSample> Samples { get; } = new();

    /// <summary>Первый сбой стабильного теста, если был. Сравнимое с новым прогоном.</summary>
    public string? Previous { get; }
    public bool HasPrevious => Previous != null;

    /// <summary>На каком питании запущен тест. <c>null</c> — питание неизвестно.</summary>
    public string? PowerLine { get; }
    public bool HasPowerLine => PowerLine != null;

    /// <summary>Тмакс из заводского профиля процессора.</summary>
    public double TjMax => _runner.TjMax;
    /// <summary>До какой температуры автостоп стресс-теста доводит ЦП.</summary>
    public double AutostopMargin => _runner.AutostopMargin;

    /// <summary>
    /// Заголовок блока вердикта. Даже при ошибке теста это честное «идёт / закончился»,
    /// а не «Итог»: вердикта в любом случае не будет, а строка с текстом ошибки сидит рядом.
    /// </summary>
    public string VerdictTitle =>
        TestVerdicts.Title(IsRunning, _stop, _elapsed);

    [ObservableProperty]
    private TimeSpan? _dropMoment;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(VerdictTitle))]
    private bool _isRunning;

    [ObservableProperty] private bool _isAlarm;

    [ObservableProperty] private string _statusLine = "";
    [ObservableProperty] private Brush _statusDot = Palette.Bad;

    [ObservableProperty] private IReadOnlyList<Ui.Segment> _cpuValue = Array.Empty<Ui.Segment>();
    [ObservableProperty] private string _cpuStatus = "";
    [ObservableProperty] private Brush _cpuBrush = Palette.Line2;
    [ObservableProperty] private IReadOnlyList<Ui.Segment> _clockLine = Array.Empty<Ui.Segment>();

    [ObservableProperty] private IReadOnlyList<Ui.Segment> _gpuValue = Array.Empty<Ui.Segment>();
    [ObservableProperty] private string _gpuStatus = "";
    [ObservableProperty] private bool _gpuIdle = true;
    [ObservableProperty] private Brush _gpuBrush = Palette.Text;

    [ObservableProperty] private string _verdictText = "";
    [ObservableProperty] private Brush _verdictBrush = Palette.Muted;

    public async void Start()
    {
        IsRunning = true;
        Refresh();
        StressStop stop;
        try
        {
            stop = await _runner.RunAsync(_cancel.Token);
        }
        catch (Exception e)
        {
            // Сбой теста не должен глотаться молча: он объясняет, почему вердикта нет и почему
            // таймер внезапно пропал с тела теста.
            Log.Error("Стресс-тест: сбой", e);
            // A failed run is finished as User, so the tab still leaves the running state and
            // clears its timer.
            stop = StressStop.User;
        }
        Finish(stop);
    }

    [RelayCommand]
    private void Stop() => _cancel.Cancel();

    /// <summary>То же самое, что остановка: вкладка, на которой тест был брошен, всё равно работает.</summary>
    public void Abort() => _cancel.Cancel();

    /// <summary>Оставить результат, убрать только часы со вкладки.</summary>
    public void ResetTab() => _tab.SetTimer(null);

    [RelayCommand]
    private void New() => _newTest();

    private readonly Action? _repeat;

    /// <summary>Запустить ровно такой же тест ещё раз. Только когда прогон окончен.</summary>
    [RelayCommand]
    private void Repeat()
    {
        // Ignored while the run is still going.
        if (!IsRunning)
            _repeat?.Invoke();
    }

    private void OnSampled(TestSample sample, bool atLimit)
    {
        _elapsed = sample.Elapsed;
        Samples.Add(sample);
        _sampled(sample);

        DropMoment = Source != TestSource.Gpu
            ? TestMath.FrequencyDropMoment(Samples)
            : null;

        IsAlarm = Source == TestSource.RecordOnly && atLimit;
        if (IsAlarm)
        {
            // Каждую третью секунду: на каждую вряд ли выдержишь. Только на стресс-тесте:
            // два свистка за секунду на анализе — это уже пытка, а не предупреждение.
            if (_alarmTicks++ % 3 == 0) Sound.Alarm();
        }
        else _alarmTicks = 0;

        Refresh();
    }

    private void Finish(StressStop stop)
    {
        // Once unsubscribed, no later sample can reach this tab. The outcome below is built from
        // the samples held at this point.
        _runner.Sampled -= OnSampled;
        // The stop reason has to be stored before IsRunning turns false, so the title and status
        // read it when they refresh.
        _stop = stop;
        IsRunning = false;
        // The title also reads _stop and _elapsed, which are plain fields and raise nothing on
        // their own.
        OnPropertyChanged(nameof(VerdictTitle));
        IsAlarm = false;

        if (stop is StressStop.Autostop or StressStop.GpuAutostop) Sound.Alarm();

        var verdict = Verdict();
        Refresh();
        // The samples are copied to a new list before they are handed onward.
        _finished(new TestOutcome(stop, Samples.ToList(), verdict, TjMax, GpuVerdict()));
    }

    /// <summary>
    /// Что сказали CPU/стабильность: CPU-вердикт плюс заметка о вольностях с датчиком.
    /// </summary>
    private TestVerdict? Verdict() =>
        CpuVerdict() is { } inner ? TestVerdicts.WithSensorNote(inner, Samples) : null;

    private TestVerdict? CpuVerdict()
    {
        if (Source == TestSource.Gpu) return null;

        if (_stop is { } stop)
        {
            // Остановленный автостопом тест состоялся (мы сами остановили: упёрся либо догрелся).
            if (stop is not (StressStop.Autostop or StressStop.SensorLost) && Samples.Count < VerdictAfterSeconds)
                return null;
            return TestVerdicts.Evaluate(Samples, TjMax, stop, _atLimitByDesign);
        }

        // Во время теста — честное «ещё нет».
        if (Samples.Count < VerdictAfterSeconds) return null;
        // While running, the samples are judged as if the run had ended normally, without the
        // by-design limit allowance.
        return TestVerdicts.Evaluate(Samples, TjMax, StressStop.Completed, false);
    }

    /// <summary>GPU — свой вердикт; <c>null</c> там, где видеокарту не трогали.</summary>
    private TestVerdict? GpuVerdict()
    {
        // A BuiltIn or RecordOnly run never gets a GPU verdict. A Gpu run gets only this one, because
        // CpuVerdict returns null for it.
        if (Source is not (TestSource.CpuGpu or TestSource.Gpu)) return null;

        var stop = _stop ?? StressStop.Completed;
        var loadFailed = _runner.LoadFailed;

        // GPU — короткий тест: закончился иль упал — результат есть; иначе ждём минуту, как и CPU.
        if (stop != StressStop.GpuAutostop && !loadFailed && Samples.Count < VerdictAfterSeconds) return null;
        return GpuVerdicts.Evaluate(Samples, stop, loadFailed);
    }

    /// <summary>Всё, что на вкладке меняется от такта.</summary>
    private void Refresh()
    {
        if (IsRunning)
        {
            // Progress fraction: 90 s of a 5-minute run gives 0.3.
            _tab.SetTimer(_elapsed / Duration, Clock(_elapsed));
            StatusLine = Loc.Format(Source == TestSource.RecordOnly ? "Test_RecordOnly" : "Test_Running", Clock(_elapsed), Clock(Duration));
            StatusDot = Palette.Bad;
        }
        else
        {
            _tab.SetTimer(null);
            StatusLine = _stop switch
            {
                StressStop.Autostop => Loc.Get("Test_Autostopped"),
                StressStop.GpuAutostop => Loc.Get("Test_GpuAutostopped"),
                StressStop.SensorLost => Loc.Get("Test_SensorLost"),
                StressStop.User => Loc.Get("Test_Stopped"),
                StressStop.Completed => Loc.Get("Test_Done"),
                _ => "",
            };
            StatusDot = _stop is StressStop.Autostop or StressStop.GpuAutostop or StressStop.SensorLost ? Palette.Bad : Palette.Teal;
        }

        var last = Samples.Count > 0 ? Samples[^1] : null;

        var cpuTemp = last?.CpuTemp;
        var tjMax = TjMax;
        // The CPU counts as hot within 10° of Tmax: with Tmax at 100, from 90° up. With no sample
        // it is never hot.
        var hot = cpuTemp is { } ct && ct >= tjMax - 10;
        CpuBrush = hot ? Palette.Bad : Palette.Line2;
        CpuStatus = Loc.Get(hot ? "Test_CpuAtLimit"
            : Source == TestSource.Gpu ? "Test_CpuIdle" : "Test_CpuUnderLoad");
        CpuValue = new Ui.Segment[]
        {
            new(cpuTemp is { } c ? $"{c:0}°" : "—", null, null, hot ? Palette.Bad : Palette.Text),
            new(" " + Loc.Format("Test_OfLimit", Math.Round(tjMax)), 16, FontWeights.Bold, Palette.Muted),
        };
        var maxClock = TestMath.PeakClock(Samples);
        // The clock is flagged when it is 15% or more below the peak: with a 4800 MHz peak, 4080
        // MHz counts as low. The first check avoids dividing by a zero peak when there are no
        // samples.
        var lowClock = maxClock > 0 && last?.CpuClockMhz is { } mhz && 1 - mhz / maxClock >= .15;
        ClockLine = new Ui.Segment[]
        {
            new(Loc.Get("Test_ClockPrefix"), null, null, null),
            new(Ghz(last?.CpuClockMhz), null, FontWeights.ExtraBold, lowClock ? Palette.Bad : Palette.Text),
            new(Loc.Format("Test_ClockSuffix", Ghz(maxClock), $"{last?.CpuLoad ?? 0:0}"), null, null, null),
        };

        // Загрузка 0% — это не битый датчик, а простаивающая карта, и назвать её так честнее.
        var gpuLoad = last?.GpuLoad;
        // Below 20% load counts as idle. No sample also counts as idle.
        GpuIdle = (gpuLoad ?? 0) < 20;
        var gpuHot = last is { GpuTemp: { } gt } && gt >= GpuVerdicts.Hot;
        GpuStatus = Loc.Get(gpuHot ? "Test_GpuHot" : GpuIdle ? "Test_GpuIdle" : "Test_GpuLoaded");
        GpuBrush = gpuHot ? Palette.Bad : Palette.Muted;
        GpuValue = new Ui.Segment[]
        {
            new(last?.GpuTemp is { } g ? $"{g:0}°" : "—", null, null, gpuHot ? Palette.Bad : Palette.Text),
            new(" " + Loc.Format("Test_GpuLoad", $"{last?.GpuLoad ?? 0:0}"), 16, FontWeights.Bold, Palette.Muted),
        };

        var verdict = Verdict();
        var gpuVerdict = GpuVerdict();

        // The placeholder depends on the stop: while running it is "collecting", after User or
        // GpuAutostop it is "too short", otherwise "no verdict".
        var placeholder = _stop switch
        {
            null => "Test_Collecting",
            StressStop.User or StressStop.GpuAutostop => "Test_TooShort",
            _ => "Test_NoVerdict",
        };
        // Gpu shows only the GPU line. Other sources show the CPU line, then the GPU line
        // when one exists.
        VerdictText = Source == TestSource.Gpu
            ? gpuVerdict?.Text ?? Loc.Get(placeholder)
            : gpuVerdict != null ? (verdict?.Text ?? Loc.Get(placeholder)) + "\n" + gpuVerdict.Text : verdict?.Text ?? Loc.Get(placeholder);
        // Мерит самое плохое: остальное на экране читают по нему.
        var worst = new[] { verdict, gpuVerdict }.OfType<TestVerdict>()
            .OrderBy(v => v.Status switch { Status.Problem => 0, Status.Warning => 1, _ => 2 })
            .FirstOrDefault();
        // With no verdict on either side, the brush stays muted.
        VerdictBrush = worst == null ? Palette.Muted : Palette.ForStatus(worst.Status);
    }

    /// <summary>Только прибор — день с условными часами не встречается никогда.</summary>
    private static string Clock(TimeSpan t) => $"{(int)t.TotalMinutes:00}:{t.Seconds:00}";

    /// <summary>Только прибор. Частота без замера на отчёте превращается в дефис.</summary>
    private static string Ghz(double? mhz) => mhz is { } m ? (m / 1000).ToString("0.0", Loc.Culture) : "—";
}
