/*
 * Fixed English captions for the CSV/XML log menu, returned as constants rather than looked up.
 */
namespace WizzForms.ContextMenu.LogExport
{
    /// <summary>
    /// The texts of the CSV/XML log menu.
    /// </summary>
    internal static class LogExportResource
    {
        public static string CsvXmlTrunk
        {
            get { return "CSV/XML log"; }
        }

        public static string DefaultFormat
        {
            get { return "Default format"; }
        }

        public static string CustomLogFormat
        {
            get { return "Custom format (template)"; }
        }
    }
}
