namespace Checkup.Core;

/// <summary>
/// Температура при простое.
/// </summary>
public sealed record IdleTemps(double? Cpu, double? Gpu, bool SensorsAvailable);
