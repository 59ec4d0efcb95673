using System;

namespace DalviVia.LicenseManager
{
    /// <summary>
    /// When the licence of this computer ends; null when it does not.
    /// </summary>
    public class ExpiriedProgam
    {
        /// <summary>
        /// How long before the end the user is asked to renew.
        /// </summary>
        private static readonly TimeSpan WarningTime = TimeSpan.FromDays(30);

        public ExpiriedProgam(DateTime? expirationDate)
        {
            ExpirationDate = expirationDate;
        }

        public DateTime? ExpirationDate { get; }

        /// <summary>
        /// True when the licence ends within the warning time, or has ended.
        /// </summary>
        public bool IsNecessaryUpdate()
        {
            return ExpirationDate.HasValue && ExpirationDate.Value - DateTime.Now <= WarningTime;
        }
    }
}
