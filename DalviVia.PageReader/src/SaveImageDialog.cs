/*
 * Shows a small always-on-top dialog for choosing which images to add to a profile, with its
 * checkboxes loaded from the shared AssemblySettings instance. The constructor records whichever
 * window is in the foreground, drops that window out of the topmost band and pulls this form to
 * the front as topmost. The FormClosed handler later gives the foreground back to the recorded
 * window. Click handlers on the remember box and the back-image boxes persist settings through
 * Save(true).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace DalviVia.PageReader
{

    public class SaveImageDialog : Form
    {
        /// <summary>
        /// Same object as AssemblySettings.Default, so values written or saved here are the ones
        /// every other user of Default sees.
        /// </summary>
        private AssemblySettings _cfg = AssemblySettings.Default;
        
        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hwnd, System.Text.StringBuilder title, int count);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool SetActiveWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd,IntPtr hWndInsertAfter,int X,int Y,int cx,int cy,uint uFlags);

        /// <summary>
        /// Foreground window captured once in the constructor and restored when the form closes.
        /// </summary>
        IntPtr HWNDcurrentActiveWindow;

        public SaveImageDialog()
        {
            InitializeComponent();
            HWNDcurrentActiveWindow = GetForegroundWindow();
            // SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE: changes only the previous window's
            // z-order, without moving it or giving it focus.
            const uint flags = 0x0002 | 0x0001 | 0x0010;

            // -2 is HWND_NOTOPMOST, so a topmost previous window cannot stay above this dialog.
            SetWindowPos(HWNDcurrentActiveWindow, (System.IntPtr)(-2), 0, 0, 0, 0, flags);

            SetForegroundWindow(Handle);
            // -1 is HWND_TOPMOST and 0x0040 is SWP_SHOWWINDOW; the form's own location and size
            // are passed so it keeps its current bounds.
            SetWindowPos(Handle, (System.IntPtr)(-1), Location.X, Location.Y, Size.Width, Size.Height, 0x0040);
            
            SetActiveWindow(Handle);
    
            checkSaveIRimage.Checked = _cfg.IrImage;
            checkSaveVisibleImage.Checked = _cfg.NormalImage;
            checkUVimage.Checked = _cfg.UvImage;
            butOK.Select();
            butOK.Focus();
        }

        private void checkRememberChoice_Click(object sender, EventArgs e)
        {
            // Flips the stored flag on each click, starting from its saved value rather than from
            // the checkbox's Checked state, then persists it.
            _cfg.RememberChooseSaveImafe = !_cfg.RememberChooseSaveImafe;
            _cfg.Save(true);
        }

        private void checkUVback_Click(object sender, EventArgs e)
        {
            _cfg.Save(true);
        }

        private void checkIRback_Click(object sender, EventArgs e)
        {
            _cfg.Save(true);
        }

        private void checkVisBack_Click(object sender, EventArgs e)
        {
            _cfg.Save(true);
        }

        private void SaveImageDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            SetForegroundWindow(HWNDcurrentActiveWindow);
            // IntPtr.Zero is HWND_TOP and 3 is SWP_NOSIZE | SWP_NOMOVE, so the restored window
            // rises to the top of the z-order in place.
            SetWindowPos(HWNDcurrentActiveWindow, IntPtr.Zero, 0, 0, 0, 0, 3);
        }

        #region designer
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private CheckBox checkUVimage;
        private CheckBox checkSaveIRimage;
        private CheckBox checkSaveVisibleImage;
        private Button butOK;
        private CheckBox checkRememberChoice;
        private IContainer components;
        private Label label1;
        private Panel panel1;
        private CheckBox checkVisBack;
        private CheckBox checkIRback;
        private CheckBox checkUVback;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveImageDialog));
            this.checkUVimage = new System.Windows.Forms.CheckBox();
            this.checkSaveIRimage = new System.Windows.Forms.CheckBox();
            this.checkSaveVisibleImage = new System.Windows.Forms.CheckBox();
            this.butOK = new System.Windows.Forms.Button();
            this.checkRememberChoice = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkVisBack = new System.Windows.Forms.CheckBox();
            this.checkIRback = new System.Windows.Forms.CheckBox();
            this.checkUVback = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkUVimage
            // 
            this.checkUVimage.AutoSize = true;
            this.checkUVimage.Location = new System.Drawing.Point(12, 36);
            this.checkUVimage.Name = "checkUVimage";
            this.checkUVimage.Size = new System.Drawing.Size(100, 17);
            this.checkUVimage.TabIndex = 0;
            this.checkUVimage.Text = "Save UV image";
            this.checkUVimage.UseVisualStyleBackColor = true;
            // 
            // checkSaveIRimage
            // 
            this.checkSaveIRimage.AutoSize = true;
            this.checkSaveIRimage.Location = new System.Drawing.Point(12, 59);
            this.checkSaveIRimage.Name = "checkSaveIRimage";
            this.checkSaveIRimage.Size = new System.Drawing.Size(96, 17);
            this.checkSaveIRimage.TabIndex = 1;
            this.checkSaveIRimage.Text = "Save IR image";
            this.checkSaveIRimage.UseVisualStyleBackColor = true;
            // 
            // checkSaveVisibleImage
            // 
            this.checkSaveVisibleImage.AutoSize = true;
            this.checkSaveVisibleImage.Location = new System.Drawing.Point(12, 82);
            this.checkSaveVisibleImage.Name = "checkSaveVisibleImage";
            this.checkSaveVisibleImage.Size = new System.Drawing.Size(115, 17);
            this.checkSaveVisibleImage.TabIndex = 2;
            this.checkSaveVisibleImage.Text = "Save Visible image";
            this.checkSaveVisibleImage.UseVisualStyleBackColor = true;
            // 
            // butOK
            // 
            this.butOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOK.Location = new System.Drawing.Point(106, 149);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 3;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            // 
            // checkRememberChoice
            // 
            this.checkRememberChoice.AutoSize = true;
            this.checkRememberChoice.Location = new System.Drawing.Point(12, 122);
            this.checkRememberChoice.Name = "checkRememberChoice";
            this.checkRememberChoice.Size = new System.Drawing.Size(178, 17);
            this.checkRememberChoice.TabIndex = 4;
            this.checkRememberChoice.Text = "Remember choice && stop asking";
            this.checkRememberChoice.UseVisualStyleBackColor = true;
            this.checkRememberChoice.Click += new System.EventHandler(this.checkRememberChoice_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Add images to profile:";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Location = new System.Drawing.Point(12, 114);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(272, 1);
            this.panel1.TabIndex = 6;
            // 
            // checkVisBack
            // 
            this.checkVisBack.AutoSize = true;
            this.checkVisBack.Location = new System.Drawing.Point(149, 82);
            this.checkVisBack.Name = "checkVisBack";
            this.checkVisBack.Size = new System.Drawing.Size(143, 17);
            this.checkVisBack.TabIndex = 9;
            this.checkVisBack.Text = "Save Visible Back image";
            this.checkVisBack.UseVisualStyleBackColor = true;
            this.checkVisBack.Click += new System.EventHandler(this.checkVisBack_Click);
            // 
            // checkIRback
            // 
            this.checkIRback.AutoSize = true;
            this.checkIRback.Location = new System.Drawing.Point(149, 59);
            this.checkIRback.Name = "checkIRback";
            this.checkIRback.Size = new System.Drawing.Size(124, 17);
            this.checkIRback.TabIndex = 8;
            this.checkIRback.Text = "Save IR Back image";
            this.checkIRback.UseVisualStyleBackColor = true;
            this.checkIRback.Click += new System.EventHandler(this.checkIRback_Click);
            // 
            // checkUVback
            // 
            this.checkUVback.AutoSize = true;
            this.checkUVback.Location = new System.Drawing.Point(149, 36);
            this.checkUVback.Name = "checkUVback";
            this.checkUVback.Size = new System.Drawing.Size(128, 17);
            this.checkUVback.TabIndex = 7;
            this.checkUVback.Text = "Save UV Back image";
            this.checkUVback.UseVisualStyleBackColor = true;
            this.checkUVback.Click += new System.EventHandler(this.checkUVback_Click);
            // 
            // SaveImageDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(306, 183);
            this.Controls.Add(this.checkVisBack);
            this.Controls.Add(this.checkIRback);
            this.Controls.Add(this.checkUVback);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkRememberChoice);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.checkSaveVisibleImage);
            this.Controls.Add(this.checkSaveIRimage);
            this.Controls.Add(this.checkUVimage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveImageDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Save Image Dialog";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SaveImageDialog_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
