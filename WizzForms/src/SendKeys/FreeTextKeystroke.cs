/*
 * Represents a keystroke that types a fixed piece of text, which may carry an optional expression.
 * The text given at construction serves as its code, its display text and the value it yields.
 */
using System.Text;

namespace WizzForms.SendKeys
{
    internal sealed class FreeTextKeystroke : Keystroke
    {
        #region Fields

        private string _code;

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for null info rather than throwing; otherwise the info's code becomes the
        /// text and its expression is attached.
        /// </summary>
        public static FreeTextKeystroke FromInfo(KeystrokeInfo info)
        {
            if (info == null)
            {
                return null;
            }

            return new FreeTextKeystroke(info.Code) { ExpressionInfo = info.Expression };
        }
        #endregion

        #region Properties

        public string Text => Code;
        public string DisplayText => Code;

        #endregion

        #region Constructors

        public FreeTextKeystroke(string text)
        {
            _code = text;
        }
        #endregion

        #region Overrides

        public override string Code
        {
            get { return _code; }
        }
        public override KeyStrokeType Type
        {
            get { return KeyStrokeType.FreeText; }
        }
        /// <summary>
        /// The clone keeps this text but takes the expression passed in, not this instance's own.
        /// </summary>
        public override Keystroke CreateClone(ExpressionInfo ExpressionInfo)
        {
            return new FreeTextKeystroke(this._code) { ExpressionInfo = ExpressionInfo };
        }
        protected override object GetValue(KeystrokeArgs args)
        {
            return this.Code;
        }
        /// <summary>
        /// Example: text abc with expression ID X gives TYPE "abc" W/ EXPR "X"; the expression part
        /// is left out when IsNotNullOrEmpty reports false.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("TYPE \"" + this.DisplayText + "\"");

            if (ExpressionInfoExtension.IsNotNullOrEmpty(this.ExpressionInfo))
            {
                sb.Append(" W/ EXPR \"" + this.ExpressionInfo.ID + "\"");
            }

            return sb.ToString();
        }

        #endregion
    }
}
