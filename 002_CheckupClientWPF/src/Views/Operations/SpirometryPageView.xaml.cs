/*
 * Abstract page that fixes PageBase's type argument to SpriometryViewModel.
 */
namespace Checkup.Client.WPF.Views.Operations
{
    using Core.ViewModels.Operations;

    public abstract class SpirometryPageView : PageBase<SpriometryViewModel>
    {
        /// <summary>
        /// Protected, so only derived pages can construct it.
        /// </summary>
        protected SpirometryPageView()
        {
        }
    }
}
