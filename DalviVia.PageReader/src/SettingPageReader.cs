/*
 * Edits the page reader settings held in one shared AssemblySettings object. The constructor
 * copies each stored value into a control. The host then calls ReadersInitialise with the scanner
 * names so the saved scanner can be selected. OK copies every control back and calls Save. Cancel
 * has no handler, so closing that way leaves the stored values unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DalviVia.Configuration.WizzForms;

namespace DalviVia.PageReader
{
    public class SettingPageReader : Form
    {
        private IContainer components;
        /// <summary>
        /// Static, so every instance of this dialog reads and writes the same settings object, and
        /// values set by OK in one instance are what the next constructed instance shows.
        /// </summary>
        private static AssemblySettings _cfg = AssemblySettings.Default;
        private RadioButton ScanOnlyImage;
        private RadioButton ScanMRZ;
        private RadioButton ScanPDF417;
        private GroupBox groupBoxScan;
        private RadioButton ScanMRZandPDF417;
        private GroupBox groupBox2;
        private RadioButton radioManualDialog;
        private RadioButton radioAutoDialog;
        private RadioButton ScanPDF417andMRZ;
        private CheckBox checkBoxIR;
        private CheckBox checkBoxNormal;
        private CheckBox checkBoxUV;
        private CheckBox checkNotPromtForMRZPassport;
        private RadioButton radioNoneDialog;
        private Button butOK;
        private Button butCancel;
        private GroupBox groupBox4;
        private CheckBox AutoCaptureSingleImageForPassportsCheck;
        private CheckBox AutoSaveImg;
        private CheckBox checkShowSaveImageDialog;
        private Label label1;
        private ComboBox comboScanners;
        private CheckBox checkSaveImagesFirst;
        private CheckBox checkAutoSaveUnrecognizedImages;
        private CheckBox checkBoxNationalSymbols;

        public SettingPageReader()
        {
            this.InitializeComponent();
            // Added before any scanner names, so "None" is always the first entry and can itself
            // match a saved NamePageReader.
            this.comboScanners.Items.Add("None");
            // ScanMode is stored as an int and cast back here; a value matching no SaveScan member
            // leaves every document radio unchecked.
            this.FillradioSave((SaveScan)_cfg.ScanMode);
            this.checkBoxNationalSymbols.Checked = SettingPageReader._cfg.EnableNationalSymbols;
            this.AutoSaveImg.Checked = SettingPageReader._cfg.AutoSaveImg;
            this.checkShowSaveImageDialog.Checked = SettingPageReader._cfg.ShowSaveImageDialog;
            this.AutoCaptureSingleImageForPassportsCheck.Checked = SettingPageReader._cfg.AutoCaptureSingleImageForPassports;
            this.checkBoxNormal.Checked = SettingPageReader._cfg.NormalImage;
            this.checkBoxIR.Checked = SettingPageReader._cfg.IrImage;
            this.checkBoxUV.Checked = SettingPageReader._cfg.UvImage;
            this.checkSaveImagesFirst.Checked = SettingPageReader._cfg.EnableSaveImagesFirst;
            this.checkAutoSaveUnrecognizedImages.Checked = SettingPageReader._cfg.EnableAutoSaveUnrecognizedImages;
            this.FillScanImageDialogType((ScanImageDialogType)_cfg.ImageDialogType);
            this.checkNotPromtForMRZPassport.Checked = SettingPageReader._cfg.NotPromptForMRZPassportImageScan;
        }

        /// <summary>
        /// Call this after construction; calling it twice appends the names again, and a null list
        /// throws on ToArray.
        /// </summary>
        public void ReadersInitialise(List<string> pageReaders)
        {
            this.comboScanners.Items.AddRange(pageReaders.ToArray());
            // The combo is a DropDownList, so Text can only pick an existing item. When the saved
            // name is absent nothing is selected, and OK then stores the empty Text as
            // NamePageReader.
            if (!this.comboScanners.Items.Contains(SettingPageReader._cfg.NamePageReader))
                return;
            this.comboScanners.Text = SettingPageReader._cfg.NamePageReader;
        }

        private void FillradioSave(SaveScan num)
        {
            // Each button gets its own comparison, so at most one ends up checked; for MRZ only
            // ScanMRZ becomes true.
            this.ScanMRZ.Checked = num == SaveScan.MRZ;
            this.ScanPDF417.Checked = num == SaveScan.PDF417;
            this.ScanMRZandPDF417.Checked = num == SaveScan.MRZandPDF417;
            this.ScanPDF417andMRZ.Checked = num == SaveScan.PDF417andMRZ;
            this.ScanOnlyImage.Checked = num == SaveScan.ImageOnly;
        }

        private void FillScanImageDialogType(ScanImageDialogType num)
        {
            this.radioAutoDialog.Checked = num == ScanImageDialogType.Auto;
            this.radioManualDialog.Checked = num == ScanImageDialogType.Manual;
            this.radioNoneDialog.Checked = num == ScanImageDialogType.None;
        }

        /// <summary>
        /// The result is stored as ScanMode, and the constructor casts it back to SaveScan. Image
        /// Only, or no checked button, falls through to SaveScan.Image (3).
        /// </summary>
        private int GetSelectRadio()
        {
            // Buttons are tested in a fixed order and the first checked one wins; they share
            // groupBoxScan, so normally only one is checked.
            if (this.ScanPDF417.Checked)
                return (int)SaveScan.PDF417;
            if (this.ScanMRZandPDF417.Checked)
                return (int)SaveScan.MRZandPDF417;
            if (this.ScanMRZ.Checked)
                return (int)SaveScan.MRZ;
            return this.ScanPDF417andMRZ.Checked ? (int)SaveScan.PDF417AndMRZ : (int)SaveScan.Image;
        }

        private int GetSelectedScanImageDialogType()
        {
            // If neither Auto nor Manual is checked, including when no radio in the group is
            // checked, the result is None.
            if (this.radioAutoDialog.Checked)
                return (int)ScanImageDialogType.Auto;
            return this.radioManualDialog.Checked ? (int)ScanImageDialogType.Manual : (int)ScanImageDialogType.None;
        }

        /// <summary>
        /// butOK has DialogResult OK, so a modal dialog closes after this handler returns; every
        /// value is written to the shared object before Save(true) is called.
        /// </summary>
        private void butOK_Click(object sender, System.EventArgs e)
        {
            SettingPageReader._cfg.NamePageReader = this.comboScanners.Text;
            SettingPageReader._cfg.ScanMode = this.GetSelectRadio();
            SettingPageReader._cfg.EnableNationalSymbols = this.checkBoxNationalSymbols.Checked;
            SettingPageReader._cfg.AutoSaveImg = this.AutoSaveImg.Checked;
            SettingPageReader._cfg.AutoCaptureSingleImageForPassports = this.AutoCaptureSingleImageForPassportsCheck.Checked;
            SettingPageReader._cfg.ShowSaveImageDialog = this.checkShowSaveImageDialog.Checked;
            SettingPageReader._cfg.NormalImage = this.checkBoxNormal.Checked;
            SettingPageReader._cfg.IrImage = this.checkBoxIR.Checked;
            SettingPageReader._cfg.UvImage = this.checkBoxUV.Checked;
            SettingPageReader._cfg.EnableSaveImagesFirst = this.checkSaveImagesFirst.Checked;
            SettingPageReader._cfg.EnableAutoSaveUnrecognizedImages = this.checkAutoSaveUnrecognizedImages.Checked;
            SettingPageReader._cfg.ImageDialogType = this.GetSelectedScanImageDialogType();
            SettingPageReader._cfg.NotPromptForMRZPassportImageScan = this.checkNotPromtForMRZPassport.Checked;
            SettingPageReader._cfg.Save(true);
        }

        /// <summary>
        /// components is disposed only when disposing is true and it is non-null; the base Form
        /// disposal always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// WinForms groups radio buttons by parent container, so the buttons in groupBoxScan and in
        /// groupBox2 form two independent choices. Layout stays suspended on the form and its group
        /// boxes while children are added, then resumes at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SettingPageReader));
            this.ScanOnlyImage = new RadioButton();
            this.ScanMRZ = new RadioButton();
            this.ScanPDF417 = new RadioButton();
            this.groupBoxScan = new GroupBox();
            this.ScanPDF417andMRZ = new RadioButton();
            this.ScanMRZandPDF417 = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.radioManualDialog = new RadioButton();
            this.radioAutoDialog = new RadioButton();
            this.checkNotPromtForMRZPassport = new CheckBox();
            this.radioNoneDialog = new RadioButton();
            this.checkBoxIR = new CheckBox();
            this.checkBoxNormal = new CheckBox();
            this.checkBoxUV = new CheckBox();
            this.butOK = new Button();
            this.butCancel = new Button();
            this.groupBox4 = new GroupBox();
            this.checkAutoSaveUnrecognizedImages = new CheckBox();
            this.checkSaveImagesFirst = new CheckBox();
            this.AutoCaptureSingleImageForPassportsCheck = new CheckBox();
            this.AutoSaveImg = new CheckBox();
            this.checkShowSaveImageDialog = new CheckBox();
            this.label1 = new Label();
            this.comboScanners = new ComboBox();
            this.checkBoxNationalSymbols = new CheckBox();
            this.groupBoxScan.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            this.ScanOnlyImage.AutoSize = true;
            this.ScanOnlyImage.Location = new System.Drawing.Point(13, 139);
            this.ScanOnlyImage.Margin = new Padding(4);
            this.ScanOnlyImage.Name = "ScanOnlyImage";
            this.ScanOnlyImage.Size = new System.Drawing.Size(100, 21);
            this.ScanOnlyImage.TabIndex = 3;
            this.ScanOnlyImage.TabStop = true;
            this.ScanOnlyImage.Text = "Image Only";
            this.ScanOnlyImage.UseVisualStyleBackColor = true;
            this.ScanMRZ.AutoSize = true;
            this.ScanMRZ.Location = new System.Drawing.Point(13, 54);
            this.ScanMRZ.Margin = new Padding(4);
            this.ScanMRZ.Name = "ScanMRZ";
            this.ScanMRZ.Size = new System.Drawing.Size(59, 21);
            this.ScanMRZ.TabIndex = 2;
            this.ScanMRZ.TabStop = true;
            this.ScanMRZ.Text = "MRZ";
            this.ScanMRZ.UseVisualStyleBackColor = true;
            this.ScanPDF417.AutoSize = true;
            this.ScanPDF417.Location = new System.Drawing.Point(13, 26);
            this.ScanPDF417.Margin = new Padding(4);
            this.ScanPDF417.Name = "ScanPDF417";
            this.ScanPDF417.Size = new System.Drawing.Size(80, 21);
            this.ScanPDF417.TabIndex = 1;
            this.ScanPDF417.TabStop = true;
            this.ScanPDF417.Text = "PDF417";
            this.ScanPDF417.UseVisualStyleBackColor = true;
            this.groupBoxScan.Controls.Add((Control)this.ScanPDF417andMRZ);
            this.groupBoxScan.Controls.Add((Control)this.ScanOnlyImage);
            this.groupBoxScan.Controls.Add((Control)this.ScanMRZ);
            this.groupBoxScan.Controls.Add((Control)this.ScanPDF417);
            this.groupBoxScan.Controls.Add((Control)this.ScanMRZandPDF417);
            this.groupBoxScan.Location = new System.Drawing.Point(16, 89);
            this.groupBoxScan.Margin = new Padding(4);
            this.groupBoxScan.Name = "groupBoxScan";
            this.groupBoxScan.Padding = new Padding(4);
            this.groupBoxScan.Size = new System.Drawing.Size(356, 166);
            this.groupBoxScan.TabIndex = 14;
            this.groupBoxScan.TabStop = false;
            this.groupBoxScan.Text = "Select the relevant document";
            this.ScanPDF417andMRZ.AutoSize = true;
            this.ScanPDF417andMRZ.Location = new System.Drawing.Point(13, 111);
            this.ScanPDF417andMRZ.Margin = new Padding(4);
            this.ScanPDF417andMRZ.Name = "ScanPDF417andMRZ";
            this.ScanPDF417andMRZ.Size = new System.Drawing.Size(146, 21);
            this.ScanPDF417andMRZ.TabIndex = 4;
            this.ScanPDF417andMRZ.TabStop = true;
            this.ScanPDF417andMRZ.Text = "PDF417 and MRZ ";
            this.ScanPDF417andMRZ.UseVisualStyleBackColor = true;
            this.ScanMRZandPDF417.AutoSize = true;
            this.ScanMRZandPDF417.Location = new System.Drawing.Point(13, 82);
            this.ScanMRZandPDF417.Margin = new Padding(4);
            this.ScanMRZandPDF417.Name = "ScanMRZandPDF417";
            this.ScanMRZandPDF417.Size = new System.Drawing.Size(142, 21);
            this.ScanMRZandPDF417.TabIndex = 0;
            this.ScanMRZandPDF417.TabStop = true;
            this.ScanMRZandPDF417.Text = "MRZ and PDF417";
            this.ScanMRZandPDF417.UseVisualStyleBackColor = true;
            this.groupBox2.Controls.Add((Control)this.radioManualDialog);
            this.groupBox2.Controls.Add((Control)this.radioAutoDialog);
            this.groupBox2.Controls.Add((Control)this.checkNotPromtForMRZPassport);
            this.groupBox2.Controls.Add((Control)this.radioNoneDialog);
            this.groupBox2.Location = new System.Drawing.Point(15, 559);
            this.groupBox2.Margin = new Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(356, 138);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Additional images scan dialog";
            this.radioManualDialog.AutoSize = true;
            this.radioManualDialog.Location = new System.Drawing.Point(13, 52);
            this.radioManualDialog.Margin = new Padding(4);
            this.radioManualDialog.Name = "radioManualDialog";
            this.radioManualDialog.Size = new System.Drawing.Size(270, 21);
            this.radioManualDialog.TabIndex = 5;
            this.radioManualDialog.TabStop = true;
            this.radioManualDialog.Text = "Show dialog to allow additional images";
            this.radioManualDialog.UseVisualStyleBackColor = true;
            this.radioAutoDialog.AutoSize = true;
            this.radioAutoDialog.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)204);
            this.radioAutoDialog.Location = new System.Drawing.Point(13, 23);
            this.radioAutoDialog.Margin = new Padding(4);
            this.radioAutoDialog.Name = "radioAutoDialog";
            this.radioAutoDialog.Size = new System.Drawing.Size(342, 21);
            this.radioAutoDialog.TabIndex = 4;
            this.radioAutoDialog.TabStop = true;
            this.radioAutoDialog.Text = "Auto prompt for image scan (for one-sided scans)";
            this.radioAutoDialog.UseVisualStyleBackColor = true;
            this.checkNotPromtForMRZPassport.AutoSize = true;
            this.checkNotPromtForMRZPassport.Location = new System.Drawing.Point(13, 108);
            this.checkNotPromtForMRZPassport.Margin = new Padding(4);
            this.checkNotPromtForMRZPassport.Name = "checkNotPromtForMRZPassport";
            this.checkNotPromtForMRZPassport.Size = new System.Drawing.Size(217, 21);
            this.checkNotPromtForMRZPassport.TabIndex = 23;
            this.checkNotPromtForMRZPassport.Text = "No prompt for MRZ passports";
            this.checkNotPromtForMRZPassport.UseVisualStyleBackColor = true;
            this.radioNoneDialog.AutoSize = true;
            this.radioNoneDialog.Location = new System.Drawing.Point(13, 80);
            this.radioNoneDialog.Margin = new Padding(4);
            this.radioNoneDialog.Name = "radioNoneDialog";
            this.radioNoneDialog.Size = new System.Drawing.Size(131, 21);
            this.radioNoneDialog.TabIndex = 3;
            this.radioNoneDialog.TabStop = true;
            this.radioNoneDialog.Text = "No Image dialog";
            this.radioNoneDialog.UseVisualStyleBackColor = true;
            this.checkBoxIR.AutoSize = true;
            this.checkBoxIR.Location = new System.Drawing.Point(12, 46);
            this.checkBoxIR.Margin = new Padding(4);
            this.checkBoxIR.Name = "checkBoxIR";
            this.checkBoxIR.Size = new System.Drawing.Size(43, 21);
            this.checkBoxIR.TabIndex = 0;
            this.checkBoxIR.Text = "IR";
            this.checkBoxIR.UseVisualStyleBackColor = true;
            this.checkBoxNormal.AutoSize = true;
            this.checkBoxNormal.Location = new System.Drawing.Point(12, 21);
            this.checkBoxNormal.Margin = new Padding(4);
            this.checkBoxNormal.Name = "checkBoxNormal";
            this.checkBoxNormal.Size = new System.Drawing.Size(75, 21);
            this.checkBoxNormal.TabIndex = 1;
            this.checkBoxNormal.Text = "Normal";
            this.checkBoxNormal.UseVisualStyleBackColor = true;
            this.checkBoxUV.AutoSize = true;
            this.checkBoxUV.Location = new System.Drawing.Point(12, 70);
            this.checkBoxUV.Margin = new Padding(4);
            this.checkBoxUV.Name = "checkBoxUV";
            this.checkBoxUV.Size = new System.Drawing.Size(49, 21);
            this.checkBoxUV.TabIndex = 2;
            this.checkBoxUV.Text = "UV";
            this.checkBoxUV.UseVisualStyleBackColor = true;
            this.butOK.DialogResult = DialogResult.OK;
            this.butOK.Location = new System.Drawing.Point(109, 722);
            this.butOK.Margin = new Padding(4);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(81, 28);
            this.butOK.TabIndex = 24;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(199, 722);
            this.butCancel.Margin = new Padding(4);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(81, 28);
            this.butCancel.TabIndex = 25;
            this.butCancel.Text = "Cancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.groupBox4.Controls.Add((Control)this.checkAutoSaveUnrecognizedImages);
            this.groupBox4.Controls.Add((Control)this.checkSaveImagesFirst);
            this.groupBox4.Controls.Add((Control)this.checkBoxIR);
            this.groupBox4.Controls.Add((Control)this.checkBoxUV);
            this.groupBox4.Controls.Add((Control)this.checkBoxNormal);
            this.groupBox4.Location = new System.Drawing.Point(16, 393);
            this.groupBox4.Margin = new Padding(4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(355, 153);
            this.groupBox4.TabIndex = 26;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Images";
            this.checkAutoSaveUnrecognizedImages.AutoSize = true;
            this.checkAutoSaveUnrecognizedImages.Location = new System.Drawing.Point(12, 121);
            this.checkAutoSaveUnrecognizedImages.Margin = new Padding(4);
            this.checkAutoSaveUnrecognizedImages.Name = "checkAutoSaveUnrecognizedImages";
            this.checkAutoSaveUnrecognizedImages.Size = new System.Drawing.Size(326, 21);
            this.checkAutoSaveUnrecognizedImages.TabIndex = 4;
            this.checkAutoSaveUnrecognizedImages.Text = "Auto save images for unrecognized documents";
            this.checkAutoSaveUnrecognizedImages.UseVisualStyleBackColor = true;
            this.checkSaveImagesFirst.AutoSize = true;
            this.checkSaveImagesFirst.Location = new System.Drawing.Point(12, 95);
            this.checkSaveImagesFirst.Margin = new Padding(4);
            this.checkSaveImagesFirst.Name = "checkSaveImagesFirst";
            this.checkSaveImagesFirst.Size = new System.Drawing.Size(138, 21);
            this.checkSaveImagesFirst.TabIndex = 3;
            this.checkSaveImagesFirst.Text = "Save images first";
            this.checkSaveImagesFirst.UseVisualStyleBackColor = true;
            this.AutoCaptureSingleImageForPassportsCheck.AutoSize = true;
            this.AutoCaptureSingleImageForPassportsCheck.Location = new System.Drawing.Point(28, 330);
            this.AutoCaptureSingleImageForPassportsCheck.Margin = new Padding(4);
            this.AutoCaptureSingleImageForPassportsCheck.Name = "AutoCaptureSingleImageForPassportsCheck";
            this.AutoCaptureSingleImageForPassportsCheck.Size = new System.Drawing.Size(282, 21);
            this.AutoCaptureSingleImageForPassportsCheck.TabIndex = 29;
            this.AutoCaptureSingleImageForPassportsCheck.Text = "Auto-capture single image for passports";
            this.AutoCaptureSingleImageForPassportsCheck.UseVisualStyleBackColor = true;
            this.AutoSaveImg.AutoSize = true;
            this.AutoSaveImg.Location = new System.Drawing.Point(28, 301);
            this.AutoSaveImg.Margin = new Padding(4);
            this.AutoSaveImg.Name = "AutoSaveImg";
            this.AutoSaveImg.Size = new System.Drawing.Size(135, 21);
            this.AutoSaveImg.TabIndex = 27;
            this.AutoSaveImg.Text = "Auto save image";
            this.AutoSaveImg.UseVisualStyleBackColor = true;
            this.checkShowSaveImageDialog.AutoSize = true;
            this.checkShowSaveImageDialog.Location = new System.Drawing.Point(28, 358);
            this.checkShowSaveImageDialog.Margin = new Padding(4);
            this.checkShowSaveImageDialog.Name = "checkShowSaveImageDialog";
            this.checkShowSaveImageDialog.Size = new System.Drawing.Size(182, 21);
            this.checkShowSaveImageDialog.TabIndex = 28;
            this.checkShowSaveImageDialog.Text = "Show save image dialog";
            this.checkShowSaveImageDialog.UseVisualStyleBackColor = true;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 23);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(317, 17);
            this.label1.TabIndex = 30;
            this.label1.Text = "Select ( serial number) of  the available scanners";
            this.comboScanners.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboScanners.FormattingEnabled = true;
            this.comboScanners.Location = new System.Drawing.Point(17, 43);
            this.comboScanners.Margin = new Padding(4);
            this.comboScanners.MaxDropDownItems = 5;
            this.comboScanners.Name = "comboScanners";
            this.comboScanners.Size = new System.Drawing.Size(353, 24);
            this.comboScanners.TabIndex = 31;
            this.checkBoxNationalSymbols.AutoSize = true;
            this.checkBoxNationalSymbols.Location = new System.Drawing.Point(28, 276);
            this.checkBoxNationalSymbols.Margin = new Padding(4);
            this.checkBoxNationalSymbols.Name = "checkBoxNationalSymbols";
            this.checkBoxNationalSymbols.Size = new System.Drawing.Size(155, 21);
            this.checkBoxNationalSymbols.TabIndex = 32;
            this.checkBoxNationalSymbols.Text = "National Characters";
            this.checkBoxNationalSymbols.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(393, 765);
            this.Controls.Add((Control)this.checkBoxNationalSymbols);
            this.Controls.Add((Control)this.comboScanners);
            this.Controls.Add((Control)this.label1);
            this.Controls.Add((Control)this.AutoCaptureSingleImageForPassportsCheck);
            this.Controls.Add((Control)this.AutoSaveImg);
            this.Controls.Add((Control)this.checkShowSaveImageDialog);
            this.Controls.Add((Control)this.groupBox4);
            this.Controls.Add((Control)this.butOK);
            this.Controls.Add((Control)this.butCancel);
            this.Controls.Add((Control)this.groupBox2);
            this.Controls.Add((Control)this.groupBoxScan);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingPageReader";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Page Reader Settings";
            this.groupBoxScan.ResumeLayout(false);
            this.groupBoxScan.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
