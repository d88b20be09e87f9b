using System.Windows;
using Checkup.App.ViewModels;

namespace Checkup.App.Views;

/// <summary>Шаблоны видов; здесь — то, что разметка не связывает сама: наведение на строку итога.</summary>
public partial class Templates : ResourceDictionary
{
    public Templates() => InitializeComponent();

    private void HeadPart_MouseEnter(object sender, RoutedEventArgs e) => Hover(sender, true);

    private void HeadPart_MouseLeave(object sender, RoutedEventArgs e) => Hover(sender, false);

    /// <summary>Строка итога подсвечивает свои блоки, пока над ней мышь.</summary>
    private static void Hover(object sender, bool on) =>
        ((sender as FrameworkElement)?.DataContext as HeadPartVm)?.Hover(on);
}
