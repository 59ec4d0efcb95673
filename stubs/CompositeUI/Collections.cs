// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>Services of a work item, keyed by the type they are registered as.</summary>
    public class ServiceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        internal ServiceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        /// <summary>The service registered as T here or in a parent work item; null when there is none.</summary>
        public T Get<T>()
        {
            object service = Get(typeof(T));
            return service == null ? default(T) : (T)service;
        }

        internal object Get(Type serviceType)
        {
            for (WorkItem w = _owner; w != null; w = w.Parent)
            {
                ServiceCollection services = w.Services;
                lock (services._services)
                {
                    object service;
                    if (services._services.TryGetValue(serviceType, out service))
                    {
                        return service;
                    }
                }
            }
            return null;
        }

        /// <summary>Registers an existing object as the service T of this work item.</summary>
        public void Add<T>(T serviceInstance)
        {
            if (serviceInstance == null)
            {
                throw new ArgumentNullException(nameof(serviceInstance));
            }
            lock (_services)
            {
                if (_services.ContainsKey(typeof(T)))
                {
                    throw new ArgumentException("A service is already registered as " + typeof(T).FullName + ".");
                }
                _services.Add(typeof(T), serviceInstance);
            }
        }

        /// <summary>
        /// Creates a TService (public parameterless constructor), builds it up in this work item
        /// (dependencies injected, [EventPublication] events wired) and registers it as TRegisterAs.
        /// A service whose events publish topics, such as SELVARIA's CardIssuingService, is added this way.
        /// </summary>
        public TService AddNew<TService, TRegisterAs>() where TService : TRegisterAs
        {
            TService service = WorkItem.Create<TService>();
            _owner.BuildUp(service);
            try
            {
                Add<TRegisterAs>(service);
            }
            catch
            {
                _owner.TearDown(service);
                throw;
            }
            return service;
        }
    }

    /// <summary>Objects built by a work item (WizzForms's SendKeysWorkItem builds its settings forms here).</summary>
    public class ItemCollection
    {
        private readonly WorkItem _owner;
        private readonly List<object> _items = new List<object>();

        internal ItemCollection(WorkItem owner)
        {
            _owner = owner;
        }

        /// <summary>Creates a T (public parameterless constructor), builds it up in this work item and keeps it.</summary>
        public T AddNew<T>()
        {
            T item = WorkItem.Create<T>();
            _owner.BuildUp(item);
            lock (_items)
            {
                _items.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Drops the item and unwires its events and subscriptions. It is not disposed: the program
        /// removes forms from their own FormClosing handler.
        /// </summary>
        public void Remove(object item)
        {
            bool removed;
            lock (_items)
            {
                removed = _items.Remove(item);
            }
            if (removed)
            {
                _owner.TearDown(item);
            }
        }

        internal List<object> TakeAll()
        {
            lock (_items)
            {
                List<object> all = new List<object>(_items);
                _items.Clear();
                return all;
            }
        }
    }

    /// <summary>The child work items of a work item.</summary>
    public class WorkItemCollection
    {
        private readonly WorkItem _owner;
        private readonly List<WorkItem> _children = new List<WorkItem>();

        internal WorkItemCollection(WorkItem owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Creates a child work item with this id, attaches it under the owner and builds it up
        /// (its services are looked up through the owner; its subscriptions belong to the child).
        /// The caller runs it.
        /// </summary>
        public T AddNew<T>(string id) where T : WorkItem
        {
            lock (_children)
            {
                if (_children.Exists(c => c.ID == id))
                {
                    throw new ArgumentException("A child work item with the id '" + id + "' already exists.", nameof(id));
                }
            }
            T child = WorkItem.Create<T>();
            child.Attach(_owner, id);
            child.BuildUp(child);
            lock (_children)
            {
                _children.Add(child);
            }
            return child;
        }

        internal List<WorkItem> Snapshot()
        {
            lock (_children)
            {
                return new List<WorkItem>(_children);
            }
        }

        internal void Detach(WorkItem child)
        {
            lock (_children)
            {
                _children.Remove(child);
            }
        }
    }

    /// <summary>Named workspaces of a work item (SELVARIA's MainWorkItemBase reads three of them).</summary>
    public class WorkspaceCollection
    {
        private readonly Dictionary<string, IWorkspace> _workspaces = new Dictionary<string, IWorkspace>();

        internal WorkspaceCollection()
        {
        }

        /// <summary>The workspace added under this name, or null.</summary>
        public IWorkspace this[string name]
        {
            get
            {
                IWorkspace workspace;
                _workspaces.TryGetValue(name, out workspace);
                return workspace;
            }
        }

        /// <summary>Not called by the tree; it is how a workspace gets into the collection at all.</summary>
        public void Add(IWorkspace workspace, string name)
        {
            _workspaces.Add(name, workspace);
        }
    }
}
