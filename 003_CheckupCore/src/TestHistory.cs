using System;
using System.Collections.Generic;

namespace Checkup.Core;

// Reads the stored stress-test entries: one source of truth
// for the UI and for the comparison with earlier runs.
public static class TestHistory
{
    // Only a result of the same test type serves as a reference.
    public static bool SameMode(TestRecord t, TestSource current) => t.Source == current;

    // Line for a test of the given type, or null when there's nothing to compare
    // (no entry, or an entry from another mode).
    public static string? For(TestRecord? t, TestSource current) =>
        t != null && SameMode(t, current) ? Describe(t) : null;

    public static string Describe(TestRecord t)
    {
        // Short phrases (temperature, clock, stop reason) joined into one display line.
        List<string> parts = [];

        // A GPU-only run shows no CPU figures, even if it recorded some.
        if (t.Source != TestSource.Gpu && t.CpuTemp is not null)
        {
            parts.Add(Loc.Format("Previous_Cpu", Math.Round(t.CpuTemp.Value)));
        }

        // CPU speed, displayed in GHz.
        if (t.Source != TestSource.Gpu && t.CpuClockMhz is { } mhz)
        {
            // For example, 4230 MHz shows as 4.2, with the decimal separator of Loc.Culture.
            parts.Add(Loc.Format("Previous_Clock", (mhz / 1000).ToString("0.0", Loc.Culture)));
        }

        // Stopped runs store no verdict, so they never show the autostop phrase; the stop note is
        // appended at the end instead.
        if (t.Verdict is TestVerdictKind.Autostop or TestVerdictKind.AutostopHeldClock)
        {
            parts.Add(Loc.Get("Previous_Autostop"));
        }

        // GPU temperature only for the modes that load the GPU.
        if (t.Source is TestSource.CpuGpu or TestSource.Gpu && t.GpuTemp is not null)
        {
            parts.Add(Loc.Format("Previous_Gpu", Math.Round(t.GpuTemp.Value)));
        }

        // The recording-only run is a monitoring run, not a stress test.
        if (t.Source == TestSource.RecordOnly)
        {
            parts.Add(Loc.Get("Previous_RecordOnly"));
        }

        // The stamp carries no year; 14:05 on 3 March reads 03.03 14:05.
        var stamp = $"{t.Time:dd.MM HH:mm}";
        // With nothing to show, for instance a GPU run without a GPU reading, only the timestamp
        // line remains.
        var line = parts.Count == 0
            ? Loc.Format("Previous_NoData", stamp)
            : Loc.Format("Previous_Line", stamp, string.Join(", ", parts));

        // A stopped run gets a note about when it was stopped.
        return t.Incomplete ? (line + ". " + IncompleteNote(t)) : line;
    }

    // Stop time as m:ss, or a note without time when none was recorded.
    public static string IncompleteNote(TestRecord t) =>
        t.StoppedAtSeconds is { } s
            ? Loc.Format("Previous_Incomplete", $"{s / 60}:{s % 60:00}")
            : Loc.Get("Previous_IncompleteNoTime");
}
