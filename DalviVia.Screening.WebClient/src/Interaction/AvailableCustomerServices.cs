/*
 * Wraps a service entry with an Enable flag and a display label, and can copy the five shared
 * fields from an existing AvailableServicesResponse.
 */
namespace DalviVia.Screening.WebClient.Interaction
{
    public class AvailableCustomerServices:AvailableServicesResponse
    {
        public bool Enable { get; set; }

        public string TextInfo
        {
            get { return this.FriendlyName + " (" + this.Status + ")"; }
        }

        public AvailableCustomerServices() : base() { }

        /// <summary>
        /// Enable is not copied, so it keeps its default of false.
        /// </summary>
        public AvailableCustomerServices(AvailableServicesResponse x)
        {
            this.Id = x.Id;
            this.FriendlyName = x.FriendlyName;
            this.Description = x.Description;
            this.Status = x.Status;
            this.IsAvailable = x.IsAvailable;
        }
    }
}
