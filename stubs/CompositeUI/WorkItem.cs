// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>
    /// A unit of the program with its own services, items and child work items.
    ///
    /// Build-up: every object the container creates or is given to build (the root through
    /// InitializeRootWorkItem, children through WorkItems.AddNew, objects through Items.AddNew,
    /// services through Services.AddNew) gets its [ServiceDependency] properties set and its
    /// [EventPublication] events and [EventSubscription] methods wired to the root's topics, on
    /// behalf of the work item that built it. Terminate undoes this.
    /// </summary>
    public class WorkItem
    {
        private readonly List<KeyValuePair<object, Action>> _wiring = new List<KeyValuePair<object, Action>>();
        private readonly EventTopicCollection _topics = new EventTopicCollection();
        private WindowsFormsSynchronizationContext _uiContext;
        private int _uiThreadId;
        private bool _builtUp;
        private bool _terminated;

        public WorkItem()
        {
            Services = new ServiceCollection(this);
            Items = new ItemCollection(this);
            WorkItems = new WorkItemCollection(this);
            Workspaces = new WorkspaceCollection();
            UIExtensionSites = new UIExtensionSiteCollection();
        }

        internal WorkItem Parent { get; private set; }

        internal string ID { get; private set; }

        internal void Attach(WorkItem parent, string id)
        {
            Parent = parent;
            ID = id;
        }

        public WorkItem RootWorkItem
        {
            get
            {
                WorkItem w = this;
                while (w.Parent != null)
                {
                    w = w.Parent;
                }
                return w;
            }
        }

        public ServiceCollection Services { get; }

        public ItemCollection Items { get; }

        public WorkItemCollection WorkItems { get; }

        public WorkspaceCollection Workspaces { get; }

        public UIExtensionSiteCollection UIExtensionSites { get; }

        /// <summary>The topics of the whole tree: every work item returns the root's collection.</summary>
        public EventTopicCollection EventTopics
        {
            get { return RootWorkItem._topics; }
        }

        /// <summary>
        /// Builds up a root work item created with new, after the program has added the services
        /// that its [ServiceDependency(Required = true)] properties need. It also takes the
        /// WindowsFormsSynchronizationContext of the calling thread, when there is one, as the UI
        /// thread for ThreadOption.UserInterface (Run takes it as well if it is missing here).
        /// </summary>
        public void InitializeRootWorkItem()
        {
            if (Parent != null)
            {
                throw new InvalidOperationException("Only a root work item is initialized this way; children are built by WorkItems.AddNew.");
            }
            if (_builtUp)
            {
                throw new InvalidOperationException("The root work item is already initialized.");
            }
            CaptureUIContext();
            BuildUp(this);
        }

        /// <summary>Starts the work item: calls OnRunStarted.</summary>
        public void Run()
        {
            if (!_builtUp)
            {
                throw new InvalidOperationException("The work item has not been built up: call InitializeRootWorkItem on a root work item before Run.");
            }
            ThrowIfTerminated();
            RootWorkItem.CaptureUIContext();
            OnRunStarted();
        }

        /// <summary>
        /// Marks the work item as the active one. Nothing in the program reads which work item is
        /// active (no workspace or sibling depends on it), so this only checks that the work item
        /// is still alive.
        /// </summary>
        public void Activate()
        {
            ThrowIfTerminated();
        }

        /// <summary>
        /// Terminates the children, calls OnTerminated, then unwires every object this work item
        /// built, disposes its disposable items and detaches it from its parent. Services are not
        /// disposed: the program owns them (the root's OnTerminated still uses ApplicationContext).
        /// </summary>
        public void Terminate()
        {
            if (_terminated)
            {
                return;
            }
            foreach (WorkItem child in WorkItems.Snapshot())
            {
                child.Terminate();
            }
            OnTerminated();
            _terminated = true;

            List<KeyValuePair<object, Action>> wiring;
            lock (_wiring)
            {
                wiring = new List<KeyValuePair<object, Action>>(_wiring);
                _wiring.Clear();
            }
            for (int i = wiring.Count - 1; i >= 0; i--)
            {
                wiring[i].Value();
            }
            foreach (object item in Items.TakeAll())
            {
                (item as IDisposable)?.Dispose();
            }
            if (Parent != null)
            {
                Parent.WorkItems.Detach(this);
            }
        }

        protected virtual void OnRunStarted()
        {
        }

        protected virtual void OnTerminated()
        {
        }

        private void ThrowIfTerminated()
        {
            if (_terminated)
            {
                throw new InvalidOperationException("The work item has been terminated.");
            }
        }

        private void CaptureUIContext()
        {
            if (_uiContext == null)
            {
                WindowsFormsSynchronizationContext current = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
                if (current != null)
                {
                    _uiContext = current;
                    _uiThreadId = Thread.CurrentThread.ManagedThreadId;
                }
            }
        }

        /// <summary>
        /// The root's UI context when the caller is on another thread; null when there is none or
        /// the caller is already on the UI thread (the subscriber is then called directly).
        /// </summary>
        internal SynchronizationContext UIContextForOtherThreads()
        {
            if (_uiContext == null || Thread.CurrentThread.ManagedThreadId == _uiThreadId)
            {
                return null;
            }
            return _uiContext;
        }

        internal static T Create<T>()
        {
            try
            {
                return (T)Activator.CreateInstance(typeof(T));
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Injects the [ServiceDependency] properties of obj from this work item's services (and its
        /// parents'), then wires its event publications and subscriptions for this work item.
        /// </summary>
        internal void BuildUp(object obj)
        {
            ThrowIfTerminated();
            Type type = obj.GetType();
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                ServiceDependencyAttribute dep = (ServiceDependencyAttribute)Attribute.GetCustomAttribute(p, typeof(ServiceDependencyAttribute), true);
                if (dep == null)
                {
                    continue;
                }
                object service = Services.Get(p.PropertyType);
                if (service == null && dep.Required)
                {
                    throw new InvalidOperationException("The required service " + p.PropertyType.FullName + " of "
                        + type.FullName + "." + p.Name + " is not registered.");
                }
                if (service != null)
                {
                    p.SetValue(obj, service, null);
                }
            }

            // Subscribers are checked before anything is wired, so a bad one leaves obj unwired.
            List<KeyValuePair<MethodInfo, EventSubscriptionAttribute>> subscriptions = new List<KeyValuePair<MethodInfo, EventSubscriptionAttribute>>();
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                HashSet<string> seen = new HashSet<string>();
                foreach (EventSubscriptionAttribute sub in Attribute.GetCustomAttributes(m, typeof(EventSubscriptionAttribute), true))
                {
                    // An override that repeats its base method's attribute subscribes once.
                    if (seen.Add(sub.Topic))
                    {
                        CheckSubscriber(m);
                        subscriptions.Add(new KeyValuePair<MethodInfo, EventSubscriptionAttribute>(m, sub));
                    }
                }
            }

            EventTopicCollection topics = EventTopics;
            List<Action> undo = new List<Action>();
            foreach (EventInfo ev in type.GetEvents(BindingFlags.Public | BindingFlags.Instance))
            {
                EventPublicationAttribute pub = (EventPublicationAttribute)Attribute.GetCustomAttribute(ev, typeof(EventPublicationAttribute), true);
                if (pub == null)
                {
                    continue;
                }
                Delegate handler = new Publication(topics[pub.Topic], this, pub.Scope).CreateHandler(ev.EventHandlerType);
                ev.AddEventHandler(obj, handler);
                EventInfo e = ev;
                undo.Add(() => e.RemoveEventHandler(obj, handler));
            }
            foreach (KeyValuePair<MethodInfo, EventSubscriptionAttribute> s in subscriptions)
            {
                topics[s.Value.Topic].Subscribe(this, obj, s.Key, s.Value.Thread);
            }
            if (subscriptions.Count > 0)
            {
                undo.Add(() => topics.UnsubscribeAll(obj));
            }

            lock (_wiring)
            {
                foreach (Action a in undo)
                {
                    _wiring.Add(new KeyValuePair<object, Action>(obj, a));
                }
            }
            if (ReferenceEquals(obj, this))
            {
                _builtUp = true;
            }
        }

        /// <summary>Undoes the event wiring that BuildUp did for obj.</summary>
        internal void TearDown(object obj)
        {
            List<Action> undo = new List<Action>();
            lock (_wiring)
            {
                for (int i = _wiring.Count - 1; i >= 0; i--)
                {
                    if (ReferenceEquals(_wiring[i].Key, obj))
                    {
                        undo.Add(_wiring[i].Value);
                        _wiring.RemoveAt(i);
                    }
                }
            }
            foreach (Action a in undo)
            {
                a();
            }
        }

        private static void CheckSubscriber(MethodInfo m)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (m.ReturnType != typeof(void) || ps.Length != 2 || ps[0].ParameterType != typeof(object)
                || !typeof(EventArgs).IsAssignableFrom(ps[1].ParameterType))
            {
                throw new ArgumentException("The event subscriber " + m.DeclaringType.FullName + "." + m.Name
                    + " must be a void method taking (object sender, EventArgs or a derived type e).");
            }
        }

        /// <summary>The handler that an [EventPublication] event gets: raising the event fires the topic.</summary>
        private sealed class Publication
        {
            private readonly EventTopic _topic;
            private readonly WorkItem _workItem;
            private readonly PublicationScope _scope;

            public Publication(EventTopic topic, WorkItem workItem, PublicationScope scope)
            {
                _topic = topic;
                _workItem = workItem;
                _scope = scope;
            }

            public void Raise(object sender, EventArgs e)
            {
                _topic.Fire(sender, e, _workItem, _scope);
            }

            // Raise binds to EventHandler and to any EventHandler<TArgs> because its EventArgs
            // parameter accepts every TArgs.
            public Delegate CreateHandler(Type eventHandlerType)
            {
                return Delegate.CreateDelegate(eventHandlerType, this, typeof(Publication).GetMethod(nameof(Raise)));
            }
        }
    }
}
