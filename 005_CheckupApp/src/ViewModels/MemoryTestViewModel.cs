using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Checkup.App.Ui;
using Checkup.Core;

namespace Checkup.App.ViewModels;

/// The memory test page: where it stands, what it has found, the verdict and the actions.
public sealed partial class MemoryTestViewModel : ObservableObject
{
    private readonly IMemoryTest _test;
    private readonly TimeSpan _duration;
    private readonly TabViewModel _tab;
    private readonly Action<MemoryCheck> _finished;
    private readonly Action _newTest;
    private readonly MemoryWatchdog _watchdog;
    private readonly CancellationTokenSource _cancel = new();
    private MemoryCheck _last;
    private bool _stopped;

    public MemoryTestViewModel(
        IMemoryTest test,
        TimeSpan duration,
        TabViewModel tab,
        Action<MemoryCheck> finished,
        Action newTest,
        MemoryWatchdog watchdog)
    {
        _watchdog = watchdog ?? throw new ArgumentNullException(nameof(watchdog));
        _test = test;
        _duration = duration;
        _tab = tab;
        _finished = finished;
        _newTest = newTest;
        // This check has no errors, no passes and no elapsed time, so the page has sizes to show
        // before the first report.
        _last = new MemoryCheck(test.TestedBytes, test.TotalBytes, 0, 0, TimeSpan.Zero, false, MemoryStopCause.None);

        Refresh();
    }

    /// Shown above the verdict: while the test runs the result is still preliminary.
    public string VerdictTitle => Loc.Get(IsRunning ? "Test_Preliminary" : "Test_Final");

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(VerdictTitle))]
    private bool _isRunning;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DoneWidth), nameof(RestWidth))]
    private double _progress;

    /// Star widths for the two segments of the progress bar, sized to the elapsed fraction.
    public GridLength DoneWidth => new(Progress, GridUnitType.Star);
    /// <summary>
    /// The two widths always add up to 1, e.g. 0.25 and 0.75.
    /// </summary>
    public GridLength RestWidth => new(1 - Progress, GridUnitType.Star);

    [ObservableProperty]
    private string _statusLine = "";
    [ObservableProperty]
    private Brush _statusDot = Palette.Bad;
    [ObservableProperty]
    private IReadOnlyList<Segment> _errorsValue = [];
    [ObservableProperty]
    private string _checkedLine = "";
    [ObservableProperty]
    private string _verdictText = "";
    [ObservableProperty]
    private Brush _verdictBrush = Palette.Muted;

    /// Runs the sweeps until the time is up or the test is stopped. Progress arrives through
    /// the `Progress<T>`, so the display updates as the test goes.
    public async void Start()
    {
        MemoryCheck result;

        // IsRunning must be set before any progress arrives, because Refresh uses it to choose
        // between the running and the finished display.
        IsRunning = true;

        try
        {
            await _watchdog.CoolLonger();
            // On heat or a silent sensor the watchdog cancels the sweep, which then returns what
            // it has checked so far.
            _watchdog.Start(_cancel.Cancel);
            // Progress<T> posts reports to the synchronization context it captures here, so
            // OnProgress runs on the thread that called Start.
            var progress = new Progress<MemoryCheck>(OnProgress);
            result = await _test.RunAsync(_duration, progress, _cancel.Token);
            if (_watchdog.Cause != MemoryStopCause.None)
                result = result with { Cause = _watchdog.Cause, CauseTemp = _watchdog.StopTemp, CauseLimit = _watchdog.Limit };
        }
        catch (OperationCanceledException)
        {
            // On cancellation no property is updated and _finished is not called.
            return;
        }
        catch (Exception exception)
        {
            // The sweep ended early: what it found so far stands, with no error or cause added.
            result = _last with { Stopped = true };
            StatusLine = Loc.Format("Mem_FailedNote");
            StatusDot = Palette.Bad;
            VerdictText = Loc.Get("Mem_Stopped") + " " + exception.Message;
            VerdictBrush = Palette.Bad;
            ErrorsValue = new Segment[] { new(result.Errors.ToString(Loc.Culture), null, null, Palette.Bad) };
            IsRunning = false;
            _tab.SetTimer(null, null);
            _watchdog.OnStop();
            _finished(result);
            return;
        }
        // The tester is this view model's (MainViewModel hands it over): the memory it holds goes back now.
        finally { _test.Dispose(); }

        // _last must hold the result, and IsRunning must be false, before Refresh runs. Refresh
        // then draws the final state: a full bar, no tab timer and the final title.
        _last = result;
        IsRunning = false;
        Refresh();
        _tab.SetTimer(null, null);
        _watchdog.OnStop();
        _finished(result);
    }

    /// Cancels the running test.
    public void Abort()
    {
        _cancel.Cancel();
    }

    /// Removes the running test's timer from the tab.
    public void ResetTab()
    {
        _tab.SetTimer(null, null);
    }

    [RelayCommand]
    private void Stop()
    {
        // Stop and Abort cancel the same token; only Stop marks the run as stopped by the user.
        _stopped = true;
        _cancel.Cancel();
    }

    [RelayCommand]
    private void New()
    {
        _newTest();
    }

    private void OnProgress(MemoryCheck check)
    {
        _last = check;
        Refresh();
    }

    /// Reads the current state into the display properties.
    private void Refresh()
    {
        var check = _last;
        var runningAtCheck = IsRunning;

        // 2:30 of a 10:00 run gives 0.25. The clamp stops a late report past the duration at 1.
        Progress = runningAtCheck ? Math.Clamp(check.Elapsed / _duration, 0, 1) : 1;

        if (runningAtCheck)
        {
            _tab.SetTimer(Progress, Clock(check.Elapsed));
            StatusLine = Loc.Format("Mem_Running", Clock(check.Elapsed), Clock(_duration));
            StatusDot = Palette.Bad; // the dot is red while the test is on
        }
        else
        {
            _tab.SetTimer(null, null);

            var statusLineKey = check.Cause switch
            {
                MemoryStopCause.Overheat => "Mem_StoppedHot",
                MemoryStopCause.SensorLost => "Mem_StoppedSensor",
                _ => _stopped ? "Mem_Stopped" : "Mem_Done",
            };
            StatusLine = Loc.Get(statusLineKey);
            // The dot is teal only when there are no errors and no stop cause.
            StatusDot = check.HasErrors || check.Cause != MemoryStopCause.None ? Palette.Bad : Palette.Teal;
        }

        // Errors, with the label in a smaller grey face after the number.
        var label = Plural.Format(check.Errors, Loc.Get("Mem_ErrorsUnit"));
        // Only the text after the first space of the label is kept, e.g. "3 errors" gives "
        // errors". With no space, IndexOf returns -1 and the whole label is kept.
        ErrorsValue =
        [
            new(
                check.Errors.ToString(Loc.Culture),
                null,
                null,
                check.HasErrors ? Palette.Bad : Palette.Text
            ),
            new(
                " " + label[(label.IndexOf(' ') + 1)..],
                20,
                FontWeights.Bold,
                Palette.Muted
            ),
        ];

        CheckedLine = Loc.Format("Mem_Checked", Names.Size(check.TestedBytes), Names.Size(check.TotalBytes))
            + " · " + Plural.Format(check.Passes, Loc.Get("Mem_Passes"));

        // The result so far is shown even if the test was stopped early, but it is not
        // called a verdict before a pass has completed. An error is decided.
        if (check.HasErrors)
        {
            VerdictText = Loc.Get("Mem_Bad") + " " + Loc.Get("Mem_Note");
            VerdictBrush = Palette.Bad;
        }
        else if (IsRunning || (check.Passes == 0 && !_stopped && check.Cause == MemoryStopCause.None))
        {
            VerdictText = Loc.Get("Mem_SoFar");
            VerdictBrush = Palette.Muted;
        }
        else if (check.Cause != MemoryStopCause.None)
        {
            // Both the temperature and the limit are needed. Otherwise the sensor message is
            // shown. The "0" format rounds, e.g. 84.6 gives "85".
            VerdictText = check.Cause == MemoryStopCause.Overheat && check.CauseTemp is { } temp && check.CauseLimit is { } limit
                ? Loc.Format("Mem_StoppedHotVerdict", temp.ToString("0", Loc.Culture), limit.ToString("0", Loc.Culture))
                : Loc.Get("Mem_StoppedSensorVerdict");
            VerdictBrush = Palette.Bad;
        }
        else
        {
            VerdictText = _stopped
                ? Loc.Get("Mem_StoppedEarly")
                : Loc.Format("Mem_Ok", Names.Size(check.TestedBytes), Names.Size(check.TotalBytes));
            VerdictBrush = _stopped ? Palette.Muted : Palette.Teal;
        }
    }

    /// `MM:SS`.
    private static string Clock(TimeSpan t) => $"{(int)t.TotalMinutes:00}:{t.Seconds:00}";
}
