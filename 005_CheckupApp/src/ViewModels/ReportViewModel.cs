/*
 * Two dialog view models. ReportViewModel holds a fixed report text, copies it to the clipboard,
 * and keeps the copy result in a three-state flag that sets the button label. It offers log
 * commands only when a logs folder or delete callback was supplied. MessageViewModel shows text
 * and closes through its callback.
 */
using Checkup.App.Ui;
using Checkup.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Checkup.App.ViewModels;

/// <summary>"Report a problem": the plain-text snapshot, copyable, with a
/// link to where to send it.
/// </summary>
public sealed partial class ReportViewModel : ObservableObject
{
    /// <summary>
    /// Copied is null before any copy attempt, then true or false according to the clipboard
    /// result; each change re-raises CopyText and IsCopied.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CopyText), nameof(IsCopied))]
    private bool? _copied;

    private readonly string? _logsFolder;
    private readonly Action _close;

    public ReportViewModel(string report, string? logsFolder, Action close, Action? deleteLogs = null)
    {
        _logsFolder = logsFolder;
        _close = close;
        _deleteLogs = deleteLogs;
        Report = report;
    }

    private readonly Action? _deleteLogs;
    public string Report { get; }
    /// <summary>
    /// The view can use these flags to hide commands whose folder or callback is missing.
    /// </summary>
    public bool HasLogs => _logsFolder is not null;
    public bool HasDeleteLogs => _deleteLogs is not null;

    [RelayCommand] private void DeleteLogs() => _deleteLogs?.Invoke();

    public bool IsCopied => Copied == true;
    public string CopyText => Copied switch
    {
        true => Loc.Get("Report_Copied"),
        false => Loc.Get("Report_CopyFailed"),
        null => Loc.Get("Report_Copy")
    };

    [RelayCommand]
    private void Copy() => Copied = ClipboardText.TrySet(Report);

    [RelayCommand] private void OpenTelegram() => Shell.OpenLink("https://t.me/example_dev");
    /// <summary>
    /// Does nothing when no logs folder was given.
    /// </summary>
    [RelayCommand] private void OpenLogs() { if (_logsFolder is not null) Shell.OpenFolder(_logsFolder); }
    [RelayCommand] private void Close() => _close.Invoke();
}

/// <summary>A tiny generic message window.</summary>
public sealed partial class MessageViewModel : ObservableObject
{
    private readonly Action? _close;

    public MessageViewModel(string text, Action close)
    {
        _close = close;
        Text = text;
    }

    public string Text { get; }
    public bool CanClose => _close is not null;

    [RelayCommand] private void Close() => _close?.Invoke();
}
