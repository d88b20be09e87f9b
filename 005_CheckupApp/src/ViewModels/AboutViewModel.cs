using System.Reflection;
using System.Windows.Media;
using Checkup.App.Ui;
using Checkup.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Checkup.App.ViewModels;

/// <summary>The "About" sheet: version, the two donation QRs (Telegram and
/// the support link), each with its own shortened address line, and — when
/// the folder was present — a link to the third-party license texts.
/// </summary>
public sealed partial class AboutViewModel : ObservableObject
{
    private readonly string? _support;
    private readonly string? _licenses;
    private readonly Action _close;
    private readonly Action? _report;

    public AboutViewModel(string? supportUrl, string? licensesFolder, Action close,
                          Action? report = null)
    {
        TelegramAddress = Author.Short("https://t.me/example_dev");
        Version = Loc.Format("About_Version", ShortVersion(typeof(AboutViewModel).Assembly.GetName().Version));
        _support = supportUrl;
        _licenses = licensesFolder;
        _close = close;
        _report = report;

        (TelegramQr, TelegramQrSize) = Qr.Make("https://t.me/example_dev");
        // Without a support link the support QR, its size and its address line keep their defaults
        // (null and 0), and HasSupport hides them.
        if (supportUrl is not null)
        {
            (SupportQr, SupportQrSize) = Qr.Make(supportUrl);
            SupportAddress = Author.Short(supportUrl);
        }
    }

    public ImageSource? TelegramQr { get; }
    public double TelegramQrSize { get; }
    public string TelegramAddress { get; }

    public ImageSource? SupportQr { get; }
    public double SupportQrSize { get; }
    public string? SupportAddress { get; }

    /// <summary>
    /// These flags follow the constructor arguments. The open commands below check the same nulls,
    /// so firing one while it is hidden does nothing.
    /// </summary>
    public bool HasSupport => _support is not null;
    public bool HasLicenses => _licenses is not null;
    public bool HasReport => _report is not null;

    [RelayCommand] private void Report() => _report?.Invoke();

    /// <summary>App version, shortened ("1.0.2", not "1.0.2.0"); the build
    /// number only appears when it is set.</summary>
    public string Version { get; }

    internal static string ShortVersion(Version? v)
        => v is null ? "?"
           : v.Build > 0 ? $"{v.Major}.{v.Minor}.{v.Build}"
           : $"{v.Major}.{v.Minor}";

    [RelayCommand] private void OpenTelegram() => Shell.OpenLink("https://t.me/example_dev");
    [RelayCommand] private void OpenSupport() { if (_support is not null) Shell.OpenLink(_support); }
    [RelayCommand] private void OpenLicenses() { if (_licenses is not null) Shell.OpenFolder(_licenses); }
    [RelayCommand] private void Close() => _close.Invoke();
}
