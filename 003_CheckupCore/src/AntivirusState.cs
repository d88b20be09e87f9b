namespace Checkup.Core;

/// <summary>
/// Example: 0x61100 &gt;&gt; 12 is 0x61, whose low nibble is 1, so it counts as enabled. Null is
/// never enabled.
/// </summary>
public static class AntivirusState
{
    /// <summary>
    /// Старшая половина второго байта productState: 1 — защита включена.
    /// </summary>
    public static bool IsEnabled(long? productState) =>
        productState is { } state && (state >> 12 & 0xF) == 0x1;
}
