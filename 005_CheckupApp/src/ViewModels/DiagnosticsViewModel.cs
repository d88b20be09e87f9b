/*
 * Builds what the diagnostics screen binds to from an AcceptanceResult: a headline, a hardware
 * subtitle, spec facts and one BlockViewModel per result block. DiagnosticsViewModel tracks the
 * block selected for details and lets the user step between blocks of the same status. It also
 * dims blocks whose status does not match a highlighted one, and passes settings and revert
 * actions to MainViewModel. BlockViewModel turns one block into localized texts, brushes, icons,
 * styled text segments and a visual model chosen by the block's visual type.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Checkup.App.Ui;
using Checkup.Core;
using Binding = System.Windows.Data.Binding;
using IValueConverter = System.Windows.Data.IValueConverter;
using DoubleCollection = System.Windows.Media.DoubleCollection;
using Geometry = System.Windows.Media.Geometry;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using CornerRadius = System.Windows.CornerRadius;
using DependencyProperty = System.Windows.DependencyProperty;
using FontWeight = System.Windows.FontWeight;
using FontWeights = System.Windows.FontWeights;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using FrameworkElement = System.Windows.FrameworkElement;
using GridLength = System.Windows.GridLength;
using MultiBinding = System.Windows.Data.MultiBinding;
using Thickness = System.Windows.Thickness;
using TextAlignment = System.Windows.TextAlignment;
using VisualStateManager = System.Windows.VisualStateManager;
using Visibility = System.Windows.Visibility;
using Color = System.Windows.Media.Color;
using MenuItem = System.Windows.Controls.MenuItem;
using Point = System.Windows.Point;

namespace Checkup.App.ViewModels;

public sealed partial class DiagnosticsViewModel : ObservableObject
{
    private readonly MainViewModel _main;

    public DiagnosticsViewModel(AcceptanceResult result, MainViewModel main,
        IReadOnlyList<Notice> notices, IReadOnlyList<string> changes, QuickSettingsViewModel settings)
    {
        _main = main;
        Notices = notices;
        Settings = settings;

        // Each headline part gets a reference back to this view model.
        Headline = Checkup.Core.Headline.ForAcceptance(result.Blocks)
            .Select(p => new HeadPartVm(p.Text, p.Accent, this)).ToList();
        // Without a hardware list, falls back to device kind plus model, then CPU, RAM and
        // Windows, in that order.
        var hardware = result.Hardware ?? new[]
        {
            Loc.Get(result.DeviceKind == DeviceKind.Laptop ? "Device_Laptop" : "Device_Desktop") + " " + result.Model,
            result.Cpu, result.Ram, result.Windows,
        };
        // Scan time is rounded to whole seconds and appended last, all joined with " · "; for
        // example, 12.6 s becomes 13.
        Subtitle = string.Join(" · ", hardware.Append(Loc.Format("Diagnostics_ScanTook",
            (int)System.Math.Round(result.ScanTime.TotalSeconds))));
        Specs = (result.Specs ?? System.Array.Empty<Fact>()).Select(f => new FactVm(f.Label, f.Value, Palette.Text)).ToList();
        // Index is each block's position in result.Blocks.
        Blocks = result.Blocks.Select((b, i) => new BlockViewModel(b, i)).ToList();
        SetChanges(changes);
    }

    public void SetChanges(IReadOnlyList<string> changes)
    {
        // Can be called again after construction; both properties are observable, so bound views
        // update. An empty list gives an empty hint; otherwise names are joined with ", ".
        HasChanges = changes.Count > 0;
        RevertHint = HasChanges ? Loc.Format("Revert_Hint", string.Join(", ", changes)) : "";
    }

    public QuickSettingsViewModel Settings { get; }

    public IReadOnlyList<HeadPartVm> Headline { get; }
    public string Subtitle { get; }
    public IReadOnlyList<FactVm> Specs { get; }
    public bool HasSpecs => Specs.Count > 0;

    public IReadOnlyList<BlockViewModel> Blocks { get; }
    public IReadOnlyList<Notice> Notices { get; }
    public bool HasNotices => Notices.Count > 0;

    /// <summary>
    /// The three listed properties are computed from Selected and have no field, so they need these
    /// explicit notifications.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSelection), nameof(HasGroup), nameof(GroupText))]
    private BlockViewModel? _selected;

    public bool HasSelection => Selected != null;

    [RelayCommand]
    private void OpenDetails(BlockViewModel block) => Selected = block;

    public void Highlight(Status? status)
    {
        // A null status undims every block; otherwise every block with a different status is
        // dimmed.
        foreach (var b in Blocks) b.IsDimmed = status != null && b.Status != status;
    }

    public void OpenGroup(Status status)
    {
        // Clears any dimming, then selects the first block with that status; if none matches,
        // Selected becomes null.
        Highlight(null);
        Selected = Blocks.FirstOrDefault(b => b.Status == status);
    }

    /// <summary>
    /// Only statuses ordered below Status.Info form a group; Info and later statuses, or no
    /// selection, give an empty list. The list is rebuilt on each access.
    /// </summary>
    private List<BlockViewModel> Group => Selected is { Status: < Status.Info }
        ? Blocks.Where(b => b.Status == Selected.Status).ToList() : new();
    public bool HasGroup => Group.Count > 1;
    /// <summary>
    /// The position is 1-based, so the second of three blocks gives the arguments 2 and 3.
    /// </summary>
    public string GroupText => HasGroup ? Loc.Format("Details_Of", Group.IndexOf(Selected!) + 1, Group.Count) : "";

    [RelayCommand] private void PrevInGroup() => Step(-1);
    [RelayCommand] private void NextInGroup() => Step(1);

    private void Step(int delta)
    {
        var group = Group;
        // Wraps around: with three blocks, index 0 and delta -1 gives (0 - 1 + 3) % 3 = 2, the
        // last block; adding Count keeps the operand nonnegative.
        if (group.Count > 1)
            Selected = group[(group.IndexOf(Selected!) + delta + group.Count) % group.Count];
    }

    [RelayCommand]
    private void CloseDetails()
    {
        // MainViewModel is notified only when the settings pane was actually open.
        Selected = null;
        if (IsSettingsOpen)
        {
            IsSettingsOpen = false;
            _main.OnSettingsClosed();
        }
    }

    [ObservableProperty] private bool _isSettingsOpen;

    [RelayCommand]
    private void OpenSettings()
    {
        // Settings data is refreshed before the pane is shown so it reflects the current state.
        _main.RefreshQuickSettings();
        _main.RefreshStartupList();
        IsSettingsOpen = true;
    }

    [ObservableProperty] private bool _hasChanges;
    [ObservableProperty] private string _revertHint = "";

    [RelayCommand]
    private void Revert() => _main.AskRevert();
}

/// <summary>One result block in the diagnostics.</summary>
public sealed partial class BlockViewModel : ObservableObject
{
    public BlockViewModel(AcceptanceBlock block, int index)
    {
        Index = index;
        Status = block.Status;

        // Texts are looked up by keys built from the block kind or status, for example "Block_"
        // plus the kind name.
        Title = Loc.Get($"Block_{block.Kind}");
        Hint = Loc.Get($"Hint_{block.Kind}");
        Icon = Icons.ForBlock(block.Kind);
        IconBrush = Palette.IconFor(block.Status);

        StatusIcon = Icons.ForStatus(block.Status);
        StatusText = Loc.Get($"Status_{block.Status}");
        StatusHint = Loc.Get($"StatusHint_{block.Status}");
        StatusBrush = Palette.ForStatus(block.Status);
        LineBrush = Palette.LineFor(block.Status);
        // Only Info blocks get a dashed line (dash 2, gap 1); null draws a solid line.
        LineDash = block.Status == Status.Info ? new DoubleCollection { 2, 1 } : null;

        Conclusion = block.Conclusion;
        Advice = block.Advice;
        AdviceBrush = Palette.AdviceFor(block.Status);
        Details = block.Details;
        // A fact with an accent uses that status's brush for its value; otherwise the normal text
        // brush.
        Facts = (block.Facts ?? System.Array.Empty<Fact>())
            .Select(f => new FactVm(f.Label, f.Value, f.Accent != null ? Palette.ForStatus(f.Accent.Value) : Palette.Text)).ToList();

        // The conclusion uses the main text brush when it stands alone and the dimmer Text2 brush
        // when extra-bold advice follows it.
        var text = new List<Segment>
        {
            new(block.Conclusion, null, null, block.Advice == null ? Palette.Text : Palette.Text2),
        };
        if (block.Advice is { } advice)
        {
            text.Add(new Segment(" " + advice, null, FontWeights.ExtraBold, AdviceBrush));
        }
        Text = text;

        var valueBrush = Palette.ValueFor(block.Status);
        var parts = new List<Segment>();
        // Parts are separated by single-space segments. Unit parts are size 18, bold and muted;
        // other parts use the status value brush. For example, "16" followed by unit "GB" gives
        // three segments.
        foreach (var part in block.Value)
        {
            if (parts.Count > 0) parts.Add(new Segment(" ", null, null, null));

            parts.Add(part.IsUnit
                ? new Segment(part.Text, 18, FontWeights.Bold, Palette.Muted)
                : new Segment(part.Text, null, null, valueBrush));
        }

        Value = parts;
        // The visual model follows the visual's type. Null memory slots become localized empty
        // slots with transparent fill, and unrecognized types give null.
        Visual = block.Visual switch
        {
            BarVisual bar => new BarVm(bar.Fraction, Palette.Neutral),
            SegmentsVisual seg => new SegmentsVm(seg.Filled, seg.Total, Palette.Neutral),
            SlotsVisual slots => new SlotsVm(slots.Slots.Select(s => s is null
                ? new SlotVm(Loc.Get("Memory_SlotEmpty"), false,
                    Palette.Muted, Palette.Line2, Brushes.Transparent)
                : new SlotVm(s, true,
                    Palette.Text, Palette.Line2, Palette.Get("HoverFill"))).ToList()),
            NoteVisual note => new NoteVm(note.Text),
            _ => null,
        };
    }

    public int Index { get; }
    public Status Status { get; }
    public string Title { get; }
    public string Hint { get; }
    public Geometry Icon { get; }
    public Brush IconBrush { get; }

    public Geometry StatusIcon { get; }
    public string StatusText { get; }
    public string StatusHint { get; }
    public Brush StatusBrush { get; }
    public Brush LineBrush { get; }
    public DoubleCollection? LineDash { get; }

    public IReadOnlyList<Segment> Value { get; }

    public object? Visual { get; }

    public string Conclusion { get; }
    public string? Advice { get; }
    public Brush AdviceBrush { get; }
    public bool HasAdvice => Advice != null;
    public IReadOnlyList<Segment> Text { get; }
    public string Details { get; }
    public bool HasDetails => Details.Length > 0;
    public IReadOnlyList<FactVm> Facts { get; }
    [ObservableProperty]
    private bool _isDimmed;

    /// <summary>
    /// Gives the title and localized status, for example "Title, StatusText".
    /// </summary>
    public override string ToString() => Title + ", " + StatusText;
}
