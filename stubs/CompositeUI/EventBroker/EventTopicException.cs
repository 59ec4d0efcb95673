// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    /// <summary>
    /// Thrown by a firing after every reached subscriber has run, when one or more of them threw.
    /// Exceptions holds what they threw, in the order they ran (SELVARIA's ErrorHelper formats them);
    /// InnerException is the first of them.
    /// </summary>
    public class EventTopicException : Exception
    {
        public EventTopicException(string topic, IList<Exception> exceptions)
            : base(exceptions.Count + " subscriber(s) of the event topic '" + topic + "' threw: "
                   + (exceptions.Count > 0 ? exceptions[0].Message : ""),
                   exceptions.Count > 0 ? exceptions[0] : null)
        {
            Exceptions = new ReadOnlyCollection<Exception>(new List<Exception>(exceptions));
        }

        public ReadOnlyCollection<Exception> Exceptions { get; }
    }
}
