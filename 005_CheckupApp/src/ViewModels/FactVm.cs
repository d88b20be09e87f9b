/*
 * Holds one labelled value and the brush for drawing it; ToString joins them as "Label: Value".
 */
using Checkup.App.Ui;
using Checkup.Core;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;

namespace Checkup.App.ViewModels;

/// <summary>Single fact of the specs.</summary>
public sealed record FactVm(string Label, string Value, Brush ValueBrush)
{
    public override string ToString() => Label + ": " + Value;
}
