/*
 * Key/Data envelope for pipe messages, where Data's type depends on Key.
 */
namespace DalviVia.Readers.Core.Interaction
{
    public class ReaderTransferObject
    {
        public string Key { get; set; }
        public object Data { get; set; }
    }
}
