using System;
using System.Reflection;

namespace ParserHelper
{
    /// <summary>
    /// Copies values between objects of different types by property name.
    /// </summary>
    public static class SmartCopy
    {
        /// <summary>
        /// Creates a T and sets each of its writable public properties from the readable public
        /// property of the same name on source, when the source value can be assigned to it.
        /// A null source gives a T with default values.
        /// </summary>
        public static T CopyProperties<T>(object source) where T : new()
        {
            var target = new T();
            if (source == null)
            {
                return target;
            }
            var flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (var to in typeof(T).GetProperties(flags))
            {
                var from = source.GetType().GetProperty(to.Name, flags);
                if (to.CanWrite && to.GetIndexParameters().Length == 0 && from != null && from.CanRead
                    && from.GetIndexParameters().Length == 0 && to.PropertyType.IsAssignableFrom(from.PropertyType))
                {
                    to.SetValue(target, from.GetValue(source, null), null);
                }
            }
            return target;
        }
    }
}
