/*
 * Closes the generic page base over AudiometryViewModel as an abstract, non-generic page type.
 */
using Checkup.Client.Core.ViewModels.Operations;


namespace Checkup.Client.WPF.Views.Operations
{
    public abstract class AudiometryPageView : PageBase<AudiometryViewModel>
    {
    }
}
