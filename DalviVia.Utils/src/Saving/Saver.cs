using System;
using DalviVia.Configuration.WizzForms;
using DalviVia.Utils.Saving.NormalFormat;

namespace DalviVia.Utils.Saving
{
    /// <summary>
    /// File-name patterns of the current scan in the normal format.
    /// </summary>
    public static class Saver
    {
        /// <summary>
        /// The file name (no folder) of the current scan for the given kind of save, with "{0}"
        /// where the caller puts the image type and ExternalConfig.TypeSaveFormat as extension.
        /// Unknown gives "Unrecognized_" and the scan time, with "{0}" for the side right before
        /// the extension; every other kind gives the normal template filled with
        /// ExternalConfig's FirstName, LastName, Number and ScanTime.
        /// </summary>
        public static string GetFileName(ESaveState state)
        {
            string extension = ExternalConfig.TypeSaveFormat;

            if (state == ESaveState.Unknown)
            {
                DateTime time = ExternalConfig.ScanTime == default(DateTime) ? DateTime.Now : ExternalConfig.ScanTime;
                return "Unrecognized_" + FileNameTokens.Stamp(time) + FileNameTokens.Placeholder + extension;
            }

            var template = new FileNameTempate(ExternalConfig.FirstName, ExternalConfig.LastName, ExternalConfig.Number);
            template.NameConstruct();
            return template.GetFileName() + extension;
        }
    }
}
