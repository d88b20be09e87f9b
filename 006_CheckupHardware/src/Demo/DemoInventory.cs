/*
 * Builds one fixed inventory snapshot for a demo machine. Every value is a literal except the
 * timestamps, which are offsets from the current local time, so the relative ages are the same on
 * every run.
 */
using Checkup.Core;

namespace Checkup.Hardware.Demo;

/// <summary>Фиксированная опись для демо-машины — стабильные данные скриншотов.</summary>
public static class DemoInventory
{
    public static InventorySnapshot Create()
    {
        // Read once so that the snapshot time and every derived date (6, 2, 9 and 17 days back)
        // share the same reference point.
        var now = DateTime.Now;
        var machine = new MachineInfo(
            DeviceKind.Laptop,
            "ASUSTeK COMPUTER INC.", "VivoBook 15", "DEMO-UUID", "DEMO123",
            "11th Gen Intel(R) Core(TM) i5-1135G7 @ 2.40GHz", 8L << 30,
            "Windows 11", "23H2", "22631.4317", now.AddDays(-6),
            "ASUSTeK COMPUTER INC.", "X515EA", "X515EA.310 от 12.05.2023",
            [new GpuInfo("Intel(R) Iris(R) Xe Graphics", 1L << 30, true)],
            true,
            [new AntivirusInfo("Защитник Windows", true)]);

        // Three blue screens 2, 9 and 17 days before the snapshot time; the trailing 3 equals the
        // number of listed entries.
        var crashes = new CrashHistory(
            [new BlueScreen(now.AddDays(-2), 0x1A),
             new BlueScreen(now.AddDays(-9), 0x50),
             new BlueScreen(now.AddDays(-17), 0x124)],
            [], 3);

        // One stick of 8L << 30 = 8 589 934 592 bytes (8 GiB) at 2666 for both speed fields; the 2
        // after the list is passed as is.
        var memory = new MemoryLayout(
            [new MemoryStick("BANK 0", "ChannelA-DIMM0", 8L << 30, 2666, 2666, "DDR4")],
            2);

        var disks = new[]
        {
            new DiskHealth("Samsung PM991 256GB", DiskKind.Ssd, 256_060_514_304, true, false, true, 61, 14_220, 38, 0, 0, 0, false, "demo"),
        };

        // Демо: часть записей автозагрузки выключена.
        var startup = Enumerable.Range(1, 14)
            .Select(i => new StartupEntry($"Программа {i}", @"HKCU\Run", i <= 11))
            .ToList();

        // Drive C: gets 15 032 385 536 bytes (exactly 14 GiB) and 254 476 812 288 bytes (exactly
        // 237 GiB). The startup list built above has 14 entries, of which entries 1–11 are enabled
        // and 12–14 disabled.
        return new InventorySnapshot(
            now, TimeSpan.FromSeconds(2), machine,
            new BatteryInfo(true, 56_000, 25_800, 612),
            crashes, memory,
            new DriveSpace(@"C:\", 15_032_385_536, 254_476_812_288),
            disks, startup, [],
            new IdleTemps(48, 41, true),
            []);
    }
}
