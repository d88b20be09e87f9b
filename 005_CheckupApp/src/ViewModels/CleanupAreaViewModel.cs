/*
 * Wraps one cleanup area as a selectable list entry with a localized title and text. Update takes
 * size and blocked state from a scan and stores a callback. Checking or unchecking the entry,
 * directly or through Flip, runs that callback.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Checkup.Core;

namespace Checkup.App.ViewModels;

public sealed partial class CleanupAreaViewModel : ObservableObject
{
    private Action? _changed;

    public CleanupAreaViewModel(CleanupArea area)
    {
        // This runs before any Update, so no callback is stored yet and nobody is notified.
        IsChecked = true;
        Area = area;

        Title = Loc.Get($"Cleanup_{area}");
        Text = Loc.Get($"Cleanup_{area}Text");
        SizeText = "";
    }

    public CleanupArea Area { get; }
    public string Title { get; }
    public string Text { get; }

    public override string ToString()
    {
        return Title;
    }

    public long Bytes { get; private set; }
    public string SizeText { get; private set; }

    public string? Blocked { get; private set; }

    public bool HasBlocked
    {
        get
        {
            return Blocked is not null;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return Bytes == 0;
        }
    }

    public void Update(CleanupScan? scan, Action changed)
    {
        this._changed = changed;
        // A null scan gives zero bytes and no blocked reason.
        Bytes = scan?.Bytes ?? 0;
        Blocked = scan?.Blocked;
        SizeText = Names.Size(Bytes);
        // The empty name signals that every property changed, which also refreshes HasBlocked and
        // IsEmpty.
        OnPropertyChanged(string.Empty);
    }

    // \u2500\u2500 Auswahl \u2500\u2500
    [ObservableProperty]
    private bool _isChecked;

    [RelayCommand]
    private void Flip()
    {
        // An area with zero bytes keeps its current check state.
        if (!IsEmpty)
        {
            IsChecked = !IsChecked;
        }
    }

    partial void OnIsCheckedChanged(bool value)
    {
        _changed?.Invoke();
    }
}
