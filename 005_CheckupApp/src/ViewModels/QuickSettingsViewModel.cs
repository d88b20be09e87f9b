/*
 * View models behind a settings page with three views (main tweaks, startup apps, cleanup), where
 * every action is forwarded to MainViewModel and results come back through Update, SetStartup,
 * SetScan and SetCleanup. The Page value decides which view shows. CleanupState and the checked
 * areas decide what the cleanup view shows and whether cleaning can start. TweakViewModel and
 * StartupItemViewModel each wrap one item and hand clicks to a callback supplied by MainViewModel.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Checkup.App.Ui;
using Checkup.Core;

namespace Checkup.App.ViewModels;

// Quick settings with two sub-pages, Startup apps and Cleanup.
// Each swaps the main page for its own editor: Windows tweaks in the quick settings page, every
// startup app as an on/off switch in the startup page, and the junk in the cleanup page.
public sealed partial class QuickSettingsViewModel : ObservableObject
{
    private readonly MainViewModel _main;

    /// <summary>
    /// Changing Page also raises IsMain, IsStartup and IsCleanup, so bindings on those flags follow
    /// the page switch.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsMain), nameof(IsStartup), nameof(IsCleanup))]
    private SettingsPage _page;

    // Startup apps, one entry per app.
    [ObservableProperty]
    private IReadOnlyList<StartupItemViewModel> _startup = [];
    [ObservableProperty] private string _startupSummary = "";
    [ObservableProperty] private string _startupRowText = "";
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasStartupOthers))] private string _startupOthers = "";

    public bool HasStartupOthers => StartupOthers.Length > 0;

    // Cleanup.
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsScanning), nameof(IsCleaning), nameof(CanClean), nameof(CleanText), nameof(ShowAreas)), NotifyCanExecuteChangedFor(nameof(CleanCommand))]
    private CleanupState _cleanupState;
    [ObservableProperty] private string _cleanupStatus = "";

    public QuickSettingsViewModel(MainViewModel main)
    {
        _main = main;
        // The tweak rows are built once here, one per entry in QuickSettings.All; after that,
        // Update only changes their state.
        Items = [.. QuickSettings.All.Select(t => new TweakViewModel(t, _main.ToggleTweak))];
        // There is one area per CleanupArea value, whether or not a scan reports it.
        Areas = [.. System.Enum.GetValues<CleanupArea>().Select(a => new CleanupAreaViewModel(a))];
    }

    public IReadOnlyList<TweakViewModel> Items { get; }
    public IReadOnlyList<CleanupAreaViewModel> Areas { get; }

    public bool IsMain => Page == SettingsPage.Main;
    public bool IsStartup => Page == SettingsPage.Startup;
    public bool IsCleanup => Page == SettingsPage.Cleanup;

    /// <summary>
    /// Setting Startup does not raise this property, so SetStartup raises it by hand.
    /// </summary>
    public bool HasStartup => Startup.Count > 0;

    public bool IsScanning => CleanupState == CleanupState.Scanning;
    public bool IsCleaning => CleanupState == CleanupState.Cleaning;
    /// <summary>
    /// Areas show only once a scan has produced results: Ready, Cleaning, Done or any later state.
    /// </summary>
    public bool ShowAreas => CleanupState is not (CleanupState.Idle or CleanupState.Scanning);

    /// <summary>
    /// For example, checked areas of 300 and 0 bytes plus an unchecked area of 500 bytes give 300.
    /// Zero-byte areas never count.
    /// </summary>
    private long Selected => Areas.Where(a => a.IsChecked && a.Bytes > 0).Sum(a => a.Bytes);
    /// <summary>
    /// This parses as (state is Ready or Done) &amp;&amp; Selected &gt; 0, so Idle, Scanning and
    /// Cleaning always disable cleaning.
    /// </summary>
    public bool CanClean => CleanupState is CleanupState.Ready or CleanupState.Done && Selected > 0;

    public string CleanText => Selected > 0
        ? Loc.Format("Cleanup_Button", Names.Size(Selected))
        : Loc.Get("Cleanup_Nothing");

    /// <summary>
    /// The read callback is called once per tweak, and its state and reason go straight into that
    /// row.
    /// </summary>
    public void Update(System.Func<Tweak, (TweakState, string?)> read)
    {
        foreach (TweakViewModel item in Items)
        {
            (TweakState state, string? reason) = read(item.Tweak);
            item.Update(state, reason);
        }
    }

    // The Startup apps page.
    public void SetStartup(IReadOnlyList<StartupItem> items, int others)
    {
        // The whole list is replaced, so each row reflects the items passed in this call.
        Startup = [.. items.Select(i => new StartupItemViewModel(i, _main.ToggleStartup))];
        int on = items.Count(i => i.Enabled);
        // For example, 5 items with 3 enabled format Startup_Count with 3 and 5.
        StartupSummary = items.Count == 0 ? Loc.Get("Startup_Empty") : Loc.Format("Startup_Count", on, items.Count);
        // An empty string turns HasStartupOthers false, which hides the line.
        StartupOthers = others > 0 ? Loc.Format("Startup_Others", others) : "";
        StartupRowText = items.Count == 0
            ? Loc.Get("Startup_Empty")
            : Loc.Format("Settings_StartupRowText", on, items.Count);
        OnPropertyChanged(nameof(HasStartup));
    }

    // The Cleanup page.
    public void SetScan(IReadOnlyList<CleanupScan> scan)
    {
        foreach (CleanupAreaViewModel area in Areas)
        {
            // An area missing from the scan gets null. OnAreaChecked is passed so that later
            // checkbox changes refresh the clean button.
            area.Update(scan.FirstOrDefault(s => s.Area == area.Area), OnAreaChecked);
        }

        CleanupState = CleanupState.Ready;
        CleanupStatus = "";
        // CanClean and CleanText depend on the area values just updated, which the CleanupState
        // notifications alone would not refresh.
        OnAreaChecked();
    }

    public void SetCleanup(CleanupState state, string status)
    {
        CleanupState = state;
        CleanupStatus = status;
    }

    /// <summary>
    /// Called whenever an area's checkbox changes or a scan lands, because these values depend on
    /// Areas, which no generated property tracks.
    /// </summary>
    private void OnAreaChecked()
    {
        OnPropertyChanged(nameof(CanClean));
        OnPropertyChanged(nameof(CleanText));
        CleanCommand.NotifyCanExecuteChanged();
    }

    public void Reset() => Page = SettingsPage.Main;

    [RelayCommand]
    private void OpenStartup()
    {
        // The list is refreshed before the page switches, so the page opens on current data.
        _main.RefreshStartupList();
        Page = SettingsPage.Startup;
    }

    [RelayCommand]
    private void OpenCleanup()
    {
        Page = SettingsPage.Cleanup;
        // A new scan starts only from Idle or Done. Ready keeps the earlier results, and a running
        // scan or clean is not restarted.
        if (CleanupState is CleanupState.Idle or CleanupState.Done)
        {
            _main.ScanCleanupAsync();
        }
    }

    [RelayCommand]
    private void Back() => Page = SettingsPage.Main;

    [RelayCommand]
    private Task Rescan() => _main.ScanCleanupAsync();

    /// <summary>
    /// This uses the same filter as Selected, so the area list and the byte total passed on always
    /// match.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanClean))]
    private void Clean() => _main.AskCleanup(
        Areas.Where(a => a.IsChecked && a.Bytes > 0).Select(a => a.Area).ToList(),
        Selected);
}

// A Windows tweak that toggles on and off, settings page style. A click only toggles it while it
// is on or off.
public sealed partial class TweakViewModel : ObservableObject
{
    private readonly System.Action<Tweak> _toggle;

    public TweakViewModel(Tweak tweak, System.Action<Tweak> toggle)
    {
        _toggle = toggle;
        Tweak = tweak;
        // Resource keys come from the enum name, for example Tweak_NoAds and Tweak_NoAdsText.
        Title = Loc.Get($"Tweak_{tweak}");
        Text = Loc.Get($"Tweak_{tweak}Text");
        Icon = tweak switch
        {
            Tweak.ExplorerThisPc => Icons.Desktop,
            Tweak.HighPerformance => Icons.Bolt,
            Tweak.NoAds => Icons.Megaphone,
            Tweak.DesktopIcons => Icons.Folder,
            Tweak.NoFastStartup => Icons.Restart,
            _ => Icons.FileExtension,
        };
        // A row stays Unavailable, and cannot toggle, until the first Update.
        State = TweakState.Unavailable;
        Hint = "";
    }

    public Tweak Tweak { get; }
    public string Title { get; }
    public string Text { get; }
    public Geometry Icon { get; }

    public override string ToString() => Title;

    public TweakState State { get; private set; }

    public bool IsOn => State == TweakState.On;
    /// <summary>
    /// AlreadyOn and Unavailable rows show their state but ignore clicks.
    /// </summary>
    public bool CanToggle => State is TweakState.Off or TweakState.On;

    /// <summary>
    /// Off and On give empty text, since the switch itself shows them.
    /// </summary>
    public string StateText => State switch
    {
        TweakState.AlreadyOn => Loc.Get("Tweak_AlreadyOn"),
        TweakState.Unavailable => Loc.Get("Tweak_Unavailable"),
        _ => "",
    };

    public string Hint { get; private set; }

    public void Update(TweakState state, string? reason)
    {
        State = state;
        // The reason is used only for states other than Off, On and AlreadyOn. A null reason
        // falls back to the generic read-failed text.
        Hint = state switch
        {
            TweakState.Off => Loc.Get("Tweak_HintOff"),
            TweakState.On => Loc.Get("Tweak_HintOn"),
            TweakState.AlreadyOn => Loc.Get("Tweak_HintAlready"),
            _ => reason ?? Loc.Get("Tweak_ReadFailed"),
        };
        // An empty property name signals that every property changed, covering State, Hint and the
        // values derived from them at once.
        OnPropertyChanged(string.Empty);
    }

    [RelayCommand]
    private void Toggle()
    {
        if (CanToggle)
        {
            _toggle(Tweak);
        }
    }
}

// One app in the startup list, a toggle with the program behind it as small text.
public sealed partial class StartupItemViewModel
{
    /// <summary>
    /// This is not an observable object, and every value is read from Item, so a changed app shows
    /// up only through a new instance from SetStartup.
    /// </summary>
    private readonly System.Action<StartupItem> _toggle;

    public StartupItemViewModel(StartupItem item, System.Action<StartupItem> toggle)
    {
        _toggle = toggle;
        Item = item;
    }

    public StartupItem Item { get; }

    public string Title => Item.Name;
    public override string ToString() => Title;
    public string Details => Item.Details;
    public bool HasDetails => !string.IsNullOrEmpty(Item.Details);

    public bool IsOn => Item.Enabled;

    /// <summary>
    /// A non-null CantChange both blocks toggling and replaces the on/off hint with its own text.
    /// </summary>
    public bool CanToggle => Item.CantChange is null;

    public string Hint => Item.CantChange ?? Loc.Get(Item.Enabled ? "Startup_HintOn" : "Startup_HintOff");

    [RelayCommand]
    private void Toggle()
    {
        if (CanToggle)
        {
            _toggle(Item);
        }
    }
}
