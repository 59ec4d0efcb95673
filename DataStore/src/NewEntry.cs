namespace DataStore
{
    /// <summary>
    /// An access log row to store, with the (encrypted) file names of its ID and credit card images.
    /// </summary>
    public class NewEntry
    {
        public AccessLog log;
        public string NameImageId;
        public string NameImageCreditCard;
    }
}
