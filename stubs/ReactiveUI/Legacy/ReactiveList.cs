// Stand-in for ReactiveUI 8.x/9.x ReactiveUI.Legacy.ReactiveList<T>: an ObservableCollection<T> (so it notifies
// bindings of each change) with CountChanged, which gives the new Count each time it changes.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reactive.Subjects;

namespace ReactiveUI.Legacy
{
    public class ReactiveList<T> : ObservableCollection<T>
    {
        private readonly Subject<int> _countChanged = new Subject<int>();
        private int _lastCount;

        public IObservable<int> CountChanged => _countChanged;

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.PropertyName == nameof(Count) && Count != _lastCount)
            {
                _lastCount = Count;
                _countChanged.OnNext(Count);
            }
        }
    }
}
