/*
 * Carries one CPU snapshot; temperature, TjMax and clock each travel with the sensor or source
 * name they came from.
 */
using Checkup.Core;
using LibreHardwareMonitor.Hardware;

namespace Checkup.Hardware;

public sealed record CpuReading(string Name,
                                float? TempC, string? TempSensor,
                                float? TjMaxC, string? TjMaxSource,
                                float? ClockMhz, string? ClockSensor,
                                float? LoadPct, float? PowerW,
                                bool TjMaxMeasured = false);
