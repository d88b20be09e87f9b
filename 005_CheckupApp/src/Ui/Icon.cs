/*
 * A control that only holds a path geometry and a stroke thickness as dependency properties, so
 * styles, templates and bindings can set them; it draws nothing itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Checkup.App.Ui;

/// <summary>Линейная иконка по пути. Цвет берёт из Foreground.</summary>
public sealed class Icon : Control
{
    /// <summary>
    /// No default metadata is given, so Data stays null until set.
    /// </summary>
    public static readonly DependencyProperty DataProperty =
        DependencyProperty.Register(nameof(Data), typeof(Geometry), typeof(Icon));

    public static readonly DependencyProperty StrokeThicknessProperty =
        DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(Icon),
            new PropertyMetadata(1.8));

    public Geometry Data { get => (Geometry)GetValue(DataProperty); set => SetValue(DataProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
}
