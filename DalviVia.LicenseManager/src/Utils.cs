using DalviVia.LicenseService;

namespace DalviVia.LicenseManager
{
    public static class Utils
    {
        /// <summary>
        /// True when this computer is registered for the Plus edition or a higher one.
        /// </summary>
        public static bool IsPlusEditionOrHigher()
        {
            return License.License.IsRegistered() && LicenseProvider.Answer.Edition >= LicenseEdition.Plus;
        }
    }
}
