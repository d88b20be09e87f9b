using Checkup.Client.Core.ViewModels.Operations;

namespace Checkup.Client.WPF.Views
{
    /// <summary>
    /// Closes the generic base so CheckUpPage.xaml can derive from it.
    /// </summary>
    public abstract class CheckUpPageView : PageBase<CheckupViewModel>
    {
    }
}
