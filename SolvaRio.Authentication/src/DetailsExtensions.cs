/*
 * Labels a Details value for display: BadScan reads "Bad Scan", and any other value uses its enum
 * name.
 */
namespace SolvaRio.Authentication {
    public static class DetailsExtensions {
        public static string GetDescription(this Details detail) {
            if (detail == Details.BadScan)
                return "Bad Scan";
            return detail.ToString();
        }
    }
}
