// Stands in for the Dispatcher scheduler that ReactiveUI.WPF makes RxApp.MainThreadScheduler:
// work scheduled on it runs on the WPF UI thread.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Windows.Threading;

namespace ReactiveUI
{
    public class DispatcherScheduler : LocalScheduler
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherScheduler(Dispatcher dispatcher) => _dispatcher = dispatcher;

        public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var work = new SingleAssignmentDisposable();
            var due = Scheduler.Normalize(dueTime);
            if (due == TimeSpan.Zero)
            {
                _dispatcher.BeginInvoke(() =>
                {
                    if (!work.IsDisposed)
                        work.Disposable = action(this, state);
                });
                return work;
            }

            var timer = new DispatcherTimer(DispatcherPriority.Normal, _dispatcher) { Interval = due };
            timer.Tick += (_, _) =>
            {
                timer.Stop();
                if (!work.IsDisposed)
                    work.Disposable = action(this, state);
            };
            timer.Start();
            return new CompositeDisposable(Disposable.Create(timer.Stop), work);
        }
    }
}
