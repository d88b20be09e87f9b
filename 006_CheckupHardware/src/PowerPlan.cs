using System.Runtime.InteropServices;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Схемы электропитания Windows (powrprof): активная, её имя, переключение; питание от сети или
/// батареи; не давать машине уснуть во время теста.
/// </summary>
public static class PowerPlan
{
    [DllImport("powrprof.dll")]
    private static extern uint PowerGetActiveScheme(nint rootPowerKey, out nint activePolicyGuid);

    [DllImport("powrprof.dll")]
    private static extern uint PowerSetActiveScheme(nint rootPowerKey, ref Guid schemeGuid);

    [DllImport("powrprof.dll")]
    private static extern uint PowerReadFriendlyName(nint rootPowerKey, ref Guid schemeGuid, nint subGroupGuid,
        nint powerSettingGuid, nint buffer, ref uint bufferSize);

    [DllImport("powrprof.dll")]
    private static extern uint PowerGetEffectiveOverlayScheme(out Guid overlaySchemeGuid);

    [DllImport("kernel32.dll")]
    private static extern nint LocalFree(nint mem);

    [DllImport("kernel32.dll")]
    private static extern uint SetThreadExecutionState(uint flags);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GetSystemPowerStatus(out SystemPowerStatus status);

    [StructLayout(LayoutKind.Sequential)]
    private struct SystemPowerStatus
    {
        public byte ACLineStatus, BatteryFlag, BatteryLifePercent, SystemStatusFlag;
        public uint BatteryLifeTime, BatteryFullLifeTime;
    }

    private const uint EsContinuous = 0x80000000, EsSystemRequired = 0x1, EsDisplayRequired = 0x2;

    /// <summary>The active scheme, or null when Windows does not say.</summary>
    public static PowerScheme? GetActive()
    {
        if (PowerGetActiveScheme(0, out var ptr) != 0 || ptr == 0) return null;
        try
        {
            var id = Marshal.PtrToStructure<Guid>(ptr);
            return new PowerScheme(id, NameOf(id) ?? id.ToString());
        }
        finally { LocalFree(ptr); }
    }

    public static bool SetActive(Guid id)
    {
        var rc = PowerSetActiveScheme(0, ref id);
        Log.Info($"Режим питания: переключение на {id} — {(rc == 0 ? "ок" : $"код {rc}")}");
        return rc == 0;
    }

    /// <summary>The scheme's display name; null when no such scheme exists on this machine.</summary>
    public static string? NameOf(Guid id)
    {
        uint size = 0;
        if (PowerReadFriendlyName(0, ref id, 0, 0, 0, ref size) != 0 || size == 0) return null;
        var buffer = Marshal.AllocHGlobal((int)size);
        try
        {
            return PowerReadFriendlyName(0, ref id, 0, 0, buffer, ref size) == 0
                ? Marshal.PtrToStringUni(buffer) : null;
        }
        finally { Marshal.FreeHGlobal(buffer); }
    }

    /// <summary>
    /// On: the machine and display stay awake while the test runs. Off: Windows' own timers again.
    /// The flag belongs to the calling thread, so both calls come from the same (UI) thread.
    /// </summary>
    public static void KeepAwake(bool on) =>
        SetThreadExecutionState(on ? EsContinuous | EsSystemRequired | EsDisplayRequired : EsContinuous);

    /// <summary>True on battery, false on mains, null with no battery or an unknown line status.</summary>
    public static bool? OnBattery()
    {
        if (!GetSystemPowerStatus(out var s) || (s.BatteryFlag & 128) != 0) return null;
        return s.ACLineStatus switch { 0 => true, 1 => false, _ => null };
    }

    /// <summary>
    /// The power mode slider of Windows 10/11 (the overlay on top of the scheme), by name; an unknown
    /// overlay shows as its Guid, and null where the slider does not exist.
    /// </summary>
    public static string? GetPowerMode()
    {
        try
        {
            if (PowerGetEffectiveOverlayScheme(out var overlay) != 0) return null;
            return overlay.ToString() switch
            {
                "961cc777-2547-4f9d-8174-7d86181b8a7a" => "экономия энергии",
                "00000000-0000-0000-0000-000000000000" => "сбалансированный",
                "3af9b8d9-7c97-431d-ad78-34a8bfea439f" => "высокая производительность",
                "ded574b5-45a0-4f42-8737-46345c09c238" => "максимальная производительность",
                var other => other,
            };
        }
        catch (EntryPointNotFoundException) { return null; }
    }
}
