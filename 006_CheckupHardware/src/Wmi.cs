using System.Globalization;
using System.Management;

namespace Checkup.Hardware;

/// <summary>
/// Лёгкие обёртки над WMI: управляемый запрос и чтение без исключений, когда свойства нет.
/// </summary>
internal static class Wmi
{
    /// <summary>Выполняет WQL-запрос; возвращает найденные WMI-объекты (с освобождением перечислителя).</summary>
    public static List<ManagementObject> Query(string wql, string scope = @"root\cimv2")
    {
        using var searcher = new ManagementObjectSearcher(scope, wql);
        // The list is fully built before the searcher is disposed when the method returns.
        return searcher.Get().Cast<ManagementObject>().ToList();
    }

    /// <summary>
    /// Runs the whole query and keeps the first object; an empty result gives null.
    /// </summary>
    public static ManagementObject? First(string wql, string scope = @"root\cimv2")
        => Query(wql, scope).FirstOrDefault();

    /// <summary>Нет свойства или ошибка WMI → null вместо исключения.</summary>
    public static object? Raw(this ManagementBaseObject o, string name)
    {
        // Only ManagementException is turned into null; any other exception still reaches the
        // caller.
        try { return o[name]; }
        catch (ManagementException) { return null; }
    }

    /// <summary>Текстовое свойство; пустые и пробельные значения → null.</summary>
    public static string? Str(this ManagementBaseObject o, string name) =>
        Raw(o, name)?.ToString()?.Trim() is { Length: > 0 } s ? s : null;

    /// <summary>Числовое свойство; нечитаемое значение → null.</summary>
    public static long? Num(this ManagementBaseObject o, string name) =>
        Raw(o, name) is IConvertible conv
            ? TryConvert(conv)
            : null;

    private static long? TryConvert(IConvertible conv)
    {
        try
        {
            // Parsing uses the invariant culture, so it does not depend on the user's regional
            // settings.
            return conv.ToInt64(CultureInfo.InvariantCulture);
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException)
        {
            // Text that is not a number, an unconvertible type or a value beyond the long range
            // gives null instead of throwing.
            return null;
        }
    }

    /// <summary>Массив целых (например, Win32_DesktopMonitor.ScreenWidth); не массив → пустой.</summary>
    public static int[] Ints(this ManagementBaseObject o, string name) =>
        Raw(o, name) is Array arr
            ? arr.Cast<object>().Select(x => Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray()
            : [];
}
