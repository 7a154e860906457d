// Stand-in for ReactiveUI 8.x/9.x RxApp: the MainThreadScheduler the program observes on. Without WPF here, it is
// the SynchronizationContext of the thread that first touches RxApp (the WPF dispatcher when that is the UI thread),
// or the current-thread scheduler when there is none; the program may set it at start.
using System.Reactive.Concurrency;
using System.Threading;

namespace ReactiveUI
{
    public static class RxApp
    {
        public static IScheduler MainThreadScheduler { get; set; } = SynchronizationContext.Current is SynchronizationContext context
            ? new SynchronizationContextScheduler(context)
            : CurrentThreadScheduler.Instance;
    }
}
