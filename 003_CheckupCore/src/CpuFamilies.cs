using System.Text.RegularExpressions;

namespace Checkup.Core;

/// <summary>
/// CPU families that run at their clock limit by design  -  the rule table of the thermal checks.
/// </summary>
public static partial class CpuFamilies
{
	/// <summary>
	/// Whether the CPU is a Ryzen 7000 to 9000 or an unlocked Intel 13th or 14th generation
	/// K part, which run at their clock limit by design rather than from a cooling problem.
	/// </summary>
	public static bool RunsAtLimitByDesign(string? cpuName) =>
		cpuName is not null && (Ryzen().IsMatch(cpuName) || IntelK().IsMatch(cpuName));

	/// <summary>The Ryzen 7000 to 9000 series.</summary>
	[GeneratedRegex(@"\bRyzen\s+\d\s+[789]\d{3}(?:X3D|X|GE|G|F)?\b", RegexOptions.IgnoreCase)]
	private static partial Regex Ryzen();

	/// <summary>An unlocked Intel Core 13th or 14th generation K part.</summary>
	[GeneratedRegex(@"\bi[3579]-1[34]\d{3}K[FS]?\b", RegexOptions.IgnoreCase)]
	private static partial Regex IntelK();
}
