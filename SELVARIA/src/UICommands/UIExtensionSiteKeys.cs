namespace SELVARIA.UICommands
{
    /// <summary>
    /// Site keys that are used to distinguish the menu extension sites.
    /// </summary>
    public static class UIExtensionSiteKeys
    {
        /// <summary>
        /// File Menu
        /// </summary>
        public const string File = "FileMenu";

        /// <summary>
        /// Tools Menu
        /// </summary>
        public const string Tools = "ToolsMenu";

        /// <summary>
        /// Options Menu
        /// </summary>
        public const string Options = "OptionsMenu";

        /// <summary>
        /// Help Menu
        /// </summary>
        public const string Help = "HelpMenu";
    }
}
