using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Checkup.Core;
using Checkup.App.Ui;

namespace Checkup.App.ViewModels;

/// <summary>
/// What the screen shows before and while a stress test runs: the machine's parts, what blocks the test or hints at it,
/// the chosen mode and length with its steps, and the live readings.
/// </summary>
public sealed partial class StressSetupViewModel : ObservableObject
{
    private MainViewModel _main;

    /// <summary>
    /// Every property derived from Source is listed here; one left out would not refresh when the
    /// user picks another mode.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(StartText), nameof(Steps), nameof(IsBuiltin), nameof(IsGpu), nameof(IsCpuGpu), nameof(IsMemory), nameof(Subtitle), nameof(Block), nameof(HasBlock), nameof(CanStart), nameof(Hint), nameof(HasHint), nameof(Previous), nameof(HasPrevious))]
    private TestSource _source;
    /// <summary>
    /// Keep this at 3, 5 or 10; any other value leaves no length button checked.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(StartText), nameof(Steps), nameof(Is3), nameof(Is5), nameof(Is10))]
    private int _minutes = 5;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNowStatus))] private string _nowStatus = "";

    /// <summary>How long a span of readings the live graphs keep.</summary>
    public static readonly TimeSpan LiveWindow = TimeSpan.FromMinutes(2);

    [ObservableProperty] private double _liveTjMax = StressRunner.DefaultTjMax, _liveMargin = AutostopGuard.DefaultMargin;
    [ObservableProperty] private string _nowCpu = Loc.Get("NA"), _nowGpu = Loc.Get("NA");
    [ObservableProperty] private bool _hasNowCpu, _hasNowGpu;

    /// <summary>The readings the live graphs show.</summary>
    public ObservableCollection<TestSample> Live { get; } = new();

    [ObservableProperty] private string _cpuName = "", _gpuName = "", _cpuGpuName = "", _ramName = "";
    [ObservableProperty] private string? _cpuFull, _gpuFull;

    private Notice? _sensorBlock, _sensorHint;
    private string? _previous;
    private TestRecord? _last;

    public StressSetupViewModel(MainViewModel main) => _main = main;

    public bool HasNowStatus => NowStatus.Length > 0;

    /// <summary>
    /// Only the graphics test leaves the processor unloaded, so a sensor block never stops it,
    /// while the memory test is stopped.
    /// </summary>
    private bool LoadsCpu => Source is TestSource.BuiltIn or TestSource.CpuGpu or TestSource.Memory;

    public Notice? Block => LoadsCpu ? _sensorBlock : null;

    public Notice? Hint => IsMemory ? null : _sensorHint;

    /// <summary>
    /// Apply always nulls one of _last and _previous, so whichever Update ran last decides. A
    /// record is formatted per mode, so its text follows the selection, while fixed text does not.
    /// </summary>
    public string? Previous => IsMemory ? null : _last != null ? TestHistory.For(_last, Source) : _previous;

    public bool HasBlock => Block != null;

    public bool HasHint => Hint != null;

    /// <summary>
    /// Only a block stops the start; a hint is shown but never prevents it.
    /// </summary>
    public bool CanStart => Block == null;

    public bool HasPrevious => Previous != null;

    /// <param name="block">Why the test cannot start, or <c>null</c>.</param>
    /// <param name="hint">A note to show beside the test, or <c>null</c>.</param>
    /// <param name="last">The machine's last recorded test results, or <c>null</c>.</param>
    public void Update(Notice? block, Notice? hint, TestRecord? last) => Apply(block, hint, null, last);

    /// <param name="block">Why the test cannot start, or <c>null</c>.</param>
    /// <param name="hint">A note to show beside the test, or <c>null</c>.</param>
    /// <param name="previous">The previous result as text, or <c>null</c>.</param>
    public void Update(Notice? block, Notice? hint, string? previous) => Apply(block, hint, previous, null);

    /// <summary>
    /// All four are replaced on every call, so anything not passed is cleared. The fields are set
    /// before any notification so handlers read the new values.
    /// </summary>
    private void Apply(Notice? block, Notice? hint, string? previous, TestRecord? last)
    {
        _last = last;
        _sensorBlock = block;
        _sensorHint = hint;
        _previous = previous;
        // These are computed from plain fields, so the generated notifications never fire for
        // them.
        OnPropertyChanged(nameof(Block));
        OnPropertyChanged(nameof(HasBlock));
        OnPropertyChanged(nameof(CanStart));
        OnPropertyChanged(nameof(Hint));
        OnPropertyChanged(nameof(HasHint));
        OnPropertyChanged(nameof(Previous));
        OnPropertyChanged(nameof(HasPrevious));
    }

    /// <summary>Fills in the names shown for each test mode: the short name of every part it loads, the full names,
    /// and the memory's.</summary>
    public void SetMachine(MachineInfo machine, MemoryLayout? memory)
    {
        var na = Loc.Get("NA");
        CpuName = machine.Cpu != null ? Names.ShortCpu(machine.Cpu) : na;
        CpuFull = machine.Cpu?.Trim();
        GpuName = MachineSummary.StressGpu(machine) ?? na;
        var main = MachineSummary.MainGpu(machine);
        // Without a main graphics card this mode names only the processor. It relies on CpuName
        // being set above.
        CpuGpuName = main == null ? CpuName : CpuName + " + " + MachineSummary.ShortGpu(main.Name);
        // With more than one card, a second line says which one the test uses.
        GpuFull = main == null ? null : machine.Gpus.Count > 1 ? main.Name + "\n" + Loc.Get("Stress_GpuPicked") : main.Name;
        RamName = MachineSummary.RamText(machine.RamBytes, memory) ?? na;
    }

    /// <summary>Empties the live readings and clears the setup screen's live line ahead of a run, so a test made before is not shown.</summary>
    public void StartLive(double tjMax, double margin)
    {
        // Old readings are dropped before the new limits are set, so the graphs never draw old
        // samples against new limits.
        Live.Clear();
        LiveTjMax = tjMax;
        LiveMargin = margin;
        NowStatus = "";
        NowCpu = NowGpu = Loc.Get("NA");
        HasNowCpu = HasNowGpu = false;
    }

    /// <summary>
    /// One live reading: the graphs keep the last <see cref="LiveWindow"/> of readings, the "now"
    /// line shows this one.
    /// </summary>
    public void AddLive(TestSample sample)
    {
        Live.Add(sample);
        while (sample.Elapsed - Live[0].Elapsed > LiveWindow) Live.RemoveAt(0);
        NowCpu = Degrees(sample.CpuTemp);
        NowGpu = Degrees(sample.GpuTemp);
        HasNowCpu = sample.CpuTemp != null;
        HasNowGpu = sample.GpuTemp != null;
    }

    /// <summary>
    /// Math.Round rounds halves to even, so 86.5 shows as 86 and 87.5 as 88.
    /// </summary>
    private static string Degrees(double? t) => t is double v ? Loc.Format("Chart_CpuPoint", Math.Round(v)) : Loc.Get("NA");

    // The radio bindings: this is the logic behind each (a RadioButton's IsChecked needs a bool, and writing false
    // changes nothing, so only turning a choice on moves the selection).

    public bool IsBuiltin { get => Source == TestSource.BuiltIn; set { if (value) Source = TestSource.BuiltIn; } }
    public bool IsGpu { get => Source == TestSource.Gpu; set { if (value) Source = TestSource.Gpu; } }
    public bool IsCpuGpu { get => Source == TestSource.CpuGpu; set { if (value) Source = TestSource.CpuGpu; } }
    public bool IsMemory { get => Source == TestSource.Memory; set { if (value) Source = TestSource.Memory; } }

    public bool Is3 { get => Minutes == 3; set { if (value) Minutes = 3; } }
    public bool Is5 { get => Minutes == 5; set { if (value) Minutes = 5; } }
    public bool Is10 { get => Minutes == 10; set { if (value) Minutes = 10; } }

    /// <summary>Button labels per length.</summary>
    public string Min3 => Loc.Format("Stress_Minutes", 3);
    public string Min5 => Loc.Format("Stress_Minutes", 5);
    public string Min10 => Loc.Format("Stress_Minutes", 10);

    public string Subtitle => Loc.Get(IsMemory ? "Stress_SubtitleMemory" : "Stress_Subtitle");

    public string StartText => Loc.Format(IsMemory ? "Stress_StartMemory" : "Stress_Start", Minutes);

    /// <summary>What the test does, in three lines with an icon each, for the chosen length and kind of test.</summary>
    public IReadOnlyList<SetupStep> Steps
    {
        get
        {
            var time = Plural.Format(Minutes, Loc.Get("Plural_Minute"));
            // The default case covers both the built-in and the processor-plus-graphics tests.
            return Source switch
            {
                TestSource.Memory =>
                [
                    new(Icons.Clock, Loc.Format("Stress_StepTimeMemory", time)),
                    new(Icons.Memory, Loc.Get("Stress_StepSlowMemory")),
                    new(Icons.Shield, Loc.Get("Stress_StepSafeMemory")),
                ],
                TestSource.Gpu =>
                [
                    new(Icons.Clock, Loc.Format("Stress_StepTimeGpu", time)),
                    new(Icons.Sound, Loc.Get("Stress_StepNoise")),
                    new(Icons.Shield, Loc.Get("Stress_StepSafeGpu")),
                ],
                _ =>
                [
                    new(Icons.Clock, Loc.Format(IsCpuGpu ? "Stress_StepTimeCpuGpu" : "Stress_StepTime", time)),
                    new(Icons.Sound, Loc.Get("Stress_StepNoise")),
                    new(Icons.Shield, Loc.Get(IsCpuGpu ? "Stress_StepSafeCpuGpu" : "Stress_StepSafe")),
                ],
            };
        }
    }

    /// <summary>
    /// A Task-returning method gets an async command, which by default cannot be run again while a
    /// start is still pending.
    /// </summary>
    [RelayCommand]
    private Task Start() => _main.StartTestAsync(Source, Minutes);
}
