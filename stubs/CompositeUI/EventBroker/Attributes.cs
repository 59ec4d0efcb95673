// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
using System;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    /// <summary>The thread a subscriber runs on.</summary>
    public enum ThreadOption
    {
        /// <summary>The thread that fires the topic.</summary>
        Publisher,
        /// <summary>The UI thread of the root work item (see WorkItem.InitializeRootWorkItem).</summary>
        UserInterface
    }

    /// <summary>Which work items' subscribers a firing reaches.</summary>
    public enum PublicationScope
    {
        /// <summary>Every work item under the root.</summary>
        Global,
        /// <summary>Only the firing work item.</summary>
        WorkItem,
        /// <summary>The firing work item and its children, recursively.</summary>
        Descendants
    }

    /// <summary>
    /// Marks a public event whose raising fires the topic. Build-up attaches a handler to the event,
    /// so the event is non-null once the object has been built. The default scope is Global: the
    /// child SendKeysWorkItem publishes event://DataLoaded, which the root work item subscribes to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Event, Inherited = true)]
    public sealed class EventPublicationAttribute : Attribute
    {
        public EventPublicationAttribute(string topic) : this(topic, PublicationScope.Global)
        {
        }

        public EventPublicationAttribute(string topic, PublicationScope scope)
        {
            Topic = topic;
            Scope = scope;
        }

        public string Topic { get; }

        public PublicationScope Scope { get; }
    }

    /// <summary>
    /// Marks a public instance method (object sender, TArgs e), TArgs being EventArgs or a type
    /// derived from it, that build-up subscribes to the topic. Virtual and inherited methods are
    /// found on the built object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public sealed class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic) : this(topic, ThreadOption.Publisher)
        {
        }

        public EventSubscriptionAttribute(string topic, ThreadOption thread)
        {
            Topic = topic;
            Thread = thread;
        }

        public string Topic { get; }

        public ThreadOption Thread { get; set; }
    }
}
