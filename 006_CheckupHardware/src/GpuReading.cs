/*
 * Carries one GPU's name, vendor and optional temperature and load.
 */
using Checkup.Core;

namespace Checkup.Hardware;

public sealed record GpuReading(string Name, string Vendor, float? TempC, float? LoadPct);
