/*
 * Checks diagnostics helpers: cleanup of aged junk files, scrubbing of personal data from bug
 * reports, choice of Russian plural forms, and whether every localisation key the sources can
 * request exists. The last test scans source and XAML files of the repository with regexes, adds
 * keys composed from enum names, and fails on any key Loc cannot resolve.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Checkup.Core;

namespace Checkup.Tests.Diagnostics;

public class CoreTests
{
    [Fact]
    public void JunkWalker_CleansOldFiles_AndKeepsNewOnes()
    {
        // A unique temp folder holds the files and is deleted recursively whatever the outcome.
        var root = Directory.CreateTempSubdirectory("checkup-junk-").FullName;
        try
        {
            var old = DateTime.UtcNow.AddDays(-10);
            string Make(string name, bool aged)
            {
                var path = Path.Combine(root, name);
                File.WriteAllText(path, new string('x', 1000));
                // Backdating creation and write time by ten days makes a file older than the
                // one-day limit below.
                if (aged) { File.SetCreationTimeUtc(path, old); File.SetLastWriteTimeUtc(path, old); }
                return path;
            }
            Directory.CreateDirectory(Path.Combine(root, "setup"));
            var oldFile = Make("a.tmp", true);
            var inner = Make(Path.Combine("setup", "b.tmp"), true);
            var fresh = Make("c.tmp", false);
            var folders = new[] { new JunkFolder(root, TimeSpan.FromDays(1)) };

            // Two aged files of 1000 bytes each, including the one in the subfolder, give 2000
            // bytes and 2 files; the fresh file is not counted.
            Assert.Equal((2000L, 2), JunkWalker.Measure(folders, DateTime.UtcNow, default));
            // Delete reports the same size and count, with zero in the third value.
            Assert.Equal((2000L, 2, 0), JunkWalker.Delete(folders, DateTime.UtcNow, default));
            Assert.False(File.Exists(oldFile) || File.Exists(inner));
            Assert.True(File.Exists(fresh));
        }
        finally { Directory.Delete(root, true); }
    }

    [Fact]
    public void BugReport_ScrubsPersonalData()
    {
        // The lines hold a user path, an e-mail, an account SID, a network share and a machine
        // name; the user and machine names are also passed as words to remove.
        var text = BugReport.Build(new BugReportInfo("1.4", false, true, VerdictsTests.Healthy(DateTime.Now).Machine, true,
            [@"Не открыт C:\Users\ivanov\AppData\Local\Temp\x.log", "Письмо от ivan.petrov@mail.ru",
             "Профиль S-1-5-21-1004336348-1177238915-682003330-1001", @"Нет доступа к \\SRV-FILES\share\a.txt",
             "Ivanov вошёл на DESKTOP-7F3K"],
            ["ivanov", "DESKTOP-7F3K"]));

        foreach (var secret in new[] { "ivanov", "mail.ru", "1004336348", "SRV-FILES", "DESKTOP-7F3K" })
            Assert.DoesNotContain(secret, text, StringComparison.OrdinalIgnoreCase);
        // The user folder is cut to an ellipsis while the hardware model from the machine info
        // survives.
        Assert.Contains(@"C:\Users\…", text);
        Assert.Contains("i5-10500", text);
    }

    [Fact]
    public void Plural_PicksRussianForms() =>
        Assert.Equal(["день", "дня", "дней", "дней", "день", "дня", "дней"],
            new long[] { 1, 2, 5, 11, 21, 104, 112 }.Select(n => Plural.Pick(n, "день|дня|дней")));

    /// <summary>
    /// Every key the diagnostics code asks Loc for: the literal ones in its sources and markup, and
    /// the ones composed from enum values.
    /// </summary>
    [Fact]
    public void EveryKeyTheCodeAsksFor_IsInStrings()
    {
        // Three levels up from this source file's folder is taken as the repository root.
        var repo = Path.GetFullPath(Path.Combine(Here(), "..", "..", ".."));
        var sources = Directory.GetFiles(Path.Combine(repo, "003_CheckupCore", "src"), "*.cs")
            .Concat(new[] { "005_CheckupApp", "006_CheckupHardware" }.SelectMany(p =>
                Directory.GetFiles(Path.Combine(repo, p, "src"), "*.*", SearchOption.AllDirectories)))
            .Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"));
        // Keys built at run time that no regex or enum loop below would find.
        var keys = new HashSet<string> { "NA", "Change_Startup", "Change_PowerScheme", "BugCheck_Unknown" };
        foreach (var file in sources)
        {
            var text = File.ReadAllText(file);
            if (file.EndsWith(".cs"))
                keys.UnionWith(Regex.Matches(text, @"""([A-Z][a-z]+[A-Za-z]*_[A-Za-z0-9]+)""").Select(m => m.Groups[1].Value));
            keys.UnionWith(Regex.Matches(text, @"\{ui:L\s+([A-Z]\w*)\s*\}").Select(m => m.Groups[1].Value));
        }
        foreach (var k in Enum.GetNames<BlockKind>()) keys.UnionWith([$"Block_{k}", $"Hint_{k}"]);
        foreach (var s in Enum.GetNames<Status>()) keys.UnionWith([$"Status_{s}", $"StatusHint_{s}"]);
        foreach (var t in Enum.GetNames<Tweak>()) keys.UnionWith([$"Tweak_{t}", $"Tweak_{t}Text", $"Change_{t}"]);
        foreach (var a in Enum.GetNames<CleanupArea>()) keys.UnionWith([$"Cleanup_{a}", $"Cleanup_{a}Text"]);
        foreach (var v in Enum.GetNames<TestVerdictKind>()) keys.UnionWith([$"Verdict_{v}", $"CoolingTest_{v}"]);
        keys.UnionWith(Enum.GetNames<TestSource>().Select(s => $"Stress_{s}"));
        keys.UnionWith(Enum.GetNames<DiskKind>().Select(k => $"DiskKind_{k}"));
        keys.UnionWith(BugChecks.All.Select(b => $"BugCheck_{b.Name}"));

        // Loc.Get returns "[key]" for a missing key, so any such result is missing; Order makes
        // the failure list sorted.
        Assert.Empty(keys.Where(k => Loc.Get(k) == $"[{k}]").Order());
        // A floor on the count keeps a broken scan from passing with almost no keys.
        Assert.True(keys.Count > 400);
    }

    /// <summary>
    /// CallerFilePath supplies this source file's build-time path, so the scan starts from the
    /// source tree rather than the output folder.
    /// </summary>
    private static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path)!;
}
