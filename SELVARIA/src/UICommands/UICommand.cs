/*
 * Base command model for menus and tool strips: text, description, image, enabled, visible,
 * shortcut, checked state and child commands. Each public setter raises Changed only when the
 * value actually differs, and the tool strip items listen to it to repaint. Subclasses set the
 * protected fields directly in their constructors, before any listener exists, and override
 * Execute and ChangeState to do their work.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace SELVARIA.UICommands
{
    public class UICommand
    {
        private IMenuProvider _owner;
        private Collection<UICommand> _items;
        private bool _isDefault;

        protected string _text;
        protected string _description;
        protected System.Drawing.Image _icon;
        protected Keys _shortcut;
        private bool _checked;

        /// <summary>
        /// Raised through OnChange with no details; listeners re-read all properties.
        /// </summary>
        public event EventHandler Changed;			

		/// <summary>
		/// -1 is the default, handed to each tool strip item's MergeIndex.
		/// </summary>
		private int _mergeIndex = -1;
		private bool _enabled = true;
		private bool _visible = true;

        /// <summary>
        /// One shared instance serves as the separator marker; CreateMenu compares it by reference,
        /// so a new empty UICommand would become a menu item.
        /// </summary>
        public static readonly UICommand Separator = new UICommand();

        public int MergeIndex
        {
            get { return _mergeIndex; }
            set { _mergeIndex = value; }
        }

        public IMenuProvider Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }


        /// <summary>
        /// Read-only reference, but the collection is mutable; subclasses fill it in their
        /// constructors.
        /// </summary>
        public Collection<UICommand> Items
        {
            get { return _items; }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }


        public string Text
        {
            get { return _text; }
            set
            {
                // Comparing first means setting an equal value raises no Changed event and no
                // repaint.
                if (_text != value)
                {
                    _text = value;
                    OnChange();
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnChange();
                }
            }
        }


        public System.Drawing.Image Image
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnChange();
                }
            }
        }

        public virtual bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnChange();
                }
            }
        }

        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnChange();
                }
            }
        }


        public Keys Shortcut
        {
            get { return _shortcut; }
            set
            {
                if (_shortcut != value)
                {
                    _shortcut = value;
                    OnChange();
                }
            }
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    OnChange();
                }
            }
        }

        public UICommand(string text)
        {
            _text = text;
            // Every instance gets its own empty child list, so Items is never null for commands
            // built through these constructors.
            _items = new Collection<UICommand>();
            _visible = true;
            _enabled = true;
            _shortcut = Keys.None;
        }

        public UICommand()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// The base does nothing, so a command used only as a submenu container ignores clicks.
        /// </summary>
        public virtual void Execute(object argument)
        {
        }

        /// <summary>
        /// Copying Changed to a local first would guard against a listener leaving between the
        /// check and the call; here the event field is read twice.
        /// </summary>
        protected void OnChange()
        {
            if (Changed != null)
                Changed(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Called by the tool strip items whenever their Argument is assigned, including once with
        /// null at construction.
        /// </summary>
        public virtual void ChangeState(object selection)
        {
            
        }

        public virtual bool RefreshRequired
        {
            get { return false; }
        }

    }
}
