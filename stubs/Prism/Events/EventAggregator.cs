// Stand-in for Prism's Prism.Events (IEventAggregator, EventAggregator, EventBase, PubSubEvent, SubscriptionToken, ThreadOption).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// Where a subscriber's action runs when the event is published.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Holds one instance per event type; events created here post UI-thread subscriptions to the
    /// synchronization context the aggregator was created on.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _synchronizationContext };
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Identifies a subscription; disposing it unsubscribes.
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            _unsubscribeAction = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other)
        {
            return other != null && _token.Equals(other._token);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }

        public void Dispose()
        {
            _unsubscribeAction?.Invoke(this);
            _unsubscribeAction = null;
        }
    }

    /// <summary>
    /// Keeps the subscriptions of an event and dispatches published payloads to them.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected class Subscription
        {
            public SubscriptionToken Token { get; set; }
            public Delegate Action { get; set; }
            public ThreadOption ThreadOption { get; set; }
            public Func<object[], bool> Filter { get; set; }
            public Action<object[]> Invoke { get; set; }
        }

        protected SubscriptionToken InternalSubscribe(Delegate action, Action<object[]> invoke, ThreadOption threadOption, Func<object[], bool> filter)
        {
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
                throw new InvalidOperationException("To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");

            var token = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
                _subscriptions.Add(new Subscription { Token = token, Action = action, ThreadOption = threadOption, Filter = filter, Invoke = invoke });
            return token;
        }

        protected void InternalPublish(params object[] arguments)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
                subscriptions = _subscriptions.ToList();

            foreach (var subscription in subscriptions)
            {
                if (subscription.Filter != null && !subscription.Filter(arguments))
                    continue;

                switch (subscription.ThreadOption)
                {
                    case ThreadOption.UIThread:
                        SynchronizationContext.Post(o => subscription.Invoke(arguments), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => subscription.Invoke(arguments));
                        break;
                    default:
                        subscription.Invoke(arguments);
                        break;
                }
            }
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(s => Equals(s.Action, action));
                if (subscription != null)
                    _subscriptions.Remove(subscription);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
                return _subscriptions.Any(s => s.Token.Equals(token));
        }
    }

    /// <summary>
    /// Event without payload.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        {
            return InternalSubscribe(action, arguments => action(), threadOption, null);
        }

        public virtual void Publish()
        {
            InternalPublish();
        }

        public virtual void Unsubscribe(Action subscriber)
        {
            InternalUnsubscribe(subscriber);
        }
    }

    /// <summary>
    /// Event carrying a payload of type <typeparamref name="TPayload"/>.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, Predicate<TPayload> filter)
        {
            Func<object[], bool> argumentFilter = null;
            if (filter != null)
                argumentFilter = arguments => filter((TPayload)arguments[0]);

            return InternalSubscribe(action, arguments => action((TPayload)arguments[0]), threadOption, argumentFilter);
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            InternalUnsubscribe(subscriber);
        }
    }
}
