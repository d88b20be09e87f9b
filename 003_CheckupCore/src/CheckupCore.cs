/*
 * Immutable records that describe one acceptance block: its kind and status, a value split into
 * text and unit parts, one of four visual forms under the abstract BlockVisual, a conclusion with
 * details, and optional advice and labelled facts.
 */
using System.Collections.Generic;

namespace Checkup.Core;
public sealed record Fact(string Label, string Value, Status? Accent = null) {
    /// <summary>
    /// Each explicit init property replaces the synthesized one and is seeded from the same
    /// parameter, so with-expressions and deconstruction work as usual.
    /// </summary>
    public string Label { get; init; } = Label;
    public string Value { get; init; } = Value;
    public Status? Accent { get; init; } = Accent;
}

public sealed record ValuePart(string Text, bool IsUnit = false) {
    public string Text { get; init; } = Text;
    public bool IsUnit{ get; init; } = IsUnit;
}

public abstract record BlockVisual;
public sealed record BarVisual(double Fraction) : BlockVisual;
public sealed record SegmentsVisual(int Filled, int Total) : BlockVisual;
public sealed record SlotsVisual(IReadOnlyList<string> Slots) : BlockVisual;
public sealed record NoteVisual(string Text) : BlockVisual;

/// <summary>
/// Record equality compares the Value and Facts lists by reference, so two blocks holding equal
/// items in separate lists are unequal.
/// </summary>
public sealed record AcceptanceBlock(
    BlockKind Kind,
    Status Status,
    IReadOnlyList<ValuePart> Value,
    BlockVisual Visual,
    string Conclusion,
    string Details,
    string? Advice = null,
    IReadOnlyList<Fact>? Facts = null)
{
    public BlockVisual Visual { get; init; } = Visual;
    public string Conclusion { get; init; } = Conclusion;
    public string Details { get; init; } = Details;
    public string? Advice { get; init; } = Advice;
};
