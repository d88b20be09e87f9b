using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Checkup.App.Ui;

/// <summary>Кусок строки со своим размером, насыщенностью и цветом; <c>null</c> — как у строки.</summary>
public sealed record Segment(string Text, double? Size, FontWeight? Weight, Brush? Brush);

/// <summary>
/// Строка из кусков в TextBlock: <c>ui:SegmentText.Source="{Binding Value}"</c> — по прогону на кусок.
/// </summary>
public static class SegmentText
{
    public static readonly DependencyProperty SourceProperty =
        DependencyProperty.RegisterAttached("Source", typeof(IEnumerable<Segment>), typeof(SegmentText),
            new PropertyMetadata(null, OnSourceChanged));

    public static IEnumerable<Segment>? GetSource(TextBlock text) => (IEnumerable<Segment>?)text.GetValue(SourceProperty);
    public static void SetSource(TextBlock text, IEnumerable<Segment>? value) => text.SetValue(SourceProperty, value);

    private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var text = (TextBlock)d;
        text.Inlines.Clear();
        foreach (var segment in (IEnumerable<Segment>?)e.NewValue ?? [])
        {
            var run = new Run(segment.Text);
            if (segment.Size is { } size) run.FontSize = size;
            if (segment.Weight is { } weight) run.FontWeight = weight;
            if (segment.Brush is { } brush) run.Foreground = brush;
            text.Inlines.Add(run);
        }
    }
}
