using System;

namespace DataStore
{
    /// <summary>
    /// A note kept in the database about a document (its number and state), shown to the operator
    /// when the same document comes in again.
    /// </summary>
    public class Comment
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public DateTime Created { get; set; }
        public string StationName { get; set; }
    }
}
