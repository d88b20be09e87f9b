using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>Устройства с ошибкой в диспетчере устройств (ConfigManagerErrorCode ≠ 0).</summary>
public static class DeviceReader
{
    public static IReadOnlyList<DeviceProblem> Read()
    {
        var list = Wmi.Query("SELECT Name, PNPClass, ConfigManagerErrorCode, HardwareID FROM Win32_PnPEntity " +
                             "WHERE ConfigManagerErrorCode <> 0")
            .Select(d =>
            {
                var cls = Wmi.Str(d, "PNPClass");
                var ids = Wmi.Raw(d, "HardwareID") as string[] ?? [];
                return new DeviceProblem(Wmi.Str(d, "Name") ?? ids.FirstOrDefault() ?? "?", cls ?? "",
                    (int)(Wmi.Num(d, "ConfigManagerErrorCode") ?? 0), DeviceClassifier.IsNetworkController(cls, ids));
            })
            .ToList();
        Log.Info("Устройства с ошибками: " + (list.Count == 0 ? "нет"
            : string.Join("; ", list.Select(p => $"{p.Name} ({p.Class}, код {p.ErrorCode})"))));
        return list;
    }
}
