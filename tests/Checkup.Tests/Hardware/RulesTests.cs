/*
 * Exercises the pure rules the hardware readers rely on: integrated-GPU and virtual-disk
 * detection, device kind, battery-report XML, smartctl JSON, the tool hash list and the memory
 * tester's patterns. Most tests feed literal inputs and compare whole tuples or records, so one
 * assert covers several fields. The tools test reads the shared rejection list in Tools and drains
 * it with TakeRejected. The memory test allocates unmanaged blocks, frees them in finally and
 * reads cells back to check the last pass's pattern.
 */
using System.Runtime.InteropServices;
using Checkup.Core;
using Checkup.Hardware;

namespace Checkup.Tests.Hardware;

/// <summary>The pure rules the readers rest on, and the platform-neutral parts of the Windows readers.</summary>
public class RulesTests
{
    /// <summary>
    /// The PnP ID alone does not decide. Two of the vendor IDs have one integrated case and one
    /// discrete case depending on the name, while the third is always discrete here.
    /// </summary>
    [Theory]
    [InlineData("Intel(R) UHD Graphics 620", @"PCI\VEN_8086&DEV_5917", true)]
    [InlineData("Intel(R) Arc(TM) A770 Graphics", @"PCI\VEN_8086&DEV_56A0", false)]
    [InlineData("AMD Radeon(TM) Graphics", @"PCI\VEN_1002&DEV_1638", true)]
    [InlineData("AMD Radeon RX 7600", @"PCI\VEN_1002&DEV_7480", false)]
    [InlineData("NVIDIA GeForce RTX 3060", @"PCI\VEN_10DE&DEV_2503", false)]
    public void IsIntegrated(string name, string pnp, bool integrated) =>
        Assert.Equal(integrated, SystemInfoReader.IsIntegrated(name, pnp));

    [Fact]
    public void DeviceClassifier_TellsLaptopsAndNetworkControllers()
    {
        // The true flag alone makes a laptop. Without it, a 10 in the list still makes a laptop,
        // and [3] alone stays a desktop.
        Assert.Equal(DeviceKind.Laptop, DeviceClassifier.Classify(true, [3]));
        Assert.Equal(DeviceKind.Laptop, DeviceClassifier.Classify(false, [3, 10]));
        Assert.Equal(DeviceKind.Desktop, DeviceClassifier.Classify(false, [3]));
        // A PCI device with the Net class counts. A class-less USB device counts through its
        // Class_02 compatible ID. A ROOT\NET software device and a USB printer do not count.
        Assert.True(DeviceClassifier.IsNetworkController("Net", [@"PCI\VEN_8086&DEV_2723"]));
        Assert.True(DeviceClassifier.IsNetworkController(null, [@"USB\VID_0BDA&PID_8153", @"USB\Class_02&CC_02"]));
        Assert.False(DeviceClassifier.IsNetworkController("Net", [@"ROOT\NET\0000"]));
        Assert.False(DeviceClassifier.IsNetworkController("Printer", [@"USBPRINT\HPLaserJet"]));
    }

    /// <summary>
    /// Bus 14 is virtual even with a physical-looking name, while the same name on bus 17 is not.
    /// On bus 11 the name decides, and a null name there is not virtual.
    /// </summary>
    [Theory]
    [InlineData("Msft Virtual Disk", 11, true)]
    [InlineData("Samsung SSD 980", 14, true)]
    [InlineData("Samsung SSD 980", 17, false)]
    [InlineData(null, 11, false)]
    public void VirtualDisk_ByBusOrName(string name, long bus, bool isVirtual) =>
        Assert.Equal(isVirtual, VirtualDisk.IsVirtual(name, bus));

    [Fact]
    public void BatteryReport_ReadsEveryPack_AndTakesZeroAsUnknown()
    {
        const string xml = """
            <?xml version="1.0" encoding="utf-8"?>
            <BatteryReport xmlns="http://schemas.microsoft.com/battery/2012">
              <Batteries>
                <Battery><Id>DELL 7FHH</Id><DesignCapacity>56000</DesignCapacity><FullChargeCapacity>48210</FullChargeCapacity><CycleCount>312</CycleCount></Battery>
                <Battery><Id>Second</Id><DesignCapacity>20000</DesignCapacity><FullChargeCapacity>0</FullChargeCapacity></Battery>
              </Batteries>
            </BatteryReport>
            """;
        // A full-charge capacity of 0 becomes null, and a missing CycleCount is null too. The
        // reader must honour the default XML namespace and return the packs in document order.
        Assert.Equal([new BatteryData(56000, 48210, 312), new BatteryData(20000, null, null)], BatteryReader.ParseReport(xml));
    }

    [Fact]
    public void Smartctl_ReadsNvmeHealthLog()
    {
        const string json = """
            {"smartctl":{"exit_status":0},"device":{"name":"/dev/sda","type":"nvme","protocol":"NVMe"},
             "model_name":"Samsung SSD 980 1TB","user_capacity":{"blocks":1953525168,"bytes":1000204886016},
             "smart_status":{"passed":true},"temperature":{"current":41},"power_on_time":{"hours":1520},
             "nvme_smart_health_information_log":{"critical_warning":0,"temperature":41,"percentage_used":3,
               "power_on_hours":1520,"media_errors":2}}
            """;
        // The second argument is the process exit code, passed separately from any exit_status
        // inside the JSON.
        var s = SmartctlReader.Parse(json, 0);
        // PercentUsed, MediaErrors and CriticalWarning come from the NVMe health log. RotationRpm
        // stays null and the ATA attribute list stays empty.
        Assert.Equal(("NVMe", "Samsung SSD 980 1TB", 1000204886016L, true), (s.Protocol, s.Model, s.CapacityBytes.Value, s.Passed.Value));
        Assert.Equal((3, 1520L, 41, 2L, 0), (s.PercentUsed.Value, s.PowerOnHours.Value, s.TempC.Value, s.MediaErrors.Value, s.CriticalWarning.Value));
        Assert.Null(s.RotationRpm);
        Assert.Empty(s.Attributes);
    }

    [Fact]
    public void Smartctl_ReadsAtaAttributes_AndAFailedOpen()
    {
        const string json = """
            {"device":{"protocol":"ATA"},"model_name":"WDC WD10EZEX","rotation_rate":7200,
             "smart_status":{"passed":false},"power_on_time":{"hours":40211},"temperature":{"current":35},
             "ata_smart_attributes":{"table":[
               {"id":5,"name":"Reallocated_Sector_Ct","value":180,"raw":{"value":1043,"string":"1043"}},
               {"id":197,"name":"Current_Pending_Sector","value":200,"raw":{"value":12,"string":"12"}}]}}
            """;
        var s = SmartctlReader.Parse(json, 8);
        // ExitCode is the 8 passed in, because this JSON has no smartctl block. Each attribute
        // keeps its normalized value and the number from raw.value.
        Assert.Equal((8, 7200, false, 40211L), (s.ExitCode, s.RotationRpm.Value, s.Passed.Value, s.PowerOnHours.Value));
        Assert.Equal([new SmartAttribute(5, "Reallocated_Sector_Ct", 180, 1043), new SmartAttribute(197, "Current_Pending_Sector", 200, 12)],
            s.Attributes);
        // Without an NVMe health log, MediaErrors is null rather than 0.
        Assert.Null(s.MediaErrors);

        // With only an exit status, every device field comes back null, not zero.
        var closed = SmartctlReader.Parse("""{"smartctl":{"exit_status":2}}""", 2);
        Assert.Equal((2, null, null, null), (closed.ExitCode, closed.Model, closed.Passed, closed.TempC));
    }

    [Fact]
    public void Tools_RunOnlyWhatPassesTheHashList_AndReportEachRefusalOnce()
    {
        // A fresh GUID name avoids clashing with other files, and the arbitrary content keeps the
        // hash off the list.
        var path = Path.Combine(Path.GetTempPath(), $"checkup-tool-{Guid.NewGuid():N}.exe");
        File.WriteAllText(path, "not in the list");
        try
        {
            Assert.Null(Tools.OpenVerifiedPath(path, allowUnlisted: false));
            // A refusal is recorded under the file name, and TakeRejected empties that record, so
            // a second take returns nothing.
            Assert.Equal([Path.GetFileName(path)], Tools.TakeRejected());
            Assert.Empty(Tools.TakeRejected());
            // With allowUnlisted set, the same file opens and is disposed, and no refusal is
            // recorded.
            using (var tool = Tools.OpenVerifiedPath(path, allowUnlisted: true))
                Assert.Equal(path, tool.Path);
            Assert.Empty(Tools.TakeRejected());
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public async Task MemoryTester_SweepsItsBlocks_PassAfterPass()
    {
        // Two unmanaged blocks of 4 MiB and 3 MiB, each kept as an address with its size.
        var blocks = new[] { 4L << 20, 3L << 20 }.Select(b => (Address: Marshal.AllocHGlobal((nint)b), Bytes: b)).ToArray();
        try
        {
            // The 16 GiB is only the total that gets reported. The bytes actually tested are the 7
            // MiB of the two blocks.
            var tester = new MemoryTester(blocks, 16L << 30);
            var reports = new List<MemoryCheck>();
            var check = await tester.RunAsync(TimeSpan.FromMilliseconds(300), new Sync(reports.Add), CancellationToken.None);

            Assert.Equal((7L << 20, 16L << 30, 0L, false), (check.TestedBytes, check.TotalBytes, check.Errors, check.Stopped));
            Assert.True(check.Passes >= 2);
            // There is one report per pass, numbered 1 to Passes in order.
            Assert.Equal(Enumerable.Range(1, check.Passes), reports.Select(r => r.Passes));
            // The last pass left its pattern in every cell, the second block continuing the first's numbering.
            var last = check.Passes - 1;
            Assert.Equal(MemoryPatterns.Value(last, 0), Cell(blocks[0].Address, 0));
            // Cell numbering runs on across blocks. Cell 5 of the second block is global cell 4
            // MiB / 8 + 5 = 524,288 + 5 = 524,293.
            Assert.Equal(MemoryPatterns.Value(last, (4UL << 20) / 8 + 5), Cell(blocks[1].Address, 5));

            // A token that is already cancelled stops the run before any pass, giving 0 passes and
            // Stopped set to true.
            var cancelled = await tester.RunAsync(TimeSpan.FromMinutes(1), new Sync(_ => { }), new CancellationToken(true));
            Assert.Equal((0, true), (cancelled.Passes, cancelled.Stopped));
        }
        finally
        {
            foreach (var b in blocks) Marshal.FreeHGlobal(b.Address);
        }
    }

    /// <summary>
    /// Reads cell index as a 64-bit value at index * 8 bytes and returns it unsigned, to match
    /// MemoryPatterns.Value.
    /// </summary>
    private static ulong Cell(nint block, int index) => (ulong)Marshal.ReadInt64(block, index * 8);

    private sealed class Sync(Action<MemoryCheck> report) : IProgress<MemoryCheck>
    {
        public void Report(MemoryCheck value) => report(value);
    }
}
