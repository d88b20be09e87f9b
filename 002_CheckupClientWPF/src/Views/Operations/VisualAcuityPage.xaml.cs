using Checkup.Client.Core.ViewModels.Operations;

namespace Checkup.Client.WPF.Views.Operations
{
    /// <summary>
    /// Interaction logic for VisualAcuityPage.xaml
    /// </summary>
    public abstract class VAPageView : PageBase<VisualAcuityViewModel>
    {
    }
}
