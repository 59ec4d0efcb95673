using System;
using System.Xml.Serialization;

namespace WizzForms.Automation
{
    /// <summary>
    /// A keystroke profile to use when a given program is in front: the program's process name
    /// and/or a part of its window caption (an empty one matches any), and the profile's file name
    /// in the keystrokes folder.
    /// </summary>
    [Serializable]
    public class ProfileMapping
    {
        [XmlAttribute]
        public string ProcessName { get; set; }

        [XmlAttribute]
        public string WindowCaption { get; set; }

        [XmlAttribute]
        public string ProfileName { get; set; }

        /// <summary>
        /// True when the process name is equal (ignoring case and a trailing ".exe") and the
        /// caption contains WindowCaption (ignoring case); a mapping with neither set matches
        /// nothing.
        /// </summary>
        public bool Matches(string processName, string windowCaption)
        {
            bool hasProcess = !string.IsNullOrEmpty(ProcessName);
            bool hasCaption = !string.IsNullOrEmpty(WindowCaption);
            if (!hasProcess && !hasCaption)
            {
                return false;
            }
            if (hasProcess && !string.Equals(WithoutExe(ProcessName), WithoutExe(processName), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return !hasCaption || (windowCaption ?? string.Empty).IndexOf(WindowCaption, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string WithoutExe(string name)
        {
            name = (name ?? string.Empty).Trim();
            return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
        }
    }
}
