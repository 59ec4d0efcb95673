// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    /// <summary>
    /// A named topic of the root work item. Subscribers are the [EventSubscription] methods of built
    /// objects, each belonging to the work item that built it; a firing calls those that its scope
    /// reaches, synchronously, and throws an EventTopicException afterwards if any of them threw.
    /// </summary>
    public class EventTopic
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        internal EventTopic(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        /// <summary>
        /// Fires with the scope Descendants: workItem's subscribers and those of its children.
        /// WizzForms's menu commands fire this way on the root for topics that only the child
        /// SendKeysWorkItem subscribes to (gap G1: CAB has no 3-argument Fire).
        /// </summary>
        public void Fire(object sender, EventArgs e, WorkItem workItem)
        {
            Fire(sender, e, workItem, PublicationScope.Descendants);
        }

        public void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            List<Subscription> reached = new List<Subscription>();
            lock (_subscriptions)
            {
                foreach (Subscription s in _subscriptions)
                {
                    if (Reaches(scope, workItem, s.WorkItem))
                    {
                        reached.Add(s);
                    }
                }
            }

            List<Exception> errors = new List<Exception>();
            object[] args = { sender, e };
            foreach (Subscription s in reached)
            {
                Deliver(s, args, errors);
            }
            if (errors.Count > 0)
            {
                throw new EventTopicException(Name, errors);
            }
        }

        private static bool Reaches(PublicationScope scope, WorkItem firing, WorkItem subscriber)
        {
            switch (scope)
            {
                case PublicationScope.Global:
                    return true;
                case PublicationScope.WorkItem:
                    return subscriber == firing;
                default:
                    for (WorkItem w = subscriber; w != null; w = w.Parent)
                    {
                        if (w == firing)
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }

        private static void Deliver(Subscription s, object[] args, List<Exception> errors)
        {
            SynchronizationContext ui = null;
            if (s.Thread == ThreadOption.UserInterface)
            {
                ui = s.WorkItem.RootWorkItem.UIContextForOtherThreads();
            }
            if (ui == null)
            {
                Call(s, args, errors);
                return;
            }
            try
            {
                // Send waits for the UI thread, so the firing stays synchronous and the
                // subscriber's exception is gathered here like any other.
                ui.Send(state => Call(s, args, errors), null);
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
        }

        private static void Call(Subscription s, object[] args, List<Exception> errors)
        {
            try
            {
                s.Method.Invoke(s.Target, args);
            }
            catch (TargetInvocationException ex)
            {
                errors.Add(ex.InnerException);
            }
            catch (Exception ex)
            {
                // Invoke itself throws ArgumentException when e is not of the handler's type.
                errors.Add(ex);
            }
        }

        internal void Subscribe(WorkItem workItem, object target, MethodInfo method, ThreadOption thread)
        {
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription(workItem, target, method, thread));
            }
        }

        internal void Unsubscribe(object target)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => ReferenceEquals(s.Target, target));
            }
        }

        private sealed class Subscription
        {
            public Subscription(WorkItem workItem, object target, MethodInfo method, ThreadOption thread)
            {
                WorkItem = workItem;
                Target = target;
                Method = method;
                Thread = thread;
            }

            public WorkItem WorkItem { get; }
            public object Target { get; }
            public MethodInfo Method { get; }
            public ThreadOption Thread { get; }
        }
    }

    /// <summary>The topics of a work item tree; they are kept once, on the root.</summary>
    public class EventTopicCollection
    {
        private readonly Dictionary<string, EventTopic> _topics = new Dictionary<string, EventTopic>();

        internal EventTopicCollection()
        {
        }

        /// <summary>Returns the topic, creating it when it does not exist yet (a topic may have no subscriber).</summary>
        public EventTopic this[string topic]
        {
            get
            {
                lock (_topics)
                {
                    EventTopic t;
                    if (!_topics.TryGetValue(topic, out t))
                    {
                        t = new EventTopic(topic);
                        _topics.Add(topic, t);
                    }
                    return t;
                }
            }
        }

        internal void UnsubscribeAll(object target)
        {
            List<EventTopic> all;
            lock (_topics)
            {
                all = new List<EventTopic>(_topics.Values);
            }
            foreach (EventTopic t in all)
            {
                t.Unsubscribe(target);
            }
        }
    }
}
