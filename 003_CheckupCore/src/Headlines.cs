namespace Checkup.Core;

/// <summary>One colored piece of the headline (severity color or gray body text).</summary>
public sealed record TextPart(string Text, Status? Accent = null);

/// <summary>
/// The acceptance card's composed headline. Built from counts only, so it stays pure domain
/// logic; the platform projects it into color runs.
/// </summary>
public static class Headline
{
	public static IReadOnlyList<TextPart> ForAcceptance(int problems, int warnings)
	{
		if (problems == 0 && warnings == 0)
			return [new TextPart(Loc.Get("Headline_AllGood"))];
		// The trailing space separates "Found" from the first count part.
		var parts = new List<TextPart> { new(Loc.Get("Headline_Found") + " ") };
		if (problems > 0) parts.Add(new(Plural.Format(problems, Loc.Get("Plural_Problem")), Status.Problem));
		// The connective appears only when both counts are positive. With 2 problems and 0
		// warnings the result is "Found" plus the problem part alone.
		if (problems > 0 && warnings > 0) parts.Add(new(" " + Loc.Get("Headline_And") + " "));
		if (warnings > 0) parts.Add(new(Plural.Format(warnings, Loc.Get("Plural_Remark")), Status.Warning));
		return parts;
	}

	public static IReadOnlyList<TextPart> ForAcceptance(IEnumerable<AcceptanceBlock> blocks)
	{
		// The blocks are materialised once so that both counts enumerate the same snapshot.
		var list = blocks.ToList();
		// Only the Problem and Warning statuses are counted, and blocks with any other status do
		// not affect the headline.
		return ForAcceptance(list.Count(b => b.Status == Status.Problem), list.Count(b => b.Status == Status.Warning));
	}
}

/// <summary>One emission from a streaming acceptance scan.</summary>
public sealed record ScanUpdate(string Section, AcceptanceBlock? Block = null);
