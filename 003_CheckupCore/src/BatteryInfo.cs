namespace Checkup.Core;

/// <summary>Battery state. Desktops without one report <c>Present=false</c>.</summary>
public sealed record BatteryInfo(bool Present, long? DesignedMWh, long? FullMWh, long? Cycles);
