/*
 * Provides a fixed set of keystroke instances whose values come from a stored getter delegate
 * rather than from scan data: the current date-time, today's date, the Windows user name, or
 * marker argument objects for window activation and delay. Instances are only built inside the
 * class, and CreateClone copies the code and getter onto a new instance carrying the given
 * ExpressionInfo and the current Parameter. ToString picks its wording from ValueType, which runs
 * the getter, so the marker types steer the text for SelectWindow and Delay. While rendering,
 * ToString may fill in missing ExpressionInfo arguments, so it writes to the object it reads.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CustomHotkey;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Built-in global fields keystroke
    /// </summary>
    internal sealed class BuiltInFieldKeystroke : Keystroke
    {
        /// <summary>
        /// Now
        /// </summary>
        public static readonly BuiltInFieldKeystroke Now = new BuiltInFieldKeystroke("Now", (KeystrokeArgs Parameter) => DateTime.Now);

        /// <summary>
        /// Today
        /// </summary>
        public static readonly BuiltInFieldKeystroke Today = new BuiltInFieldKeystroke("Today", (KeystrokeArgs Parameter) => DateTime.Now.Date);

        /// <summary>
        /// Userid
        /// </summary>
        public static readonly BuiltInFieldKeystroke UserId = new BuiltInFieldKeystroke("UserID", (KeystrokeArgs Parameter) => Environment.UserName);

        /// <summary>
        /// Act on specified window
        /// </summary>
        public static readonly BuiltInFieldKeystroke SelectWindow = new BuiltInFieldKeystroke("Activate window", (KeystrokeArgs Parameter) => new BuiltInFieldKeystrokeFindWindowArgs());

        /// <summary>
        /// Delay
        /// </summary>
        public static readonly BuiltInFieldKeystroke Delay = new BuiltInFieldKeystroke("Delay", (KeystrokeArgs Parameter) => new BuiltInFieldKeystrokeDelayArgs());

        /// <summary>
        /// Field Code
        /// </summary>
        private string _code;

        /// <summary>
        /// Data getter.
        /// </summary>
        private readonly Func<KeystrokeArgs, object> _fieldGetter;

        /// <summary>
        /// Text for display (code)
        /// </summary>
        public string DisplayText
        {
            // Display text is the code itself, e.g. "UserID" for UserId; the RETURN branch of
            // ToString prints it.
            get { return Code; }
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="code">Field code</param>
        /// <param name="fieldGetter">Data getter.</param>
        private BuiltInFieldKeystroke(string code, Func<KeystrokeArgs, object> fieldGetter)
        {
            _fieldGetter = fieldGetter;
            _code = code;
        }

        #region Keystroke Members
        /// <summary>
        /// Code for built-in fields are the text of the field.
        /// </summary>
        public override string Code
        {
            get { return _code; }
        }

        /// <summary>
        /// Parameter
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// Keystroke type
        /// </summary>
        public override KeyStrokeType Type
        {
            get { return KeyStrokeType.BuiltInField; }
        }

        /// <summary>
        /// Value type
        /// </summary>
        public override Type ValueType
        {
            get
            {
                // The getter runs on every read with KeystrokeArgs.Empty, so the type is that of a
                // live result: DateTime for Now and Today, string for UserId, and the two argument
                // marker classes for SelectWindow and Delay.
                var value = _fieldGetter.Invoke(KeystrokeArgs.Empty);
                return value.GetType();
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override Keystroke CreateClone(ExpressionInfo ExpressionInfo)
        {
            // The delegate and code are shared with the source instance; only ExpressionInfo and
            // Parameter are set on the copy, so the static instances stay unchanged.
            return new BuiltInFieldKeystroke(_code, _fieldGetter) { ExpressionInfo = ExpressionInfo, Parameter = Parameter };
        }

        /// <summary>
        /// Returns value of this field.
        /// </summary>
        /// <param name="args">Keystroke arguments</param>
        /// <returns></returns>
        protected override object GetValue(KeystrokeArgs args)
        {
            // Args go straight to the getter; none of the shown getters read them, so the result
            // does not depend on args.
            return _fieldGetter.Invoke(args);
        }

        /// <summary>
        /// String representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            // This comparison invokes the getter again through ValueType; only SelectWindow and
            // Delay reach the first two branches, and all other fields fall to RETURN.
            if (ValueType == typeof (BuiltInFieldKeystrokeFindWindowArgs))
            {
                ret.Append("ACTIVATE WINDOW");
                if (ExpressionInfo.IsNotNullOrEmpty())
                {
                    if (ExpressionInfo.Arguments == null)
                    {
                        // A missing array is replaced by two empty strings and stored back on
                        // ExpressionInfo, so later readers see the filled array.
                        ExpressionInfo.Arguments = new string[] { "", "" };
                    }

                    if (ExpressionInfo.Arguments[0] == null)
                    {
                        ExpressionInfo.Arguments[0] = "";
                    }

                    // If ID is "Child window" but Arguments has one element, reading index 1
                    // throws and is swallowed, leaving the text as ACTIVATE WINDOW "Main" without
                    // the CHILD part.
                    try
                    {
                        ret.AppendFormat(" \"{0}\"", ExpressionInfo.Arguments[0].ToString());
                        if (ExpressionInfo.ID == "Child window")
                        {
                            // Example: ID "Child window" with Arguments {"Main", "Edit"} gives
                            // ACTIVATE WINDOW "Main", CHILD "Edit".
                            ret.AppendFormat(", CHILD \"{0}\"", ExpressionInfo.Arguments[1].ToString());
                        }
                    }
                    catch (Exception)
                    {
                        // Doesn't really matter
                    }
                }
            }
            else if (ValueType == typeof (BuiltInFieldKeystrokeDelayArgs))
            {
                ret.Append("DELAY");
                if (ExpressionInfo.IsNotNullOrEmpty())
                {
                    if (ExpressionInfo.Arguments == null)
                    {
                        ExpressionInfo.Arguments = new string[] { "", "" };
                    }

                    if (ExpressionInfo.Arguments[0] == null)
                    {
                        ExpressionInfo.Arguments[0] = "";
                    }

                    // Only the two IDs below add text; any other ID leaves just DELAY.
                    switch (ExpressionInfo.ID)
                    {
                        case "Key press":
                            // For "Key press" the first argument holds a serialized Hotkey in XML;
                            // malformed or empty XML leaves the text as DELAY alone.
                            try
                            {
                                StringReader stringReader = new StringReader(ExpressionInfo.Arguments[0]);
                                // A new serializer for Hotkey is built on each call; the output
                                // shows the deserialized hotkey's String property in parentheses.
                                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Hotkey));
                                Hotkey theHotkey = (Hotkey)xmlSerializer.Deserialize(stringReader);
                                ret.AppendFormat(": KEY PRESS ({0})", theHotkey.String);
                            }
                            catch (Exception)
                            {
                                // Doesn't really matter
                            }
                            break;
                        case "Time":
                            // The argument is printed unparsed, e.g. "500" gives DELAY: 500ms, and
                            // a non-numeric value appears as is.
                            ret.AppendFormat(": {0}ms", ExpressionInfo.Arguments[0].ToString());
                            break;
                    }
                }
            }
            else
            {
                // Example: the Today instance with expression ID "Upper" renders RETURN "Today" W/
                // EXPR "Upper".
                ret.Append("RETURN \"" + DisplayText + "\"");
                if (ExpressionInfo.IsNotNullOrEmpty())
                {
                    ret.Append(" W/ EXPR \"" + ExpressionInfo.ID + "\"");
                }
            }

            return ret.ToString();
        }
        #endregion
    }
}
