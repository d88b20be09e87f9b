using System.Windows;
using System.Windows.Media;
using Checkup.Core;

namespace Checkup.App.Ui;

/// <summary>
/// Палитра окна — из ресурсов, а не из литералов в компонентах:
/// светлая и тёмная темы меняются заменой словаря целиком.
/// Короткие аксессоры для кода, которому нужны сразу три кисти.
/// </summary>
public static class Palette
{
    /// <summary>
    /// The brush is looked up on every call, so a replaced theme dictionary takes effect
    /// immediately. FindResource throws if no dictionary holds the key.
    /// </summary>
    public static Brush Get(string key) => (Brush)System.Windows.Application.Current.FindResource(key);

    public static Brush Text => Get("Text");
    public static Brush Text2 => Get("Text2");
    public static Brush Muted => Get("Muted");
    public static Brush Dim => Get("Dim");
    public static Brush Teal => Get("Teal");
    public static Brush Bad => Get("Bad");
    public static Brush Warn => Get("Warn");
    public static Brush Line => Get("Line");
    public static Brush Line2 => Get("Line2");
    public static Brush Neutral => Get("Neutral");

    /// <summary>
    /// NotApplicable and any unlisted status fall back to Muted.
    /// </summary>
    public static Brush ForStatus(Status status) => status switch
    {
        Status.Normal => Teal,
        Status.Warning => Warn,
        Status.Problem => Bad,
        _ => Muted,
    };

    /// <summary>
    /// Only NotApplicable switches to Line, Dim and Muted. Every other status, unchecked included,
    /// uses Line2, Text2 and Text.
    /// </summary>
    public static Brush LineFor(Status status) => status == Status.NotApplicable ? Line : Line2;
    public static Brush IconFor(Status status) => status == Status.NotApplicable ? Dim : Text2;
    public static Brush AdviceFor(Status status) => Text;
    public static Brush ValueFor(Status status) => status == Status.NotApplicable ? Muted : Text;
}
