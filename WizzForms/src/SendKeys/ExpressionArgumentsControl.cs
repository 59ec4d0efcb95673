using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The editor of one expression's arguments, built from the expression's ExpressionArgument
    /// properties: a label and a box per argument, by index (a number box for a number, a list for
    /// an argument with choices, else a text box). Arguments are kept as the texts a profile stores.
    /// </summary>
    internal abstract class ExpressionArgumentsControl : UserControl
    {
        private readonly Type _expressionType;
        private readonly List<KeyValuePair<ExpressionArgumentAttribute, Control>> _editors = new List<KeyValuePair<ExpressionArgumentAttribute, Control>>();
        private readonly TableLayoutPanel _table;
        private bool _loading;

        /// <param name="expressionType">The expression whose arguments are edited.</param>
        protected ExpressionArgumentsControl(Type expressionType)
        {
            _expressionType = expressionType;
            _table = new TableLayoutPanel
            {
                ColumnCount = 2,
                Dock = DockStyle.Fill,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            foreach (var argument in Expression.ArgumentsOf(expressionType))
            {
                Control editor = CreateEditor(argument.Key, argument.Value);
                editor.Name = argument.Key.Name;
                editor.Dock = DockStyle.Fill;
                WriteEditor(editor, Convert.ToString(argument.Value.DefaultValue, CultureInfo.InvariantCulture));
                editor.TextChanged += OnEditorChanged;
                var number = editor as NumericUpDown;
                if (number != null)
                {
                    number.ValueChanged += OnEditorChanged;
                }

                _table.Controls.Add(new Label { Text = LabelOf(argument.Key.Name), AutoSize = true, Anchor = AnchorStyles.Left });
                _table.Controls.Add(editor);
                _editors.Add(new KeyValuePair<ExpressionArgumentAttribute, Control>(argument.Value, editor));
            }
            if (_editors.Count == 0)
            {
                _table.Controls.Add(new Label { Text = "No arguments", AutoSize = true, ForeColor = SystemColors.GrayText });
            }

            Controls.Add(_table);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>
        /// Raised when the user edits an argument.
        /// </summary>
        public event EventHandler ArgumentsChanged;

        /// <summary>
        /// The arguments as texts, by index (null when the expression has none); setting fills the
        /// boxes, a missing argument with its default.
        /// </summary>
        public string[] Arguments
        {
            get
            {
                if (_editors.Count == 0)
                {
                    return null;
                }
                var arguments = new string[_editors.Max(e => e.Key.Index) + 1];
                foreach (var editor in _editors)
                {
                    arguments[editor.Key.Index] = ReadEditor(editor.Value);
                }
                return arguments;
            }
            set
            {
                _loading = true;
                try
                {
                    foreach (var editor in _editors)
                    {
                        int index = editor.Key.Index;
                        string text = value != null && index < value.Length && value[index] != null
                            ? value[index]
                            : Convert.ToString(editor.Key.DefaultValue, CultureInfo.InvariantCulture);
                        WriteEditor(editor.Value, text);
                    }
                }
                finally
                {
                    _loading = false;
                }
            }
        }

        /// <summary>
        /// The choices offered for an argument; null for free input.
        /// </summary>
        protected virtual string[] GetChoices(PropertyInfo property)
        {
            return null;
        }

        /// <summary>
        /// The box of an argument (the hotkey editor overrides it).
        /// </summary>
        protected virtual Control CreateEditor(PropertyInfo property, ExpressionArgumentAttribute argument)
        {
            if (property.PropertyType == typeof(int))
            {
                return new NumericUpDown { Minimum = -1, Maximum = 600000, Width = 80 };
            }
            string[] choices = GetChoices(property);
            if (choices != null)
            {
                var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
                box.Items.AddRange(choices);
                return box;
            }
            return new TextBox();
        }

        /// <summary>
        /// The argument text of a box.
        /// </summary>
        protected virtual string ReadEditor(Control editor)
        {
            var number = editor as NumericUpDown;
            if (number != null)
            {
                return ((int)number.Value).ToString(CultureInfo.InvariantCulture);
            }
            return editor.Text;
        }

        /// <summary>
        /// Shows an argument text in a box; a number box keeps its value for a text that is not a
        /// number.
        /// </summary>
        protected virtual void WriteEditor(Control editor, string text)
        {
            var number = editor as NumericUpDown;
            if (number != null)
            {
                int value;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, value));
                }
                return;
            }
            editor.Text = text ?? string.Empty;
        }

        /// <summary>
        /// The box of an argument, for tooltips.
        /// </summary>
        protected Control EditorOf(string propertyName)
        {
            return _editors.Select(e => e.Value).First(c => c.Name == propertyName);
        }

        /// <summary>
        /// Called by a box of a derived editor when its argument changed.
        /// </summary>
        protected void OnEditorChanged(object sender, EventArgs e)
        {
            if (!_loading)
            {
                ArgumentsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// "ParentCaption" is shown as "Parent caption".
        /// </summary>
        private static string LabelOf(string propertyName)
        {
            string words = Regex.Replace(propertyName, "(?<=[a-z])(?=[A-Z])", " ");
            return words.Substring(0, 1) + words.Substring(1).ToLowerInvariant();
        }
    }
}
