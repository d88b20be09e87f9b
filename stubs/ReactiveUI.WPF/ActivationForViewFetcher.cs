// Stands in for ReactiveUI.WPF's ActivationForViewFetcher: a FrameworkElement is active
// between its Loaded and Unloaded events, so WhenActivated blocks run and are disposed then.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI
{
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) =>
            typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            if (view is not FrameworkElement fe)
                return Observable.Empty<bool>();

            var loaded = Observable.FromEvent<RoutedEventHandler, bool>(
                handler => (_, _) => handler(true), h => fe.Loaded += h, h => fe.Loaded -= h);
            var unloaded = Observable.FromEvent<RoutedEventHandler, bool>(
                handler => (_, _) => handler(false), h => fe.Unloaded += h, h => fe.Unloaded -= h);

            return loaded.Merge(unloaded).DistinctUntilChanged();
        }
    }
}
