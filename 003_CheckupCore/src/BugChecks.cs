using System.Globalization;
using System.Text.RegularExpressions;

namespace Checkup.Core;

/// <summary>Известный код синего экрана; понятное описание — <c>BugCheck_{Name}</c> в строках.</summary>
public sealed record BugCheck(uint Code, string Name);

/// <summary>Коды синих экранов, которые объясняем человеку.</summary>
public static class BugChecks
{
    public static readonly IReadOnlyList<BugCheck> All =
    [
        new(0x0A, "IRQL_NOT_LESS_OR_EQUAL"),
        new(0x1A, "MEMORY_MANAGEMENT"),
        new(0x1E, "KMODE_EXCEPTION_NOT_HANDLED"),
        new(0x3B, "SYSTEM_SERVICE_EXCEPTION"),
        new(0x50, "PAGE_FAULT_IN_NONPAGED_AREA"),
        new(0x7A, "KERNEL_DATA_INPAGE_ERROR"),
        new(0x7E, "SYSTEM_THREAD_EXCEPTION_NOT_HANDLED"),
        new(0x7F, "UNEXPECTED_KERNEL_MODE_TRAP"),
        new(0x8E, "KERNEL_MODE_EXCEPTION_NOT_HANDLED"),
        new(0x9F, "DRIVER_POWER_STATE_FAILURE"),
        new(0xD1, "DRIVER_IRQL_NOT_LESS_OR_EQUAL"),
        new(0xEF, "CRITICAL_PROCESS_DIED"),
        new(0x101, "CLOCK_WATCHDOG_TIMEOUT"),
        new(0x116, "VIDEO_TDR_FAILURE"),
        new(0x124, "WHEA_UNCORRECTABLE_ERROR"),
        new(0x133, "DPC_WATCHDOG_VIOLATION"),
        new(0x139, "KERNEL_SECURITY_CHECK_FAILURE"),
        new(0x154, "UNEXPECTED_STORE_EXCEPTION"),
    ];

    /// <summary>
    /// Windows пишет один и тот же стоп-код и с флагом 0x10000000 (0x1000007E — это 0x7E);
    /// без флага их можно считать вместе.
    /// </summary>
    public static uint Normalize(uint code) =>
        (code & 0xF0000000) == 0x10000000 ? code & 0x0FFFFFFF : code;

    public static BugCheck? Find(uint code)
    {
        var normal = Normalize(code);
        return All.FirstOrDefault(b => b.Code == normal);
    }

    /// <summary>Что код значит для человека; без кода и для незнакомого кода — общие слова.</summary>
    public static string Describe(uint? code) =>
        code is not { } c ? Loc.Get("BugCheck_NoCode")
        : Find(c) is { } known ? Loc.Get("BugCheck_" + known.Name)
        : Loc.Get("BugCheck_Unknown");
}

/// <summary>Стоп-код в тексте события и на экране.</summary>
public static partial class BugCheckCode
{
    /// <summary>
    /// Первое шестнадцатеричное число события 1001: «0x0000001a (0x…, 0x…)» — 0x1A.
    /// Нет текста или числа — <c>null</c>.
    /// </summary>
    public static uint? Parse(string? message)
    {
        if (message is null) return null;
        var m = Hex().Match(message);
        return m.Success && uint.TryParse(m.Groups[1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code)
            ? code : null;
    }

    /// <summary>Как его пишет Windows: 0x1A — «0x0000001A».</summary>
    public static string Format(uint code) => "0x" + code.ToString("X8", CultureInfo.InvariantCulture);

    [GeneratedRegex(@"\b0x([0-9A-Fa-f]{1,8})\b")]
    private static partial Regex Hex();
}
