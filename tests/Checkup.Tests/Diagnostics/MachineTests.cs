/*
 * Checks that a machine's record survives a save and a reopen, and that quick settings change
 * tweaks only while the record can be saved. The store test writes a record under a temporary root
 * and reopens it through a second store. It then corrupts the file to see it renamed aside and
 * replaced by an empty record. The quick-settings test drives a demo tweak set through a save
 * callback whose result the test flips to false.
 */
using Checkup.Core;
using Checkup.Hardware.Demo;

namespace Checkup.Tests.Diagnostics;

public class MachineTests
{
    [Fact]
    public void MachineStore_KeepsTheRecord_AndMovesAnUnreadableFileAside()
    {
        var root = Directory.CreateTempSubdirectory("checkup-machines-").FullName;
        try
        {
            var machine = VerdictsTests.Healthy(DateTime.Now).Machine;
            var store = new MachineStore(root);
            // The File of this record is the path that Save writes and that the test later
            // overwrites to corrupt the record.
            var record = store.Open(machine);
            record.Changes.Add(new SystemChange("Startup", "HKCU|Run|Steam", "on", "off", DateTime.Now));
            record.LastTest = new TestRecord(DateTime.Now, 5, TestSource.BuiltIn, 71.5, 4100, 4200, null, TestVerdictKind.CoolingOk);
            store.Save(record);

            var back = new MachineStore(root).Open(machine);
            Assert.Equal(record.File, back.File);
            Assert.Equal("HKCU|Run|Steam", Assert.Single(back.Changes).Key);
            Assert.Equal(TestVerdictKind.CoolingOk, back.LastTest!.Verdict);
            Assert.Equal(MachineFileProblem.None, back.Problem);

            // A JSON array left open cannot be parsed. The next Open must then report MovedAside,
            // keep the bad text at File plus ".broken", start with no changes and not block later
            // saves.
            File.WriteAllText(record.File, "{ \"Version\": 1, \"Changes\": [");
            var fresh = store.Open(machine);
            Assert.Equal(MachineFileProblem.MovedAside, fresh.Problem);
            Assert.True(File.Exists(record.File + ".broken"));
            Assert.Empty(fresh.Changes);
            Assert.False(fresh.SaveBlocked);
        }
        finally { Directory.Delete(root, true); }
    }

    [Fact]
    public void QuickSettings_TogglesAndRevertsTweaks_AndLeavesWindowsAloneWhenTheSaveFails()
    {
        var record = new MachineRecord();
        var saveOk = true;
        // The callback is a closure over saveOk, so setting saveOk to false further down changes
        // what every later toggle sees.
        var quick = new QuickSettings(new DemoTweaks(), record, () => saveOk);

        Assert.Equal(TweakState.AlreadyOn, quick.State(Tweak.NoAds, out _));
        Assert.True(quick.Enable(Tweak.DesktopIcons));
        Assert.True(quick.Enable(Tweak.HighPerformance));
        Assert.Equal(TweakState.On, quick.State(Tweak.DesktopIcons, out _));
        Assert.True(quick.Disable(Tweak.DesktopIcons));
        Assert.Equal(TweakState.Off, quick.State(Tweak.DesktopIcons, out _));

        // RevertAll is expected to return nothing and leave the record empty. That undoes both the
        // DesktopIcons on-then-off pair and the HighPerformance switch.
        Assert.Empty(quick.RevertAll());
        Assert.Equal(TweakState.Off, quick.State(Tweak.HighPerformance, out _));
        Assert.Empty(record.Changes);

        // From here on every save fails, so Enable must return false and leave both the tweak
        // state and the record unchanged.
        saveOk = false;
        Assert.False(quick.Enable(Tweak.ExplorerThisPc));
        Assert.Equal(TweakState.Off, quick.State(Tweak.ExplorerThisPc, out _));
        Assert.Empty(record.Changes);
    }
}
