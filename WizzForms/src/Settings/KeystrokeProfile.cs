using System;
using System.Xml.Serialization;
using WizzForms.SendKeys;

namespace WizzForms.Settings
{
    /// <summary>
    /// A keystroke profile file: the keystrokes to type for a scan and the caption of the window
    /// they are typed into (empty: the window in front).
    /// </summary>
    [Serializable]
    [XmlRoot("KeystrokeProfile")]
    public class KeystrokeProfile
    {
        public KeystrokeProfile()
        {
            Keystrokes = new KeystrokeInfoList();
            WindowCaption = string.Empty;
        }

        /// <summary>
        /// The caption (or a part of it) of the window to activate before typing.
        /// </summary>
        [XmlAttribute]
        public string WindowCaption { get; set; }

        [XmlArray("Keystrokes")]
        [XmlArrayItem("Keystroke")]
        public KeystrokeInfoList Keystrokes { get; set; }
    }
}
