// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
using System;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>
    /// Marks a property that build-up fills with the service registered under the property's type,
    /// looked up in the building work item and then in its parents. When no such service exists a
    /// Required property makes build-up throw; any other property is left as it is (null).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class ServiceDependencyAttribute : Attribute
    {
        public bool Required { get; set; }
    }
}
