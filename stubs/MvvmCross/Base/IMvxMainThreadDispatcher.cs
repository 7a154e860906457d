// Stand-in for MvvmCross.Base: runs an action on the UI thread (the WPF setup registers one over the Dispatcher).
using System;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        void RequestMainThreadAction(Action action);
    }
}
