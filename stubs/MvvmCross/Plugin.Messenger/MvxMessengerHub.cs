// Stand-in for MvvmCross.Plugin.Messenger: a hub that delivers each published message to the
// subscribers of its type; disposing the subscription token ends the subscription.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;

        internal MvxSubscriptionToken(Action unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose() => _unsubscribe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly List<(Type MessageType, Action<MvxMessage> Deliver)> _subscriptions = new List<(Type, Action<MvxMessage>)>();

        /// <summary>
        /// This stub holds deliveryAction strongly until the token is disposed, whereas MvvmCross
        /// by default keeps subscriptions by weak reference, so there a token that is dropped and
        /// collected can end the subscription.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            (Type, Action<MvxMessage>) subscription = (typeof(TMessage), message => deliveryAction((TMessage)message));
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return new MvxSubscriptionToken(() =>
            {
                lock (_subscriptions)
                {
                    _subscriptions.Remove(subscription);
                }
            });
        }

        // Delivered on the publishing thread, to the subscribers of the message's own type.
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<(Type MessageType, Action<MvxMessage> Deliver)> receivers;
            lock (_subscriptions)
            {
                receivers = _subscriptions.Where(s => s.MessageType == message.GetType()).ToList();
            }
            foreach (var receiver in receivers)
            {
                receiver.Deliver(message);
            }
        }
    }
}
