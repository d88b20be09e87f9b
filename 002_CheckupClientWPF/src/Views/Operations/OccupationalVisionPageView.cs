using Checkup.Client.Core.ViewModels.Operations;

namespace Checkup.Client.WPF.Views.Operations
{
    /// <summary>
    /// Closes the generic base so OccupationalVisionPage.xaml can derive from it.
    /// </summary>
    public abstract class OccupationalVisionPageView : PageBase<OccupationalVisionViewModel>
    {
    }
}
