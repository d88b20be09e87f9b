/*
 * Abstract base for Ishihara pages, fixing PageBase's type argument to ColorBlindnessViewModel so
 * each derived page shares it.
 */
using Checkup.Client.Core.ViewModels.Operations;

namespace Checkup.Client.WPF.Views.Operations {
    public abstract class IshiharaPageView : PageBase<ColorBlindnessViewModel> {
        protected IshiharaPageView() { }
    }
}
