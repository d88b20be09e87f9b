using Checkup.Core;

namespace Checkup.Hardware.Demo;

/// <summary>
/// Демо-прогон памяти: прогоны идут как в реальном тесте,
/// bad всегда 0 — сценарий «память исправна».
/// </summary>
public sealed class DemoMemoryTest : IMemoryTest
{
    public long TestedBytes => 5_905_580_032;

    public long TotalBytes => 8L << 30;

    public async Task<MemoryCheck> RunAsync(
        TimeSpan duration, IProgress<MemoryCheck> progress, CancellationToken cancel)
    {
        var shown = TimeSpan.Zero;
        var passes = 0;
        try
        {
            // A zero or negative duration returns at once with zero passes.
            while (shown < duration)
            {
                // Each 250 ms of real time counts as 2 s of test time, so 60 s finishes in about
                // 7.5 s with 30 passes.
                await Task.Delay(250, cancel);
                shown += TimeSpan.FromSeconds(2);
                passes++;
                progress.Report(new MemoryCheck(
                    TestedBytes, TotalBytes, passes, 0, shown, false, MemoryStopCause.None));
            }

            return new MemoryCheck(
                TestedBytes, TotalBytes, passes, 0, shown, false, MemoryStopCause.None);
        }
        catch (OperationCanceledException)
        {
            // On cancellation the progress so far is returned with the cancelled flag set; the
            // stop cause stays None.
            return new MemoryCheck(
                TestedBytes, TotalBytes, passes, 0, shown, true, MemoryStopCause.None);
        }
    }

    public void Dispose()
    {
    }
}
