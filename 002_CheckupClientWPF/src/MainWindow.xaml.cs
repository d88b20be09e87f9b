using System.Windows;

namespace Checkup.Client.WPF
{
    /// <summary>
    /// The menu beside the frame in which NavigationService shows the pages.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
