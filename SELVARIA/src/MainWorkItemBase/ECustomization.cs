using System;

namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// The known customizations. WorkItemBase reads the GUID in
    /// CommonApplicationData/Nautilus/WizzForms/Customization.cfg into
    /// MainWorkItemBaseSettings.CustomizationMode; the reader manager compares it with these.
    /// </summary>
    public static class ECustomization
    {
        /// <summary>
        /// The demo customization: the manager adds the demo reader (eReader.DemoReader) to the
        /// connected readers and "Demo" to the page-reader serials.
        /// </summary>
        public static readonly Guid DemoReader = new Guid("77f20bde-7d91-4a30-a917-1a0d08b63e1d");
    }
}
