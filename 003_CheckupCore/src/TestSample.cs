using System;

namespace Checkup.Core;

// One point of the stress test. CPU and GPU are read differently, so
// the values are nullable: the absence of a metric is not the same as zero.
public sealed record TestSample(
    TimeSpan Elapsed,
    double? CpuTemp,
    double? CpuClockMhz,
    double? CpuLoad,
    // Package power draw; not every sample has it.
    double? CpuPowerW,
    double? GpuTemp,
    double? GpuLoad);
