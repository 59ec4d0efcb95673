using System;
using System.Globalization;
using DalviVia.Configuration.WizzForms;

namespace DalviVia.Utils.Saving.NormalFormat
{
    /// <summary>
    /// A file name made from the normal template (AssemblyUtilsSettings.TemplateFileName, or
    /// "LastName_FirstName_Number_Time" when it is empty) and one person's name and number.
    /// </summary>
    public class FileNameTempate
    {
        private readonly string _firstName;
        private readonly string _lastName;
        private readonly string _number;
        private string _fileName;

        /// <summary>
        /// For the credit-card window: NameConstruct leaves "{0}" for the Time token (the caller
        /// formats its own time into it) and keeps the words TimeAMPM, StartWithImageType and
        /// EndWithImageType for the caller to replace. Otherwise the times are those of
        /// ExternalConfig.ScanTime and the image type goes into "{0}".
        /// </summary>
        public bool isCreditCardInt;

        public FileNameTempate(string firstName, string lastName, string number)
        {
            _firstName = firstName;
            _lastName = lastName;
            _number = number;
        }

        /// <summary>
        /// Builds the name from the template as it is set now. Outside the credit-card window the
        /// image type stands where StartWithImageType or EndWithImageType stands, or is added
        /// after a "_" at the end when the template has neither.
        /// </summary>
        public void NameConstruct()
        {
            string template = AssemblyUtilsSettings.Default.TemplateFileName;
            if (string.IsNullOrWhiteSpace(template))
            {
                template = FileNameTokens.DefaultTemplate;
            }

            DateTime time = ExternalConfig.ScanTime == default(DateTime) ? DateTime.Now : ExternalConfig.ScanTime;

            string name = FileNameTokens.Render(template, word =>
            {
                switch (word)
                {
                    case FileNameTokens.FirstName:
                        return FileNameTokens.Clean(_firstName);
                    case FileNameTokens.LastName:
                        return FileNameTokens.Clean(_lastName);
                    case FileNameTokens.Number:
                        return FileNameTokens.Clean(_number);
                    case FileNameTokens.NameStation:
                        return FileNameTokens.Clean(FileNameFormatter.NameStation);
                    case FileNameTokens.ScanCount:
                        return AssemblyUtilsSettings.Default.ScanCount.ToString(CultureInfo.InvariantCulture);
                    case FileNameTokens.Time:
                        return isCreditCardInt ? FileNameTokens.Placeholder : FileNameTokens.Stamp(time);
                    case FileNameTokens.TimeAMPM:
                        return isCreditCardInt ? null : FileNameTokens.StampAmPm(time);
                    default:
                        return isCreditCardInt ? null : FileNameTokens.Placeholder;
                }
            });

            if (!isCreditCardInt && !FileNameTokens.HasImageType(template))
            {
                name += "_" + FileNameTokens.Placeholder;
            }

            _fileName = name;
        }

        /// <summary>
        /// The name without folder or extension, as a format string with "{0}"; built at the
        /// first call when NameConstruct has not run.
        /// </summary>
        public string GetFileName()
        {
            if (_fileName == null)
            {
                NameConstruct();
            }

            return _fileName;
        }
    }
}
