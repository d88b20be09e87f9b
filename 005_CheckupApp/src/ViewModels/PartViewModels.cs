using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Checkup.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Checkup.App.ViewModels;

/// One hardware row in the dashboard of severity groups — a hover pulses the matching milestone chip above.
public sealed partial class HeadPartVm
{
    private readonly Status? status;            // null — the healthy row: green text, no hover, no action
    private readonly DiagnosticsViewModel page;

    public HeadPartVm(string text, Status? status, DiagnosticsViewModel page)
    {
        this.status = status;
        this.page = page;
        Text = text;
        Accent = status is { } s ? Ui.Palette.ForStatus(s) : Ui.Palette.Text;
        Hint = status switch
        {
            Status.Problem => Loc.Get("Headline_ShowProblem"),
            Status.Warning => Loc.Get("Headline_ShowWarning"),
            _ => null,
        };
    }

    public string Text { get; }

    public override string ToString() => Text;

    public Brush Accent { get; }

    public string? Hint { get; }

    /// <summary>
    /// Leaving the row passes null to clear the highlight; the healthy row passes null on hover
    /// too, so it never highlights a chip.
    /// </summary>
    public void Hover(bool on) => page.Highlight(on ? status : null);

    [RelayCommand]
    private void Open()
    {
        // The healthy row has no group to open, so the command does nothing for it.
        if (status is { } s)
        {
            page.OpenGroup(s);
        }
    }
}

/// A proportion bar — the filled share in one colour, the rest in the track colour (battery, loads).
public sealed record BarVm(double Fraction, Brush Fill)
{
    /// <summary>
    /// Clamped so a fraction outside 0..1 never yields a negative star width; 0.3 gives 0.3* filled
    /// and 0.7* rest.
    /// </summary>
    public GridLength FillWidth => new(Math.Clamp(Fraction, 0, 1), GridUnitType.Star);

    public GridLength RestWidth => new(1 - Math.Clamp(Fraction, 0, 1), GridUnitType.Star);
}

/// A count drawn as a row of small squares — the first `Filled` of `Total` in a colour, the rest faint.
public sealed record SegmentsVm(int Filled, int Total, Brush Fill)
{
    /// <summary>
    /// Filled must not be negative, since Enumerable.Range throws on a negative count.
    /// </summary>
    public IReadOnlyList<int> Items => [.. Enumerable.Range(0, Filled)]; // the filled squares — an ItemsControl draws one each

    public GridLength FilledWidth => new(Filled, GridUnitType.Star);

    /// <summary>
    /// Kept at zero or more when Filled exceeds Total; 7 of 5 gives 7* filled and 0* rest.
    /// </summary>
    public GridLength RestWidth => new(Math.Max(0, Total - Filled), GridUnitType.Star);
}

/// One slot of a slot-cells strip (power adapter, memory sticks) — a box filled or empty.
public sealed record SlotVm(string Text, bool Filled, Brush Foreground, Brush Stroke, Brush Fill)
{
    /// <summary>
    /// Empty slots get a dashed outline, 3 on and 2 off; filled slots draw a solid stroke.
    /// </summary>
    public DoubleCollection? Dash => Filled ? null : new DoubleCollection([3, 2]);

    public FontWeight Weight => Filled ? FontWeights.ExtraBold : FontWeights.Bold;

    public override string ToString() => Text;
}

/// The slot cells themselves — one per label, wrapping onto more lines when the strip is narrow.
public sealed record SlotsVm(IReadOnlyList<SlotVm> Slots);

/// The note line under a metric tile — the tile reveals it on hover.
public sealed record NoteVm(string Text)
{
    public override string ToString() => Text;
}

/// The progress screen while an inspection runs — a counter, and the acceptance blocks each
/// lighting up as its group lands (they run in parallel, so in no fixed order).
public sealed class ScanningViewModel : ObservableObject
{
    public const int Total = 9;                 // a section's worth, whether it finished or came up question-marked

    public IReadOnlyList<ScanSlotViewModel> Slots { get; } =
        [.. Enum.GetValues<BlockKind>().Select(k => new ScanSlotViewModel(k))];

    private int _done;

    public string Counter => Loc.Format("Scan_Counter", _done, Total);

    /// Applies one progress value: either a group finished (count it) or a block arrived (fill its slot).
    public void Report(ScanUpdate update)
    {
        if (update.Section is not null)
        {
            // Capped at Total, so extra section reports can never push the counter past "9 of 9".
            _done = Math.Min(Total, _done + 1);
            OnPropertyChanged(nameof(Counter));
        }

        if (update.Block is { } block)
        {
            // One slot exists per BlockKind value; a block whose kind has no slot is dropped, and
            // a second block of the same kind replaces the first.
            Slots.FirstOrDefault(s => s.Kind == block.Kind)?.Fill(block);
        }
    }
}

/// One block slot on the progress screen — its title, then either a spinner or the filled-in rows.
public sealed partial class ScanSlotViewModel : ObservableObject
{
    public ScanSlotViewModel(BlockKind kind)
    {
        Kind = kind;
        Title = Loc.Get($"Block_{kind}");
        Icon = Ui.Icons.ForBlock(kind);
    }

    public BlockKind Kind { get; }

    public string Title { get; }

    public Geometry Icon { get; }

    /// The block once it's arrived — the slot swaps its spinner for the rows.
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsReady), nameof(IsPending))]
    private BlockViewModel? block;

    public bool IsReady => Block is not null;

    public bool IsPending => Block is null;

    public void Fill(AcceptanceBlock block) => Block = new BlockViewModel(block, 0);
}

/// An in-app dialog — same popup window, same scrim and dismiss-by-click-off as the menu popup.
public sealed partial class ConfirmViewModel : ObservableObject
{
    public ConfirmViewModel(string title, string text, string confirmText, Action confirm, Action cancel, bool destructive = false)
    {
        onConfirm = confirm;
        onCancel = cancel;
        IsDanger = destructive;
        Title = title;
        Text = text;
        ConfirmText = confirmText;
    }

    public bool IsDanger { get; }

    public bool IsSafe => !IsDanger;

    public string Title { get; }

    public string Text { get; }

    public string ConfirmText { get; }

    /// <summary>
    /// The commands only invoke the callbacks given to the constructor; this class does nothing
    /// more on confirm or cancel.
    /// </summary>
    [RelayCommand] private void Confirm() => onConfirm();

    [RelayCommand] private void Cancel() => onCancel();

    private readonly Action onConfirm;
    private readonly Action onCancel;
}
