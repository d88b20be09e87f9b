namespace Checkup.Core;

/// <summary>One GPU as Windows reports it. VRAM is null when it can't be read.</summary>
public sealed record GpuInfo(string Name, long? VramBytes, bool Integrated);

/// <summary>Recent crash evidence: blue screens, unexpected shutdowns and minidump count.</summary>
public sealed record CrashHistory(
    IReadOnlyList<BlueScreen> BlueScreens,
    IReadOnlyList<DateTime> UnexpectedShutdowns,
    int Minidumps);

/// <summary>One blue screen event, with its stop code when present.</summary>
public sealed record BlueScreen(DateTime Time, uint? Code);
