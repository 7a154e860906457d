// Stand-in for ReactiveUI 8.x/9.x WhenAnyValue: observes one property (x => x.Property) of an
// INotifyPropertyChanged sender, giving its current value at once and each changed value after.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace ReactiveUI
{
    public static class WhenAnyMixin
    {
        public static IObservable<TRet> WhenAnyValue<TSender, TRet>(this TSender sender, Expression<Func<TSender, TRet>> property)
        {
            // A chain such as x => x.A.B throws NotSupportedException here, while ReactiveUI
            // observes each link of such a chain.
            if (!(property.Body is MemberExpression member) || member.Expression != property.Parameters[0])
            {
                throw new NotSupportedException("WhenAnyValue stand-in observes a single property: x => x.Property");
            }
            var name = member.Member.Name;
            var getValue = property.Compile();
            return Observable.Create<TRet>(observer =>
                {
                    observer.OnNext(getValue(sender));
                    if (!(sender is INotifyPropertyChanged notifier))
                    {
                        return Disposable.Empty;
                    }
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            observer.OnNext(getValue(sender));
                        }
                    };
                    notifier.PropertyChanged += handler;
                    return Disposable.Create(() => notifier.PropertyChanged -= handler);
                })
                .DistinctUntilChanged();
        }
    }
}
