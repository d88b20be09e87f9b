using System.Windows;
using System.Windows.Media.Animation;

namespace Checkup.App.Ui;

/// <summary>Движение на экране: пульсация того, что требует внимания.</summary>
public static class Motion
{
    /// <summary>true — элемент мерцает, пока значение не сбросят; false — снова ровный.</summary>
    public static readonly DependencyProperty PulseProperty =
        DependencyProperty.RegisterAttached("Pulse", typeof(bool), typeof(Motion),
            new PropertyMetadata(false, OnPulseChanged));

    public static bool GetPulse(UIElement element) => (bool)element.GetValue(PulseProperty);
    public static void SetPulse(UIElement element, bool value) => element.SetValue(PulseProperty, value);

    private static void OnPulseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        ((UIElement)d).BeginAnimation(UIElement.OpacityProperty, e.NewValue is true
            ? new DoubleAnimation(1, 0.2, TimeSpan.FromSeconds(0.7))
                { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever }
            : null);
}
