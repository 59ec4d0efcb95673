using System;
using System.Xml.Serialization;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// A keystroke as a profile file keeps it: its kind, its code and its expression.
    /// </summary>
    [Serializable]
    public class KeystrokeInfo
    {
        [XmlAttribute]
        public KeyStrokeType Type { get; set; }

        [XmlAttribute]
        public string Code { get; set; }

        /// <summary>
        /// The expression; absent when the keystroke has none.
        /// </summary>
        [XmlElement]
        public ExpressionInfo Expression { get; set; }
    }
}
