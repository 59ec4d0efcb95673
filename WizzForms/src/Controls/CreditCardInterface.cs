/*
 * Shows a two-tab entry form for a card submission: ID fields and image on one tab, the credit
 * card holder, type, last four digits and image on the other. Data moves through
 * CardSubmitController. FillSpecialFiled copies the controller's values into the boxes, and
 * ReadFields copies them back before a name check or a submit. SetInvalidStateName and
 * ResetInvalidStateName colour the holder box, but this form never calls them itself. The static
 * CardSubmitController.isActive stays true from load until the form has closed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WizzForms.Controls
{
    /// <summary>
    /// The credit card interface: one tab with the ID holder's fields and ID image, one with the
    /// credit card's holder, type, last 4 digits and image (with a gray bar that hides the card
    /// number). Setting Controller joins the controller to this view; while the window is open
    /// CardSubmitController.isActive is true, so scans are routed to it and no second one opens.
    /// </summary>
    public class CreditCardInterface : Form
    {
        /// <summary>
        /// Null until Controller is set; each handler below returns early while it is null.
        /// </summary>
        private CardSubmitController _controller;

        private readonly TabControl _tabs = new TabControl();
        private readonly TabPage _idPage = new TabPage("ID");
        private readonly TabPage _ccPage = new TabPage("Credit card");

        private readonly TextBox _firstName = new TextBox();
        private readonly TextBox _middleName = new TextBox();
        private readonly TextBox _lastName = new TextBox();
        private readonly TextBox _number = new TextBox();
        /// <summary>
        /// The check box means "date known": when it is unchecked, ReadFields gives the controller
        /// a null date.
        /// </summary>
        private readonly DateTimePicker _dob = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };
        /// <summary>
        /// Index 0 is blank, 1 is Male, 2 is Female; this matches a bool? Gender of null, true,
        /// false.
        /// </summary>
        private readonly ComboBox _gender = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _state = new TextBox();
        private readonly TextBox _city = new TextBox();
        private readonly TextBox _address = new TextBox();
        private readonly TextBox _zip = new TextBox();
        private readonly PictureBox _idImage = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };

        private readonly TextBox _holderName = new TextBox();
        private readonly TextBox _cardType = new TextBox();
        /// <summary>
        /// MaxLength only limits typing; text set through Last4CreditNumber is not cut to four
        /// characters.
        /// </summary>
        private readonly TextBox _last4 = new TextBox { MaxLength = 4 };
        private readonly Label _ccInfo = new Label();
        private readonly PictureBox _ccImage = new PictureBox { SizeMode = PictureBoxSizeMode.StretchImage, BorderStyle = BorderStyle.FixedSingle };
        /// <summary>
        /// Stays hidden until ShowCCGrayBar is called.
        /// </summary>
        private readonly Panel _grayBar = new Panel { BackColor = Color.DimGray, Visible = false };

        /// <summary>
        /// Stays disabled until EnableCommentsButton(true) is called.
        /// </summary>
        private readonly Button _comments = new Button { Text = "Comments", Enabled = false };
        private readonly Button _submit = new Button { Text = "Submit" };
        /// <summary>
        /// Its DialogResult closes a modal form with Cancel without running SubmitEntry.
        /// </summary>
        private readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        /// <summary>
        /// Only stored here for the controller; this form never displays it.
        /// </summary>
        private Image _ccSumImage;

        public CreditCardInterface()
        {
            Text = "Credit card interface";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 400);
            TopMost = true;

            _tabs.SetBounds(5, 5, 550, 350);
            _tabs.TabPages.Add(_idPage);
            _tabs.TabPages.Add(_ccPage);
            // Keeps controller.currentPage in step with the visible tab. The event does not fire
            // for the starting tab, so the Controller setter sets it as well.
            _tabs.SelectedIndexChanged += (s, e) =>
            {
                if (_controller != null)
                    _controller.currentPage = _tabs.SelectedTab == _ccPage ? TabeName.CreditCard : TabeName.IdCard;
            };
            Controls.Add(_tabs);

            _gender.Items.AddRange(new object[] { string.Empty, "Male", "Female" });
            // Rows are placed 30 px apart starting at 10, with labels 3 px lower so they line up
            // with the text. The tenth row, Zip, sits at y = 280 and ends at 302.
            int y = 10;
            foreach (var row in new[] {
                Tuple.Create("First name", (Control)_firstName), Tuple.Create("Middle name", (Control)_middleName),
                Tuple.Create("Last name", (Control)_lastName), Tuple.Create("Number", (Control)_number),
                Tuple.Create("Date of birth", (Control)_dob), Tuple.Create("Gender", (Control)_gender),
                Tuple.Create("State", (Control)_state), Tuple.Create("City", (Control)_city),
                Tuple.Create("Address", (Control)_address), Tuple.Create("Zip", (Control)_zip) })
            {
                _idPage.Controls.Add(new Label { Text = row.Item1, Location = new Point(8, y + 3), AutoSize = true });
                row.Item2.SetBounds(100, y, 170, 22);
                _idPage.Controls.Add(row.Item2);
                y += 30;
            }
            // Placed to the right of the input column, which ends at x = 270.
            _idImage.SetBounds(285, 10, 250, 160);
            _idPage.Controls.Add(_idImage);
            // Leaving a name box starts a holder-name comparison; the holder box does the same
            // below.
            _firstName.Leave += (s, e) => CompareNames();
            _lastName.Leave += (s, e) => CompareNames();

            // The card tab restarts at y = 10, so its three rows sit at 10, 40 and 70, above the
            // info label at 100.
            y = 10;
            foreach (var row in new[] {
                Tuple.Create("Holder", (Control)_holderName), Tuple.Create("Card type", (Control)_cardType),
                Tuple.Create("Last 4 digits", (Control)_last4) })
            {
                _ccPage.Controls.Add(new Label { Text = row.Item1, Location = new Point(8, y + 3), AutoSize = true });
                row.Item2.SetBounds(100, y, 170, 22);
                _ccPage.Controls.Add(row.Item2);
                y += 30;
            }
            _holderName.Leave += (s, e) => CompareNames();
            _ccInfo.SetBounds(8, 100, 520, 22);
            _ccPage.Controls.Add(_ccInfo);
            _ccImage.SetBounds(8, 130, 320, 190);
            // The bar is 90 px below the picture's top and as wide as the picture. It is brought
            // to front so it paints over the picture even though the picture is added later.
            _grayBar.SetBounds(8, 130 + 90, 320, 28);
            _ccPage.Controls.Add(_grayBar);
            _ccPage.Controls.Add(_ccImage);
            _grayBar.BringToFront();

            // Buttons sit at y = 365, below the 350 px tab control and inside the 400 px client
            // area.
            _comments.SetBounds(5, 365, 90, 27);
            _comments.Click += (s, e) => ShowComments();
            _submit.SetBounds(370, 365, 90, 27);
            _submit.Click += (s, e) => SubmitEntry();
            _cancel.SetBounds(465, 365, 90, 27);
            Controls.Add(_comments);
            Controls.Add(_submit);
            Controls.Add(_cancel);
            // Pressing Esc clicks Cancel.
            CancelButton = _cancel;
        }

        /// <summary>
        /// The controller of this window; setting it makes this window its view.
        /// </summary>
        public CardSubmitController Controller
        {
            get { return _controller; }
            set
            {
                // Setting null only detaches this form; the old controller's View is left as it
                // was.
                _controller = value;
                if (_controller != null)
                {
                    _controller.View = this;
                    // Sets the page at once, since SelectedIndexChanged only fires on a later tab
                    // change.
                    _controller.currentPage = _tabs.SelectedTab == _ccPage ? TabeName.CreditCard : TabeName.IdCard;
                }
            }
        }

        public Image IdImage
        {
            get { return _idImage.Image; }
            set { _idImage.Image = value; }
        }

        public Image CcImage
        {
            get { return _ccImage.Image; }
            set { _ccImage.Image = value; }
        }

        /// <summary>
        /// The card image with the gray bar drawn in, as saved (built by the controller).
        /// </summary>
        public Image CcSumImage
        {
            get { return _ccSumImage; }
            set { _ccSumImage = value; }
        }

        public string CardHolderName
        {
            get { return _holderName.Text; }
            set { _holderName.Text = value; }
        }

        public string CreditCardType
        {
            get { return _cardType.Text; }
            set { _cardType.Text = value; }
        }

        public string Last4CreditNumber
        {
            get { return _last4.Text; }
            set { _last4.Text = value; }
        }

        public string CCInfoLabelText
        {
            get { return _ccInfo.Text; }
            set { _ccInfo.Text = value; }
        }

        public bool TopMostWindow
        {
            get { return TopMost; }
            set { TopMost = value; }
        }

        /// <summary>
        /// The picture of the credit card, against which the gray bar's position is measured.
        /// </summary>
        public Control CreditCardImage
        {
            get { return _ccImage; }
        }

        /// <summary>
        /// The gray bar over the card picture that hides the card number.
        /// </summary>
        public Control GrayBarPanel
        {
            get { return _grayBar; }
        }

        /// <summary>
        /// Shows the gray bar over a captured card image.
        /// </summary>
        public void ShowCCGrayBar()
        {
            _grayBar.Visible = true;
            _grayBar.BringToFront();
        }

        public void EnableCommentsButton(bool enable)
        {
            _comments.Enabled = enable;
        }

        /// <summary>
        /// Marks the holder name as not matching the ID's names.
        /// </summary>
        public void SetInvalidStateName()
        {
            _holderName.BackColor = Color.LightPink;
        }

        public void ResetInvalidStateName()
        {
            _holderName.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Fills the ID fields from the controller (a pre-filled or an empty entry).
        /// </summary>
        public void FillSpecialFiled()
        {
            if (_controller == null)
                return;
            _firstName.Text = _controller.FirstName;
            _middleName.Text = _controller.MiddleName;
            _lastName.Text = _controller.LastName;
            _number.Text = _controller.Number;
            // Checked is set before Value, so an unknown date leaves the box unticked with
            // whatever date it already showed.
            _dob.Checked = _controller.DOB.HasValue;
            if (_controller.DOB.HasValue)
                _dob.Value = _controller.DOB.Value;
            // true maps to 1 (Male), false to 2 (Female), null to 0 (blank).
            _gender.SelectedIndex = _controller.Gender.HasValue ? (_controller.Gender.Value ? 1 : 2) : 0;
            _state.Text = _controller.State;
            _city.Text = _controller.City;
            _address.Text = _controller.Address;
            _zip.Text = _controller.Zip;
            // The window title is replaced by the controller's Authentication text.
            Text = _controller.Authentication;
        }

        /// <summary>
        /// Copies the ID fields back to the controller.
        /// </summary>
        private void ReadFields()
        {
            _controller.FirstName = _firstName.Text;
            _controller.MiddleName = _middleName.Text;
            _controller.LastName = _lastName.Text;
            _controller.Number = _number.Text;
            // .Date drops the time part, so only the calendar day reaches the controller.
            _controller.DOB = _dob.Checked ? (DateTime?)_dob.Value.Date : null;
            // The reverse of the mapping in FillSpecialFiled: index 0, or no selection, gives
            // null.
            _controller.Gender = _gender.SelectedIndex == 1 ? true : _gender.SelectedIndex == 2 ? (bool?)false : null;
            _controller.State = _state.Text;
            _controller.City = _city.Text;
            _controller.Address = _address.Text;
            _controller.Zip = _zip.Text;
        }

        private void CompareNames()
        {
            // No comparison while the holder name is empty. ReadFields runs first so the
            // controller compares what is typed now, not older values.
            if (_controller == null || string.IsNullOrEmpty(CardHolderName))
                return;
            ReadFields();
            _controller.NamesComparison();
        }

        private void ShowComments()
        {
            if (_controller == null || _controller.Comments == null)
                return;
            // Comments are separated by a blank line. Each one reads as the creation time in "g"
            // format (short date and time), the station name, then the text on the next line.
            var text = string.Join(Environment.NewLine + Environment.NewLine,
                _controller.Comments.Select(c => c.Created.ToString("g") + " " + c.StationName + Environment.NewLine + c.Text));
            MessageBox.Show(this, text, "Comments");
        }

        /// <summary>
        /// Stores the entry (the number and a name are required) and closes the window.
        /// </summary>
        private void SubmitEntry()
        {
            if (_controller == null)
                return;
            // The boxes must be copied into the controller before the required-field check, or the
            // check would test stale values.
            ReadFields();
            if (_controller.IsEmtpyImportantFields())
            {
                MessageBox.Show(this, "Enter the document number and a name.", "Credit card interface",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The form stays open so the user can fill in the missing number or name.
                return;
            }
            _controller.Submit();
            // Setting DialogResult ends a modal ShowDialog with OK once Submit has returned.
            DialogResult = DialogResult.OK;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Set before base.OnLoad raises Load, so the flag is already true when Load handlers
            // run.
            CardSubmitController.isActive = true;
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Cleared on every close path (Submit, Cancel, the close box), so a later scan can
            // open a new window.
            CardSubmitController.isActive = false;
            base.OnFormClosed(e);
        }
    }
}
