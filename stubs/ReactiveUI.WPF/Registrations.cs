// Stands in for ReactiveUI.WPF's Registrations: registers the WPF activation, DependencyProperty
// observation and bool-to-Visibility conversion, and puts RxApp.MainThreadScheduler on the
// Dispatcher of the thread that registers (the UI thread at the start).
using System;
using System.Windows.Threading;

namespace ReactiveUI.Wpf
{
    public class Registrations : IWantsToRegisterStuff
    {
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            registerFunction(() => new DependencyObjectObservableForProperty(), typeof(ICreatesObservableForProperty));
            registerFunction(() => new BooleanToVisibilityTypeConverter(), typeof(IBindingTypeConverter));

            RxApp.MainThreadScheduler = new DispatcherScheduler(Dispatcher.CurrentDispatcher);
        }
    }
}
