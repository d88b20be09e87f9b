using System;
using System.Collections.Generic;
using System.Linq;

namespace Checkup.Core
{
/// <summary>
/// Turns an inventory snapshot and the test results into the blocks of a machine acceptance check.
/// </summary>
public static class Verdicts
{
/// <summary>
/// Without a test record the cooling block uses idle temperatures only. Without a memory check the
/// memory block stays as measured.
/// </summary>
public static AcceptanceResult Build(InventorySnapshot s, TestRecord test = null,
MemoryCheck memoryCheck = null)
{
var machine = s.Machine;

var blocks = new[]
{
Battery(s.Battery),
Crashes(s.Crashes, s.Taken),
WithCheck(Memory(s.Memory, machine.Kind), memoryCheck),
SystemDrive(s.SystemDrive),
test == null ? Cooling(s.Temps) : Cooling(s.Temps, test),
Storage(s.Disks),
Startup(s.Startup),
Drivers(s.Devices, machine, s.Taken),
};

return new AcceptanceResult(
machine.Kind, Names.Model(machine),
Names.ShortCpu(machine.Cpu), Names.Gb(machine.RamBytes) + " " + Loc.Get("Unit_GB"),
machine.Windows, s.ScanTime, AcceptanceOrder.Sort(blocks),
MachineSummary.Parts(machine), MachineSummary.Specs(machine));
}

public static AcceptanceBlock Battery(BatteryInfo b)
{
if (b == null) { return Unknown(BlockKind.Battery); }
// An absent battery is NotApplicable, not Unchecked, so it shows a dash rather than a request for
// data.
if (!b.Present)
{
return new AcceptanceBlock(BlockKind.Battery, Status.NotApplicable,
new[] { new ValuePart("—", false) },
null, Loc.Get("Battery_None"), "", null, null);
}

var facts = new List<Fact>
{
new Fact(Loc.Get("Fact_Designed"), Wh(b.DesignedMWh), null),
new Fact(Loc.Get("Fact_FullCharge"), Wh(b.FullMWh), null),
new Fact(Loc.Get("Fact_Cycles"), b.Cycles?.ToString() ?? Loc.Get("NA"), null),
};

// Health needs both capacities. Otherwise the block is Unchecked and keeps the raw facts.
double? health = b.DesignedMWh is { } designed && b.FullMWh is { } full
? BatteryHealth.Ratio(designed, full) : null;
if (health is not { } ratio)
{
return new AcceptanceBlock(BlockKind.Battery, Status.Unchecked,
new[] { new ValuePart(Loc.Get("NA"), false) },
null, Loc.Get("Battery_Garbage"), "", null, facts);
}

var percent = (int)System.Math.Round(ratio * 100);
// 0.80 and above is normal, 0.60 to 0.80 is worn, and below that is a problem.
var status = ratio >= 0.80 ? Status.Normal : ratio >= 0.60 ? Status.Warning : Status.Problem;
// 40–55% is not a defect, it's a battery discharged for storage — and most machines
// arrive in the store exactly like that. Saying "dead" there would send someone to buy a battery they
// don't need. The figure in the same box tells the truth (43%); a sticker is one word.
var conclusion = status switch
{
Status.Normal => Loc.Format("Battery_Normal", percent),
Status.Warning => Loc.Format("Battery_Worn", percent),
_ => ratio is >= 0.40 and <= 0.55
? Loc.Get("Battery_Half")
: Loc.Format("Battery_Low", percent),
};
var advice = status == Status.Problem ? Loc.Get("Battery_AdviceReplace")
: status == Status.Warning ? Loc.Get("Battery_AdviceWorn") : null;

// Both values are non-null here, because health was only computed when both were known.
var capacity = Loc.Format("Battery_Capacity",
Names.Decimal1(b.FullMWh!.Value / 1000d), System.Math.Round(b.DesignedMWh!.Value / 1000d));
// Zero or unknown cycles show capacity alone.
var detail = b.Cycles is > 0
? Plural.Format(b.Cycles.Value, Loc.Get("Plural_Cycle")) + " · " + capacity
: capacity;

facts.Add(new Fact(Loc.Get("Fact_Health"), $"{percent}%", status));

// A battery can report more than its designed capacity. The bar is capped at 1, while the percent
// may exceed 100.
return new AcceptanceBlock(BlockKind.Battery, status,
new[] { new ValuePart($"{percent}%", false) },
new BarVisual(System.Math.Min(1, ratio)),
conclusion, detail, advice, facts);
}

public static AcceptanceBlock Crashes(CrashHistory c, DateTime now)
{
if (c == null) { return Unknown(BlockKind.Crashes); }

// Takes whichever source reports more, so crashes missing from the event list still count through
// minidumps. For example, 0 listed and 3 minidumps gives 3.
var count = System.Math.Max(c.BlueScreens.Count, c.Minidumps);
var status = count == 0 ? Status.Normal : count < 2 ? Status.Warning : Status.Problem;

var codes = c.BlueScreens.Where(b => b.Code != null)
.Select(b => BugChecks.Normalize(b.Code.Value)).ToList();

// This is the most frequent code that occurs at least twice. On a tie, the code met first in the
// list wins, because OrderByDescending is stable.
var sameCode = codes.GroupBy(x => x).OrderByDescending(g => g.Count()).FirstOrDefault(g => g.Count() >= 2);

// With count 1 but no code (a minidump only), Describe gets null. Several minidumps without any
// listed code end in the last arm.
var (headline, advice) = count switch
{
0 => (Loc.Get("Crashes_None"), (string)null),
1 => (Loc.Format("Crashes_One", BugChecks.Describe(codes.Count > 0 ? codes[0] : null)),
Loc.Get("Crashes_AdviceOne")),
_ when sameCode != null => (Loc.Format("Crashes_SameCode", BugChecks.Describe(sameCode.Key)),
Loc.Get("Crashes_AdviceDriver")),
_ when codes.Count >= 2 => (Loc.Get("Crashes_DifferentCodes"), Loc.Get("Crashes_AdviceHardware")),
_ => (Loc.Get("Crashes_Several"), Loc.Get("Crashes_AdviceSeveral")),
};

var when = Loc.Get("Crashes_Period");
if (c.BlueScreens.Count > 0)
{
// This compares calendar days. A crash at 23:50 yesterday seen at 00:10 today is 1 day. A last
// event later than now also reads as today.
var daysAgo = (now.Date - c.BlueScreens.Max(b => b.Time).Date).Days;
when = daysAgo <= 0 ? Loc.Get("Crashes_LastToday")
: Loc.Format("Crashes_Details", Plural.Format(daysAgo, Loc.Get("Plural_Day")));
}
if (c.UnexpectedShutdowns.Count > 0) { when += " · " + Loc.Format("Crashes_Shutdowns", c.UnexpectedShutdowns.Count); }

var facts = c.BlueScreens.OrderByDescending(b => b.Time).Select(b =>
new Fact(
Names.Date(b.Time) + $" {b.Time:HH:mm}",
b.Code == null ? Loc.Get("BugCheck_NoCode")
: $"{BugCheckCode.Format(b.Code.Value)} {BugChecks.Find(b.Code.Value)?.Name} — {BugChecks.Describe(b.Code)}",
Status.Problem)).ToList();
facts.Add(new Fact(Loc.Get("Fact_Shutdowns"), c.UnexpectedShutdowns.Count.ToString()));
facts.Add(new Fact(Loc.Get("Fact_Minidumps"), c.Minidumps.ToString()));

return new AcceptanceBlock(BlockKind.Crashes, status,
new[] { new ValuePart(count.ToString(), false), new ValuePart(Plural.Pick(count, Loc.Get("Plural_BlueScreen")), true) },
count > 0 ? new SegmentsVisual(System.Math.Min(count, 10), 10) : null,
headline, when, advice, facts);
}

public static AcceptanceBlock Memory(MemoryLayout m, DeviceKind kind)
{
// A layout with no sticks counts as no data.
if (m == null || m.Sticks.Count == 0) { return Unknown(BlockKind.Memory); }

long total = m.Sticks.Sum(s => s.Bytes);
// This is never less than the number of sticks, so a missing or too small Slots value cannot hide
// a stick.
int capacity = System.Math.Max(m.Slots ?? m.Sticks.Count, m.Sticks.Count);

var dual = ProbablyDualChannel(m.Sticks);
// One stick only warns when a second slot exists. With Slots unknown, capacity equals the stick
// count, so there is no warning.
var single = m.Sticks.Count == 1 && capacity >= 2;
// Just under 8 GiB, so a machine reporting slightly less than 8 GiB still counts as 8.
var small = total < 8.41813590016e+09;

// Desktops are slowed by memory running below its rated profile,
// usually because the XMP profile was never enabled.
var slowed = kind == DeviceKind.Desktop
? m.Sticks.FirstOrDefault(s => s.RatedMhz > 0 && s.ActualMhz > 0
&& s.ActualMhz < s.RatedMhz * 0.9)
: null;

// Rated 3200 MHz gives a 2880 limit. Running at 2666 counts as slowed, running at 2933 does not.
var status = (single || small || slowed != null) ? Status.Warning : Status.Normal;

var detail = Loc.Get(dual ? "Memory_Dual" : "Memory_Single");
string conclusion;
string advice;
// Only one headline is shown, in this priority: single stick, then too little memory, then low
// speed.
if (single) { conclusion = Loc.Get("Memory_SingleStick"); advice = Loc.Get("Memory_AdviceAddPair"); }
else if (small) { conclusion = Loc.Get("Memory_Small"); advice = Loc.Get("Memory_AdviceAdd"); }
else if (slowed == null) { conclusion = Loc.Get("Memory_Ok"); advice = null; }
else { conclusion = Loc.Get("Memory_Slow"); advice = Loc.Get("Memory_AdviceXmp"); }

// ActualMhz is what the OS reports, RatedMhz is what the stick can do.
// The lowest one is the limit for the whole channel.
int? actual = m.Sticks.Select(s => s.ActualMhz ?? s.RatedMhz).Where(v => v > 0).Min();
// Actual speed falls back to rated, and zero or null speeds are dropped. If none remain, Min
// yields null and only the channel text is shown.
string speed = slowed != null
? Loc.Format("Memory_SpeedOf", slowed.ActualMhz, slowed.RatedMhz)
: actual is { } mhz ? Loc.Format("Memory_Speed", mhz) : null;
var detailLine = speed == null ? detail : speed + " · " + detail;

// Five or more slots don't fit the picture
var slotsVisual = m.Slots is { } slots && slots <= 4
? new SlotsVisual(m.Sticks.Select(s => Names.Gb(s.Bytes) + " " + Loc.Get("Unit_GB"))
.Concat(Enumerable.Repeat<string>(null, System.Math.Max(0, slots - m.Sticks.Count))).ToList())
: null;

// Blank Bank and Locator parts are skipped. If both are blank, the label is empty.
var facts = m.Sticks.Select(s => new Fact(
string.Join(" / ", new[] { s.Bank, s.Locator }.Where(x => !string.IsNullOrWhiteSpace(x))),
Loc.Format("Fact_Stick", Names.Gb(s.Bytes), s.Type, s.ActualMhz?.ToString() ?? Loc.Get("NA"), s.RatedMhz?.ToString() ?? Loc.Get("NA"))))
.Concat(new[] { new Fact(Loc.Get("Fact_Slots"), m.Slots?.ToString() ?? Loc.Get("NA")) }).ToList();
if (slowed != null)
{
facts.Add(new Fact(Loc.Get("Memory_ProfileFact"), Loc.Get("Memory_ProfileFactText")));
}

return new AcceptanceBlock(BlockKind.Memory, status,
new[] { new ValuePart(Names.Gb(total), false), new ValuePart(Loc.Get("Unit_GB"), true) },
slotsVisual,
conclusion,
detailLine,
advice,
facts);
}

/// <summary>
/// Adds the result of a memory test to the memory block. Without a finished pass the block
/// stays untouched; errors found by the test turn it into a problem.
/// </summary>
public static AcceptanceBlock WithCheck(AcceptanceBlock block, MemoryCheck check)
{
// Without a finished pass the block is returned as is. This also keeps an Unknown memory block
// unchanged.
if (check == null || check.Passes == 0) { return block; }

var tested = Names.Size(check.TestedBytes);
var total = Names.Size(check.TotalBytes);
// An Unknown block has null facts, so the list starts empty.
var facts = (block.Facts ?? Array.Empty<Fact>()).ToList();

if (!check.HasErrors)
{
// Why the test stopped stays in the facts: as a headline it would read as a diagnosis.
facts.Add(new Fact(Loc.Get("Memory_CheckFact"), check.Cause switch
{
MemoryStopCause.Overheat => Loc.Format("Memory_CheckHeatStop", tested, total),
MemoryStopCause.SensorLost => Loc.Format("Memory_CheckSensorStop", tested, total),
_ => Loc.Format("Memory_CheckOk", tested, total),
}));
// A clean pass leaves status and headline alone, even when it stopped for heat or a lost sensor.
return block with { Facts = facts };
}

var errors = Plural.Format(check.Errors, Loc.Get("Mem_ErrorsUnit"));
facts.Add(new Fact(Loc.Get("Memory_CheckFact"), Loc.Format("Memory_CheckBad", errors, tested, total),
Status.Problem));

return block with
{
Status = Status.Problem,
Conclusion = Loc.Get("Memory_ErrorsConclusion"),
Advice = Loc.Get("Memory_ErrorsAdvice"),
Facts = facts,
};
}

/// <summary>
/// Sticks whose Bank/Locator labels name a channel ("ChannelB-DIMM1", "DIMM_A2") are taken as
/// dual channel when at least two channels occur. When any label names no channel,
/// an even number of sticks is taken as dual channel.
/// </summary>
public static bool ProbablyDualChannel(IReadOnlyList<MemoryStick> sticks)
{
if (sticks.Count < 2) { return false; }

var channels = sticks.Select(s => ChannelOf(s.Bank + " " + s.Locator)).ToList();
// This applies only when every stick carries a channel label. ChannelA twice gives false even with
// two sticks. A mix of labelled and unlabelled sticks falls back to parity below.
if (channels.All(c => c != null)) { return channels.Distinct().Count() >= 2; }

// For example, 4 unlabelled sticks count as dual and 3 do not.
return sticks.Count % 2 == 0;
}

private static readonly System.Text.RegularExpressions.Regex ChannelPattern
= new(@"CHANNEL\s*_?([A-H])\b|\bDIMM[_\s-]?([A-H])\d",
System.Text.RegularExpressions.RegexOptions.IgnoreCase);

private static string ChannelOf(string label)
{
var match = ChannelPattern.Match(label);
// Group 1 comes from the CHANNEL form and group 2 from the DIMM form. Upper-casing makes "a" and
// "A" one channel for Distinct.
return match.Success ? (match.Groups[1].Success ? match.Groups[1] : match.Groups[2]).Value.ToUpperInvariant() : null;
}

public static AcceptanceBlock SystemDrive(DriveSpace d)
{
// A total of zero or less would make the fraction below a division by zero.
if (d == null || d.TotalBytes <= 0) { return Unknown(BlockKind.SystemDrive); }

var freeFraction = (double)d.FreeBytes / d.TotalBytes;
// Either the absolute or the relative limit trips the status. For example, 500 GiB total with 30
// GiB free is 6%, which gives Warning even though it is above 15 GiB.
var status = d.FreeBytes < 5L << 30 || freeFraction < 0.05 ? Status.Problem
: d.FreeBytes < 15L << 30 || freeFraction < 0.10 ? Status.Warning : Status.Normal;

var (headline, advice) = status switch
{
Status.Problem => (Loc.Get("Drive_Full"), Loc.Get("Drive_AdviceUrgent")),
Status.Warning => (Loc.Get("Drive_AlmostFull"), Loc.Get("Drive_AdviceClean")),
_ => (Loc.Get("Drive_Ok"), (string)null),
};

// Both figures are rounded separately. The details then show used space as totalGb - freeGb.
var totalGb = (long)System.Math.Round(d.TotalBytes / 1073741824.0);
var freeGb = (long)System.Math.Round(d.FreeBytes / 1073741824.0);

return new AcceptanceBlock(BlockKind.SystemDrive, status,
new[] { new ValuePart(freeGb.ToString(), false), new ValuePart(Loc.Get("Unit_GBFree"), true) },
new BarVisual(1 - freeFraction),
headline,
Loc.Format("Drive_Details", totalGb - freeGb, totalGb), advice,
new[] { new Fact(d.Root, Loc.Format("Fact_Free", freeGb, totalGb, System.Math.Round(freeFraction * 100))) });
}

public static AcceptanceBlock Cooling(IdleTemps t)
{
var placeholder = Loc.Get("NA");
// The GPU idle temperature is only a note: it changes neither the colour nor the verdict
// of this block (which is always Unchecked — see below).
NoteVisual gpuNote = t?.Gpu is { } gpu ? new NoteVisual(Loc.Format("Cooling_GpuNote", System.Math.Round(gpu))) : null;

var facts = new List<Fact>();
facts.Add(new Fact(Loc.Get("Fact_CpuIdle"),
t?.Cpu is { } cpuIdle ? $"{cpuIdle:0} °C" : placeholder));
facts.Add(new Fact(Loc.Get("Fact_GpuIdle"),
t?.Gpu is { } gpuIdle ? $"{gpuIdle:0} °C" : placeholder));

// No sensors — there is no temperature information, so the card stays empty rather than showing a fake figure
if (t == null || !t.SensorsAvailable || t.Cpu == null)
{
return new AcceptanceBlock(BlockKind.Cooling, Status.Unchecked,
new[] { new ValuePart(placeholder, false), new ValuePart(Loc.Get("Unit_Cpu"), true) },
gpuNote, Loc.Get("Cooling_NoSensors"), Loc.Get("Cooling_Details"), Loc.Get("Cooling_AdviceSensors"), facts);
}

// The 80 °C idle mark only changes the wording. Status stays Unchecked.
var conclusion = Loc.Get(t.Cpu >= 80 ? "Cooling_HotIdle" : "Cooling_Idle");
// This block doesn't take a verdict, but its figure and caption are actual measured data,
// not recommendations — that's why the temperature remains here.
return new AcceptanceBlock(BlockKind.Cooling, Status.Unchecked,
new[] { new ValuePart($"{t.Cpu:0}°", false), new ValuePart(Loc.Get("Unit_Cpu"), true) },
gpuNote,
conclusion, Loc.Get("Cooling_Details"), Loc.Get("Cooling_AdviceTest"), facts);
}

/// <summary>
/// What the machine looks like under its own load: the temperature of the last stress test,
/// followed directly by the verdict of that test.
/// </summary>
public static AcceptanceBlock Cooling(IdleTemps idle, TestRecord test)
{
// The GPU-under-load card is a different verdict for the same fan:
// here it's THIS card's temperature and a sentence about the card.
if (test.Source == TestSource.Gpu) { return GpuCooling(idle, test); }

// A failed sensor is no temperature. If such a thing appears here, the
// card falls silent and says so, instead of going green at 0 °C.
if (test.Verdict is not TestVerdictKind cpuVerdict || cpuVerdict == TestVerdictKind.SensorLost || test.CpuTemp is not { } hot)
{
// No verdict, a lost sensor or no CPU temperature falls back to the idle-only card, which is
// always Unchecked.
return Cooling(idle);
}

var dash = Loc.Get("NA");
// A missing clock is shown as "—", not as "0.0 GHz".
string Ghz(double? mhz) => mhz is { } g ? (g / 1000).ToString("0.0", Loc.Culture) : dash;
var status = TestVerdicts.StatusOf(cpuVerdict);
var advice = cpuVerdict switch
{
TestVerdictKind.Overheat => Loc.Get("CoolingTest_AdviceClean"),
TestVerdictKind.Autostop or TestVerdictKind.HotThrottling => Loc.Get("CoolingTest_AdviceCleanSoon"),
TestVerdictKind.AutostopHeldClock => Loc.Get("CoolingTest_AdviceCompare"),
TestVerdictKind.HotButHolds => Loc.Get("CoolingTest_AdviceService"),
_ => null,
};

var facts = new List<Fact>
{
new Fact(Loc.Get("Fact_CpuLoad"), $"{hot:0} °C", status),
new Fact(Loc.Get("Fact_ClockLoad"), Loc.Format("Fact_ClockOf", Ghz(test.CpuClockMhz), Ghz(test.PeakClockMhz))),
new Fact(Loc.Get("Fact_GpuLoad"),
test.GpuTemp is { } g ? $"{g:0} °C" : dash),
new Fact(Loc.Get("Fact_CpuIdle"),
idle?.Cpu is { } i ? $"{i:0} °C" : dash),
new Fact(Loc.Get("Fact_Test"),
Loc.Format("Fact_TestValue", test.Minutes, $"{test.Time:dd.MM HH:mm}", Loc.Get($"Stress_{test.Source}"))),
};
if (test.PowerScheme is { } power)
{
facts.Add(new Fact(Loc.Get("Fact_PowerScheme"), power));
}

var conclusion = Loc.Get($"CoolingTest_{cpuVerdict}");
if (test.GpuVerdict is TestVerdictKind gpuV and (TestVerdictKind.GpuHot or TestVerdictKind.GpuAutostop))
{
// The CPU verdict still remains the title, but a GPU over its limit in the same run
// adds its own sentence and may raise the status.
var gpuStatus = TestVerdicts.StatusOf(gpuV);
// GPU status replaces the CPU status only when it is a problem or the CPU result was normal. A CPU
// problem is never lowered.
if (gpuStatus == Status.Problem || status == Status.Normal) { status = gpuStatus; }
conclusion += " " + Loc.Get($"CoolingTest_{gpuV}");
// The GPU advice is appended to any CPU advice, not put in its place.
advice = (advice == null ? "" : advice + " ") + Loc.Get("CoolingTest_AdviceGpu");
}

NoteVisual note = null;
// A combined CPU+GPU run shows the GPU load temperature in the note. Otherwise the note shows CPU
// idle, if known.
if (test.Source == TestSource.CpuGpu && test.GpuTemp is { } gpuLoadTemp)
{
note = new NoteVisual(Loc.Format("Cooling_GpuLoadNote", System.Math.Round(gpuLoadTemp)));
}
else if (idle?.Cpu is { } cpuIdleTemp)
{
note = new NoteVisual(Loc.Format("Cooling_IdleNote", System.Math.Round(cpuIdleTemp)));
}

return new AcceptanceBlock(BlockKind.Cooling, status,
new[] { new ValuePart($"{hot:0}°", false), new ValuePart(Loc.Get("Unit_UnderLoad"), true) },
note, conclusion,
// A temperature without the engine speed it was measured at is a number held up without a witness:
// the GHz here is what answers "30 minutes at 3.5 or at 2.4?".
Loc.Format("CoolingTest_Details", test.Minutes, Ghz(test.CpuClockMhz)), advice, facts);
}

/// <summary>
/// The cooling block after a GPU stress test: the GPU temperature under load and that test's verdict.
/// CPU clocks are not shown here, as the CPU took no load in this run.
/// </summary>
private static AcceptanceBlock GpuCooling(IdleTemps idle, TestRecord test)
{
// A GPU run without a GPU verdict or temperature falls back to the idle-only card.
if (test.GpuVerdict is not TestVerdictKind gpuVerdict || test.GpuTemp is not { } hot)
{
return Cooling(idle);
}

var placeholder = Loc.Get("NA");
var facts = new List<Fact>
{
new Fact(Loc.Get("Fact_GpuLoad"), $"{hot:0} °C",
TestVerdicts.StatusOf(gpuVerdict)),
new Fact(Loc.Get("Fact_CpuIdle"),
idle?.Cpu is { } i ? $"{i:0} °C" : placeholder),
new Fact(Loc.Get("Fact_Test"),
Loc.Format("Fact_TestValue", test.Minutes, $"{test.Time:dd.MM HH:mm}", Loc.Get("Stress_Gpu"))),
};
return new AcceptanceBlock(BlockKind.Cooling, TestVerdicts.StatusOf(gpuVerdict),
new[] { new ValuePart($"{hot:0}°", false), new ValuePart(Loc.Get("Unit_GpuUnderLoad"), true) },
idle?.Cpu is not { } cpu ? null : new NoteVisual(Loc.Format("Cooling_CpuIdleNote", System.Math.Round(cpu))),
Loc.Get($"CoolingTest_{gpuVerdict}"), Loc.Format("CoolingTest_GpuDetails", test.Minutes),
gpuVerdict == TestVerdictKind.GpuOk ? null : Loc.Get("CoolingTest_AdviceGpu"), facts);
}

public static AcceptanceBlock Storage(IReadOnlyList<DiskHealth> disks)
{
// External drives are left out: this block is about the drives built into the machine.
var list = disks?.Where(d => !d.IsExternal).ToList() ?? new List<DiskHealth>();
if (list.Count == 0) { return Unknown(BlockKind.Storage); }

// Entries are ordered by the numeric value of Status, and among equal statuses the system disk
// comes first. Whichever disk lands at index 0 supplies the block's figure, status, headline and
// advice.
var grades = list.Select(d => (d, v: DiskVerdict(d))).OrderBy(x => x.v.Status)
.ThenByDescending(x => x.d.IsSystem).ToList();
var (worst, (status, verdictKey)) = grades[0];

// A known resource percentage (wear left) is the figure. Without it, reallocated plus pending
// sectors are shown.
IReadOnlyList<ValuePart> parts = worst.ResourcePct is { } left
? new[] { new ValuePart($"{left}%", false), new ValuePart(Loc.Get("Unit_Resource"), true) }
: new[] { new ValuePart((worst.Reallocated + worst.Pending).ToString(), false),
new ValuePart(Plural.Pick(worst.Reallocated + worst.Pending, Loc.Get("Plural_BadSector")), true) };

// Hours are shown in thousands by integer division, so 12,345 h gives 12. Under 1000 hours or
// unknown hours gives the plain OK text.
var details = verdictKey == "Storage_Normal" && worst.PowerOnHours is { } hours && hours >= 1000
? Loc.Format("Storage_Normal", hours / 1000)
: Loc.Get(verdictKey == "Storage_Normal" ? "Storage_Ok" : verdictKey);

var advice = verdictKey switch
{
"Storage_SmartFailed" => Loc.Get("Storage_AdviceUrgent"),
"Storage_Critical" or "Storage_ResourceGone" => Loc.Get("Storage_AdviceReplace"),
"Storage_BadSectors" => Loc.Get("Storage_AdviceBackup"),
"Storage_MediaErrors" => Loc.Get("Storage_AdviceSave"),
"Storage_ResourceLow" => Loc.Get("Storage_AdvicePrepare"),
_ => null,
};

// Each disk's fact carries its own status, not the worst one.
var facts = grades.Select(x => new Fact(x.d.Model, DiskFact(x.d),
x.Item2.Item1)).ToList();

return new AcceptanceBlock(BlockKind.Storage, status, parts,
worst.ResourcePct is { } pct ? new BarVisual(pct / 100.0) : null,
details, DiskLine(worst), advice, facts);
}

/// <summary>
/// The order of these checks decides which key a disk gets. A disk with bad sectors and low
/// resource reports bad sectors. Unknown values (SmartPassed or ResourcePct null) never trip a
/// check.
/// </summary>
public static (Status Status, string VerdictKey) DiskVerdict(DiskHealth d)
{
if (d.SmartPassed == false) { return (Status.Problem, "Storage_SmartFailed"); }
if (d.CriticalWarning) { return (Status.Problem, "Storage_Critical"); }
if (d.ResourcePct is < 10) { return (Status.Problem, "Storage_ResourceGone"); }
if (d.Reallocated + d.Pending > 0) { return (Status.Warning, "Storage_BadSectors"); }
if (d.MediaErrors > 0) { return (Status.Warning, "Storage_MediaErrors"); }
if (d.ResourcePct is < 30) { return (Status.Warning, "Storage_ResourceLow"); }
return (Status.Normal, "Storage_Normal");
}

private static string DiskLine(DiskHealth d)
{
var kind = Loc.Get($"DiskKind_{d.Kind}");
var capacity = d.CapacityBytes is { } c ? " " + Names.DiskGb(c) + " " + Loc.Get("Unit_GB") : "";
return d.PowerOnHours is { } h
? Loc.Format("Storage_Details", kind + capacity, Names.Number(h))
: kind + capacity;
}

private static string DiskFact(DiskHealth d)
{
var resource = d.ResourcePct is { } r ? Loc.Format("Fact_Resource", r) : null;
var temp = d.TempC is { } t ? $"{t} °C" : null;
var smart = d.SmartPassed == null ? null
: d.SmartPassed == true ? Loc.Get("Fact_SmartOk") : Loc.Get("Fact_SmartFailed");
return string.Join(" · ", new[]
{
DiskLine(d), resource, temp, smart,
d.Reallocated + d.Pending > 0 ? Loc.Format("Fact_BadSectors", d.Reallocated, d.Pending) : null,
d.MediaErrors > 0 ? Loc.Format("Fact_MediaErrors", d.MediaErrors) : null,
}.Where(x => x != null));
}

public static AcceptanceBlock Startup(IReadOnlyList<StartupEntry> entries)
{
if (entries == null) { return Unknown(BlockKind.Startup); }

var active = entries.Count(e => e.Enabled);
var disabled = entries.Count - active;
// Only enabled entries count. 15 is still normal and 16 warns. Disabled entries appear only in the
// details.
var status = active <= 15 ? Status.Normal : Status.Warning;

// Enabled entries are listed first, then by name.
var facts = entries.OrderByDescending(e => e.Enabled).ThenBy(e => e.Name)
.Select(e => new Fact(e.Name, e.Enabled ? e.Location : e.Location + " · " + Loc.Get("Fact_Disabled"))).ToList();

return new AcceptanceBlock(BlockKind.Startup, status,
new[] { new ValuePart(active.ToString(), false), new ValuePart(Plural.Pick(active, Loc.Get("Plural_Program")), true) },
null,
status == Status.Warning ? Loc.Get("Startup_Many") : Loc.Get("Startup_Normal"),
Loc.Format("Startup_Details", disabled), status == Status.Warning ? Loc.Get("Startup_Advice") : null, facts);
}

public static AcceptanceBlock Drivers(IReadOnlyList<DeviceProblem> devices, MachineInfo m, DateTime now)
{
var os = string.Join(" ", new[] { m.Windows, m.WindowsVersion }.Where(x => !string.IsNullOrWhiteSpace(x)));
var detail = m.LastUpdate is { } upd ? Loc.Format("Drivers_Details", os, Names.Date(upd)) : os;

var facts = new List<Fact>
{
new Fact(Loc.Get("Fact_Windows"), os + " · " + m.WindowsBuild),
new Fact(Loc.Get("Fact_LastUpdate"), m.LastUpdate is { } u ? Names.Date(u) : Loc.Get("NA")),
new Fact(Loc.Get("Fact_Activation"),
Loc.Get(m.WindowsActivated == true ? "Activation_Yes" : m.WindowsActivated == false ? "Activation_No" : "NA"),
m.WindowsActivated == false ? Status.Warning : null),
AntivirusFact(m.Antivirus),
};

// Without a device list the Windows, activation and antivirus facts are still shown.
if (devices == null) { return Unknown(BlockKind.Drivers) with { Details = detail, Facts = facts }; }

// Any problem on a network device makes the block a problem, whatever the other devices show.
var status = devices.Any(d => d.IsNetwork) ? Status.Problem
: devices.Count > 0 ? Status.Warning : Status.Normal;

// Staleness is only checked when there are no device problems. 61 days since the last update gives
// the stale headline, 60 does not.
var (headline, advice) = status switch
{
Status.Problem => (Loc.Get("Drivers_NoNetwork"), Loc.Get("Drivers_AdviceNetwork")),
Status.Warning => (Loc.Format("Drivers_Some", devices.Count), Loc.Get("Drivers_AdviceInstall")),
_ => m.LastUpdate is { } last && (now - last).TotalDays > 60
? (Loc.Format("Drivers_OkStale", Plural.Format((int)(now - m.LastUpdate.Value).TotalDays, Loc.Get("Plural_Day"))),
Loc.Get("Drivers_AdviceUpdate"))
: (Loc.Get("Drivers_Normal"), null),
};

// A machine without driver problems but with Windows not activated gets the activation warning as its headline.
if (status == Status.Normal && m.WindowsActivated == false)
{
status = Status.Warning;
headline = Loc.Get("Drivers_NotActivated");
advice = Loc.Get("Drivers_AdviceActivate");
}

// The unit reads "no driver" only when every listed device has error code 28.
var detected = devices.Count == 0 ? "Unit_NoErrors"
: devices.All(d => d.ErrorCode == 28) ? "Unit_NoDriver" : "Unit_WithError";

return new AcceptanceBlock(BlockKind.Drivers, status,
new[] { new ValuePart(devices.Count.ToString(), false), new ValuePart(Loc.Get(detected), true) },
null,
headline, detail, advice,
devices.Select(d => new Fact(d.Name, DeviceError(d), d.IsNetwork ? Status.Problem : Status.Warning))
.Concat(facts).ToList());
}

/// <summary>
/// The antivirus state as one fact: the product names, enabled ones first and disabled ones
/// marked as off. <c>null</c> means not checked, not "none found".
/// </summary>
private static Fact AntivirusFact(IReadOnlyList<AntivirusInfo> list)
{
var key = Loc.Get("Fact_Antivirus");
if (list == null) { return new Fact(key, Loc.Get("NA")); }
if (list.Count == 0) { return new Fact(key, Loc.Get("Antivirus_None"), Status.Warning); }

// Enabled products are listed first. The fact warns only when none is enabled.
var names = string.Join("; ", list.OrderByDescending(a => a.Enabled)
.Select(a => a.Enabled ? a.Name : Loc.Format("Antivirus_Off", a.Name)));
return new Fact(key, names, list.Any(a => a.Enabled) ? null : Status.Warning);
}

private static string DeviceError(DeviceProblem d)
{
var code = Loc.Get($"DeviceError_{d.ErrorCode}");
// A text that is null or starts with '[' is treated as having no text for that code, and the
// generic explanation is used.
var explanation = code != null && !code.StartsWith('[') ? code : Loc.Get("DeviceError_Other");
return Loc.Format("Fact_DeviceError", d.ErrorCode, explanation) + (d.Class == null ? "" : " · " + d.Class);
}

private static AcceptanceBlock Unknown(BlockKind kind) => new AcceptanceBlock(kind, Status.Unchecked,
new[] { new ValuePart(Loc.Get("NA"), false) }, null, Loc.Get("Block_NoData"),
Loc.Get("Block_NoDataHint"), null, null);

private static string Wh(long? mWh) => mWh is { } v ? Names.Decimal1(v / 1000d) + " " + Loc.Get("Unit_Wh") : Loc.Get("NA");
}
}
