using System;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// One entry of a keystroke profile: a value (a card field, a built-in field, free text, the
    /// raw scan or a special key) and the expression applied to it before it is typed.
    /// </summary>
    public abstract class Keystroke
    {
        /// <summary>
        /// The code that a profile keeps for the keystroke; together with Type it finds the
        /// keystroke again (KeystrokeCollection.Find).
        /// </summary>
        public abstract string Code { get; }

        /// <summary>
        /// The kind of the keystroke.
        /// </summary>
        public abstract KeyStrokeType Type { get; }

        /// <summary>
        /// The type of the value, which decides the expressions offered for it; text by default.
        /// </summary>
        public virtual Type ValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// The expression applied to the value; null or "None" for none.
        /// </summary>
        public ExpressionInfo ExpressionInfo { get; set; }

        /// <summary>
        /// A copy through CreateClone, with a copy of the expression, so that editing the copy
        /// leaves the catalogue's instances untouched.
        /// </summary>
        public Keystroke Clone()
        {
            return CreateClone(ExpressionInfo != null ? ExpressionInfo.Clone() : null);
        }

        /// <summary>
        /// A new keystroke of the same kind and code with the given expression.
        /// </summary>
        public abstract Keystroke CreateClone(ExpressionInfo ExpressionInfo);

        /// <summary>
        /// The value of the keystroke for these arguments.
        /// </summary>
        protected abstract object GetValue(KeystrokeArgs args);

        /// <summary>
        /// The value with the expression applied: what the keystroke gives for these arguments.
        /// Expressions that act instead of giving text (a delay, a window to activate) act here and
        /// give null. An unknown expression throws NotSupportedException.
        /// </summary>
        public object Evaluate(KeystrokeArgs args)
        {
            object value = GetValue(args);
            Expression expression = Expression.Create(ExpressionInfo);
            return expression == null ? value : expression.Evaluate(value);
        }

        /// <summary>
        /// The text the keystroke types for these arguments (see Evaluate and ValueText).
        /// </summary>
        public string GetText(KeystrokeArgs args)
        {
            return ValueText.Of(Evaluate(args));
        }
    }
}
