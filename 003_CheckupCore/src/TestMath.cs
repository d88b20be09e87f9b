using System;
using System.Collections.Generic;
using System.Linq;

namespace Checkup.Core;

/// <summary>
/// Pure arithmetic over the samples of a heat run: the steady-state read of its tail, a
/// temperature held frozen under load, and the moment the clock drops under peak. Kept free
/// of hardware access and files.
/// </summary>
public static class TestMath
{
    /// <summary>How long the tail of each heat run is read over.</summary>
    static readonly TimeSpan SteadyWindow = TimeSpan.FromSeconds(60);

    /// <summary>Length of the peak read.</summary>
    static readonly TimeSpan PeakWindow = TimeSpan.FromSeconds(20);

    /// <summary>Below this cpu load a frozen-temperature run is broken off.</summary>
    const double LoadedPct = 90;

    /// <summary>Seconds a loaded temperature must hold still to count as frozen.</summary>
    public const double FrozenSeconds = 40;

    /// <summary>Readings averaged before a sag is believed.</summary>
    const int AverageWindow = 10;

    /// <summary>The fraction of peak the rolling clock must fall under to call it a drop.</summary>
    const double DropThreshold = 0.9;

    /// <summary>The median of the last minute's values; no value or no sample means no read.</summary>
    public static double? Steady(IReadOnlyList<TestSample> samples, Func<TestSample, double?> value)
    {
        if (samples.Count == 0) return null;
        var from = samples[^1].Elapsed - SteadyWindow;
        // Strictly after, so a sample exactly 60 s before the last one is left out: with the last
        // at 300 s, one at 240 s is dropped. Samples whose value is null are dropped too.
        var tail = samples.Where(s => s.Elapsed > from).Select(value).OfType<double>().OrderBy(v => v).ToArray();
        if (tail.Length == 0) return null;
        var mid = tail.Length / 2;
        // An odd count takes the middle value; an even count averages the two middle ones, so 1,
        // 2, 3, 4 gives 2.5.
        return tail.Length % 2 == 1 ? tail[mid] : (tail[mid - 1] + tail[mid]) / 2;
    }

    /// <summary>
    /// How long the cpu, under load, kept reporting exactly the same temperature. Only read
    /// when the sensor reports a fractional temperature at some point, since a sensor that
    /// reports whole degrees holds still on its own. A reading under load breaks a run, a
    /// sample without a temperature is skipped, and a sample without a load counts as loaded.
    /// The longest run decides, and only one of at least <see cref="FrozenSeconds"/> is reported.
    /// </summary>
    public static int? FrozenCpuSeconds(IReadOnlyList<TestSample> samples)
    {
        if (!samples.Any(s => s.CpuTemp is double t && t != Math.Floor(t))) return null;
        double longest = 0;
        double? degree = null;
        TimeSpan start = default, last = default;
        foreach (var s in samples)
        {
            // A null load does not match the pattern, so a sample without a load counts as loaded
            // and keeps the run.
            if (s.CpuLoad is < LoadedPct) { degree = null; continue; }
            // Skipping leaves both the run and its end time untouched.
            if (s.CpuTemp is not double t) continue;
            // A null degree always differs from t, so the first temperature after a break starts a
            // new run at zero length.
            if (degree != t) { degree = t; start = s.Elapsed; }
            last = s.Elapsed;
            longest = Math.Max(longest, (last - start).TotalSeconds);
        }
        return longest >= FrozenSeconds ? (int)Math.Round(longest) : null;
    }

    /// <summary>The highest clock any sample reached.</summary>
    public static double? PeakClock(IEnumerable<TestSample> samples) =>
        samples.Where(s => s.CpuClockMhz != null).Select(s => s.CpuClockMhz!.Value).ToList() is var clocks && clocks.Count != 0
            ? clocks.Max() : null;

    /// <summary>
    /// The elapsed time the rolling clock first fell clearly under peak, or null when it never
    /// did - which is what a still-steady clock is. Runs that never measured a peak have
    /// nothing to compare against.
    /// </summary>
    public static TimeSpan? FrequencyDropMoment(IReadOnlyList<TestSample> samples)
    {
        if (PeakClock(samples) is not { } peak) return null;
        var window = new Queue<double>();
        double sum = 0;
        foreach (var s in samples)
        {
            // Samples without a clock never enter the window, so the average is over the last ten
            // clock readings, not the last ten samples.
            if (s.CpuClockMhz is not double mhz) continue;
            window.Enqueue(mhz);
            sum += mhz;
            if (window.Count > AverageWindow) sum -= window.Dequeue();
            // No drop is called until ten readings are in. With a peak of 4000 MHz, the average
            // must fall under 3600.
            if (window.Count == AverageWindow && sum / AverageWindow < DropThreshold * peak)
                return s.Elapsed;
        }
        return null;
    }
}
