using System.Windows.Media;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Checkup.Core;

namespace Checkup.App.ViewModels;

/// One tab of the workflow. Icon and hint are kept as they are; the visible label follows the UI language.
public sealed partial class TabViewModel : ObservableObject
{
    /// <summary>
    /// The owner is stored so that Open can pass the tab switch to it. Index is the value it
    /// receives.
    /// </summary>
    public TabViewModel(int index, string title, Geometry icon, string hint, MainViewModel owner)
    {
        _owner = owner;
        Index = index;
        Title = title;
        Icon = icon;
        Hint = hint;
    }

    public int Index { get; }
    public string Title { get; }
    public Geometry Icon { get; }
    public string Hint { get; }

    public override string ToString() => Title;

    private MainViewModel _owner;

    private double? _progress;
    private string? _timer;

    [RelayCommand]
    private void Open()
    {
        _owner.OpenTab(Index);
    }

    /// The visible label. The running-test tab also shows the elapsed time.
    public string Label => _timer is null ? Title : Loc.Format("Tab_Timer", Title, _timer);

    public bool IsCurrent { get; private set; }
    public bool IsEnabled { get; private set; }

    /// <summary>
    /// Without a value this reads as 0, so the binding always gets a number.
    /// </summary>
    public double Progress => _progress ?? 0;

    public void SetState(bool current, bool enabled)
    {
        IsCurrent = current;
        IsEnabled = enabled;
        // An empty property name tells WPF that every property changed, so Label, Progress,
        // IsCurrent and IsEnabled refresh together.
        OnPropertyChanged(string.Empty);
    }

    /// The progress bar along the tab's lower edge. No value means no bar.
    public void SetTimer(double? progress, string? timer = null)
    {
        _progress = progress;
        _timer = timer;
        // SetTimer refreshes everything for the same reason. Label depends on the timer text.
        OnPropertyChanged(string.Empty);
    }
}
