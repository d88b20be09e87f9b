using System.Windows;

namespace Checkup.App;

/// <summary>Главное окно; всё содержимое — из модели (<see cref="ViewModels.MainViewModel"/>) и шаблонов видов.</summary>
public partial class MainWindow : Window
{
    public MainWindow() => InitializeComponent();
}
