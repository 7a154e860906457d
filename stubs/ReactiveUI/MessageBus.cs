// Stand-in for ReactiveUI 8.x/9.x MessageBus: MessageBus.Current delivers each message sent with SendMessage<T> to
// every current Listen<T>() subscriber, at once, on the sender's thread (as ReactiveUI's default scheduler does).
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace ReactiveUI
{
    public class MessageBus
    {
        private readonly Dictionary<Type, object> _subjects = new Dictionary<Type, object>();

        public static MessageBus Current { get; set; } = new MessageBus();

        public IObservable<T> Listen<T>()
        {
            return Channel<T>();
        }

        public void SendMessage<T>(T message)
        {
            Channel<T>().OnNext(message);
        }

        private ISubject<T> Channel<T>()
        {
            lock (_subjects)
            {
                if (!_subjects.TryGetValue(typeof(T), out var subject))
                {
                    subject = Subject.Synchronize(new Subject<T>());
                    _subjects.Add(typeof(T), subject);
                }
                return (ISubject<T>)subject;
            }
        }
    }
}
