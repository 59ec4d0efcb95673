using System;

namespace DalviVia.Configuration.Materializers
{
    /// <summary>
    /// Turns values of one type into the text kept in the settings file and back.
    /// </summary>
    public interface ITypeMaterializer
    {
        Type Type { get; }

        string Serialize(object value);

        object Materialize(string text);
    }
}
