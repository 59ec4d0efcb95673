using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The editor of a keystroke's expression: a list of the expressions a value type offers
    /// (InitializeControls: ID and the control that edits its arguments), with "None" first when
    /// HaveNoneExpression, and below it the argument editor of the chosen one.
    /// </summary>
    internal abstract class ExpressionControl : UserControl
    {
        /// <summary>
        /// The ID of "no expression".
        /// </summary>
        public const string NoneId = "None";

        private readonly ComboBox _expressionBox;
        private readonly Panel _argumentsPanel;
        private readonly Dictionary<string, Control> _controls;

        protected ExpressionControl()
        {
            _controls = InitializeControls();

            _expressionBox = new ComboBox
            {
                Name = "expressionBox",
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Top
            };
            if (HaveNoneExpression)
            {
                _expressionBox.Items.Add(NoneId);
            }
            foreach (string id in _controls.Keys)
            {
                _expressionBox.Items.Add(id);
            }

            _argumentsPanel = new Panel { Name = "argumentsPanel", Dock = DockStyle.Fill, Padding = new Padding(0, 4, 0, 0) };
            foreach (Control control in _controls.Values)
            {
                control.Dock = DockStyle.Top;
                control.Visible = false;
                _argumentsPanel.Controls.Add(control);
                var editor = control as ExpressionArgumentsControl;
                if (editor != null)
                {
                    editor.ArgumentsChanged += (s, e) => OnExpressionChanged();
                }
            }

            Controls.Add(_argumentsPanel);
            Controls.Add(_expressionBox);
            MinimumSize = new Size(220, 120);

            _expressionBox.SelectedIndexChanged += (s, e) =>
            {
                ShowArguments();
                OnExpressionChanged();
            };
            Expression = null;
        }

        /// <summary>
        /// Raised when another expression is chosen or an argument edited.
        /// </summary>
        public event EventHandler ExpressionChanged;

        /// <summary>
        /// Whether "None" is offered (a delay or a window always needs an expression).
        /// </summary>
        protected virtual bool HaveNoneExpression
        {
            get { return true; }
        }

        /// <summary>
        /// The expression shown for a keystroke that has none: "None", or the first one when
        /// "None" is not offered.
        /// </summary>
        public virtual ExpressionInfo CreateDefaultExpression()
        {
            return new ExpressionInfo { ID = HaveNoneExpression ? NoneId : _controls.Keys.First() };
        }

        /// <summary>
        /// The expressions offered, by ID, with the controls that edit their arguments.
        /// </summary>
        protected abstract Dictionary<string, Control> InitializeControls();

        /// <summary>
        /// The expression as edited (null for "None"); setting it shows that expression and its
        /// arguments, or the default expression for null or an ID this editor does not offer.
        /// </summary>
        public ExpressionInfo Expression
        {
            get
            {
                string id = _expressionBox.SelectedItem as string;
                if (id == null || id == NoneId)
                {
                    return null;
                }
                var editor = _controls[id] as ExpressionArgumentsControl;
                return new ExpressionInfo { ID = id, Arguments = editor != null ? editor.Arguments : null };
            }
            set
            {
                ExpressionInfo info = value;
                if (info == null || !_expressionBox.Items.Contains(info.ID))
                {
                    info = CreateDefaultExpression();
                }
                Control control;
                if (info.ID != null && _controls.TryGetValue(info.ID, out control))
                {
                    var editor = control as ExpressionArgumentsControl;
                    if (editor != null)
                    {
                        editor.Arguments = info.Arguments;
                    }
                }
                _expressionBox.SelectedItem = info.ID;
                ShowArguments();
            }
        }

        private void ShowArguments()
        {
            string id = _expressionBox.SelectedItem as string;
            foreach (KeyValuePair<string, Control> pair in _controls)
            {
                pair.Value.Visible = pair.Key == id;
            }
        }

        private void OnExpressionChanged()
        {
            ExpressionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
