using System.Text;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The raw scan text as the reader sent it, offered with the card fields. A profile with it
    /// also types scans that could not be parsed (see SendKeystrokeService).
    /// </summary>
    public sealed class PassThroughRawScanKeystroke : Keystroke
    {
        /// <summary>
        /// The code kept in profiles.
        /// </summary>
        public const string RawScanCode = "PassThroughRawScan";

        public string DisplayText
        {
            get { return "Pass Through Raw Scan"; }
        }

        public override string Code
        {
            get { return RawScanCode; }
        }

        public override KeyStrokeType Type
        {
            get { return KeyStrokeType.PassThroughRawScan; }
        }

        public override Keystroke CreateClone(ExpressionInfo ExpressionInfo)
        {
            return new PassThroughRawScanKeystroke { ExpressionInfo = ExpressionInfo };
        }

        /// <summary>
        /// The raw text of scan arguments; null for any other arguments.
        /// </summary>
        protected override object GetValue(KeystrokeArgs args)
        {
            var scan = args as CardFieldKeystrokeArgs;
            return scan == null ? null : scan.RawData;
        }

        /// <summary>
        /// INPUT "Pass Through Raw Scan", with the expression when one is set.
        /// </summary>
        public override string ToString()
        {
            var ret = new StringBuilder("INPUT \"" + DisplayText + "\"");
            if (ExpressionInfo.IsNotNullOrEmpty())
            {
                ret.Append(" W/ EXPR \"" + ExpressionInfo.ID + "\"");
            }
            return ret.ToString();
        }
    }
}
