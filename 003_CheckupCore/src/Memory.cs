namespace Checkup.Core;

/// <summary>One installed memory stick. Null fields were unreadable or unreported.</summary>
public sealed record MemoryStick(
    string? Bank, string? Locator, long Bytes,
    int? RatedMhz, int? ActualMhz, string? Type);

/// <summary>Installed sticks and total motherboard slots.</summary>
public sealed record MemoryLayout(IReadOnlyList<MemoryStick> Sticks, int? Slots);
