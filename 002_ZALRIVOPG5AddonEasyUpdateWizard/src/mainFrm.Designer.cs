namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    partial class mainFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainFrm));
            this.cmnuPassword = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.lbTitle = new System.Windows.Forms.Label();
            this.txTitle = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btBack = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.listStatus = new System.Windows.Forms.ListBox();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tabResult = new System.Windows.Forms.TabPage();
            this.lbDownloadTitle = new System.Windows.Forms.Label();
            this.lbResult = new System.Windows.Forms.Label();
            this.txCommand = new System.Windows.Forms.TextBox();
            this.btStart = new System.Windows.Forms.Button();
            this.txResult = new System.Windows.Forms.RichTextBox();
            this.chkFactory = new System.Windows.Forms.CheckBox();
            this.tabReview = new System.Windows.Forms.TabPage();
            this.grEasyUpdate = new System.Windows.Forms.GroupBox();
            this.txPassword = new System.Windows.Forms.TextBox();
            this.lbPasswordHint = new System.Windows.Forms.Label();
            this.lbOutput = new System.Windows.Forms.Label();
            this.lbPassword = new System.Windows.Forms.Label();
            this.txOutput = new System.Windows.Forms.TextBox();
            this.btOutputBrowse = new System.Windows.Forms.Button();
            this.btCreatePwd = new System.Windows.Forms.Button();
            this.btShowPwd = new System.Windows.Forms.Button();
            this.txSecurity = new System.Windows.Forms.TextBox();
            this.lbStrength = new System.Windows.Forms.Label();
            this.grSource = new System.Windows.Forms.GroupBox();
            this.lbPrevPrjTitle = new System.Windows.Forms.Label();
            this.lbPrevPrj = new System.Windows.Forms.Label();
            this.lbPrevFwTitle = new System.Windows.Forms.Label();
            this.lbPrevWebTitle = new System.Windows.Forms.Label();
            this.lbPrevFw = new System.Windows.Forms.Label();
            this.lbPrevWeb = new System.Windows.Forms.Label();
            this.tabConnection = new System.Windows.Forms.TabPage();
            this.cdDeleteWebPageFolder = new System.Windows.Forms.CheckBox();
            this.lbWebProject = new System.Windows.Forms.Label();
            this.cbWebProject = new System.Windows.Forms.ComboBox();
            this.cbDeviceProgram = new System.Windows.Forms.ComboBox();
            this.lbDeviceProgram = new System.Windows.Forms.Label();
            this.cbUserDb = new System.Windows.Forms.CheckBox();
            this.cbClean = new System.Windows.Forms.CheckBox();
            this.lbServiceKey = new System.Windows.Forms.Label();
            this.btShowServiceKey = new System.Windows.Forms.Button();
            this.txServiceKey = new System.Windows.Forms.TextBox();
            this.lbHost = new System.Windows.Forms.Label();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.lbType = new System.Windows.Forms.Label();
            this.grConnection = new System.Windows.Forms.GroupBox();
            this.txHostIp = new System.Windows.Forms.TextBox();
            this.grDestMedia = new System.Windows.Forms.GroupBox();
            this.tabFirmware = new System.Windows.Forms.TabPage();
            this.grInclude = new System.Windows.Forms.GroupBox();
            this.txFirmware = new System.Windows.Forms.TextBox();
            this.btFwBrowse = new System.Windows.Forms.Button();
            this.cbWebProjectList = new System.Windows.Forms.ComboBox();
            this.lbWebVersionTitle = new System.Windows.Forms.Label();
            this.lbWebDescr = new System.Windows.Forms.Label();
            this.lbWebVersion = new System.Windows.Forms.Label();
            this.lbWebDescrTitle = new System.Windows.Forms.Label();
            this.cbFirmware = new System.Windows.Forms.CheckBox();
            this.cbWebEditor = new System.Windows.Forms.CheckBox();
            this.cbDevice = new System.Windows.Forms.CheckBox();
            this.lbDeviceDescr = new System.Windows.Forms.Label();
            this.tabPages = new System.Windows.Forms.TabControl();
            this.tabDevice = new System.Windows.Forms.TabPage();
            this.lbDescriptionTitle = new System.Windows.Forms.Label();
            this.lbDeviceVersion = new System.Windows.Forms.Label();
            this.lbDevice = new System.Windows.Forms.Label();
            this.lbVersionTitle = new System.Windows.Forms.Label();
            this.lbDeviceTitle = new System.Windows.Forms.Label();
            this.btDeviceBrowse = new System.Windows.Forms.Button();
            this.txPG5Device = new System.Windows.Forms.TextBox();
            this.grPG5Device = new System.Windows.Forms.GroupBox();
            this.lbSelect = new System.Windows.Forms.Label();
            this.lbPCD = new System.Windows.Forms.Label();
            this.lbPcdTitle = new System.Windows.Forms.Label();
            this.lbStation = new System.Windows.Forms.Label();
            this.lbStationTitle = new System.Windows.Forms.Label();
            this.lbDeviceDescription = new System.Windows.Forms.TextBox();
            this.cmnuPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.tabResult.SuspendLayout();
            this.tabReview.SuspendLayout();
            this.grEasyUpdate.SuspendLayout();
            this.grSource.SuspendLayout();
            this.tabConnection.SuspendLayout();
            this.grDestMedia.SuspendLayout();
            this.grConnection.SuspendLayout();
            this.tabFirmware.SuspendLayout();
            this.grInclude.SuspendLayout();
            this.tabPages.SuspendLayout();
            this.tabDevice.SuspendLayout();
            this.grPG5Device.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmnuPassword
            // 
            this.cmnuPassword.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmnuPassword.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopy,
            this.mnuPaste});
            this.cmnuPassword.Name = "cmnuPassword";
            this.cmnuPassword.Size = new System.Drawing.Size(145, 48);
            this.cmnuPassword.Opening += new System.ComponentModel.CancelEventHandler(this.cmnuPassword_Opening);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.mnuCopy.Size = new System.Drawing.Size(144, 22);
            this.mnuCopy.Text = "&Copy";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuPaste
            // 
            this.mnuPaste.Name = "mnuPaste";
            this.mnuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.mnuPaste.Size = new System.Drawing.Size(144, 22);
            this.mnuPaste.Text = "&Paste";
            this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.BackColor = System.Drawing.Color.Transparent;
            this.lbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTitle.Location = new System.Drawing.Point(24, 14);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(59, 13);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "Welcome";
            // 
            // txTitle
            // 
            this.txTitle.BackColor = System.Drawing.SystemColors.HighlightText;
            this.txTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txTitle.Enabled = false;
            this.txTitle.Location = new System.Drawing.Point(56, 35);
            this.txTitle.Multiline = true;
            this.txTitle.Name = "txTitle";
            this.txTitle.ReadOnly = true;
            this.txTitle.Size = new System.Drawing.Size(494, 37);
            this.txTitle.TabIndex = 12;
            this.txTitle.Text = "This wizard can be used to generate downloadable install package for a Device con" +
    "taining the PG5 project with Web pages and device firmware.\r\n";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ZALRIVO.PG5.Addon.EasyUpdateWizard.Properties.Resources.Down;
            this.pictureBox1.Location = new System.Drawing.Point(599, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(75, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.SystemColors.HighlightText;
            this.pnlHeader.Controls.Add(this.pictureBox1);
            this.pnlHeader.Controls.Add(this.txTitle);
            this.pnlHeader.Controls.Add(this.lbTitle);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(682, 82);
            this.pnlHeader.TabIndex = 0;
            // 
            // btNext
            // 
            this.btNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btNext.Location = new System.Drawing.Point(514, 23);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(75, 23);
            this.btNext.TabIndex = 3;
            this.btNext.Text = "&Next >";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler(this.btNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(595, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btBack
            // 
            this.btBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btBack.Location = new System.Drawing.Point(433, 23);
            this.btBack.Name = "btBack";
            this.btBack.Size = new System.Drawing.Size(75, 23);
            this.btBack.TabIndex = 5;
            this.btBack.Text = "< &Back";
            this.btBack.UseVisualStyleBackColor = true;
            this.btBack.Click += new System.EventHandler(this.btBack_Click);
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(12, 23);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 23);
            this.btHelp.TabIndex = 6;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btHelp);
            this.pnlButtons.Controls.Add(this.btBack);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btNext);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 446);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(682, 58);
            this.pnlButtons.TabIndex = 6;
            // 
            // listStatus
            // 
            this.listStatus.BackColor = System.Drawing.Color.SteelBlue;
            this.listStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listStatus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listStatus.ForeColor = System.Drawing.SystemColors.Info;
            this.listStatus.FormattingEnabled = true;
            this.listStatus.ItemHeight = 24;
            this.listStatus.Items.AddRange(new object[] {
            "PG5 Device",
            "Source\t",
            "Target",
            "Generate",
            "Result"});
            this.listStatus.Location = new System.Drawing.Point(12, 28);
            this.listStatus.Name = "listStatus";
            this.listStatus.Size = new System.Drawing.Size(110, 192);
            this.listStatus.TabIndex = 0;
            this.listStatus.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listStatus_DrawItem);
            this.listStatus.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.listStatus_MeasureItem);
            this.listStatus.SelectedIndexChanged += new System.EventHandler(this.listStatus_SelectedIndexChanged);
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.Color.SteelBlue;
            this.pnlLeft.Controls.Add(this.listStatus);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 82);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(122, 364);
            this.pnlLeft.TabIndex = 8;
            // 
            // pnlMain
            // 
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.tabPages);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlMain.Location = new System.Drawing.Point(124, 82);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(558, 364);
            this.pnlMain.TabIndex = 7;
            // 
            // tabResult
            // 
            this.tabResult.Controls.Add(this.chkFactory);
            this.tabResult.Controls.Add(this.txResult);
            this.tabResult.Controls.Add(this.txCommand);
            this.tabResult.Controls.Add(this.btStart);
            this.tabResult.Controls.Add(this.lbResult);
            this.tabResult.Controls.Add(this.lbDownloadTitle);
            this.tabResult.Location = new System.Drawing.Point(4, 25);
            this.tabResult.Name = "tabResult";
            this.tabResult.Size = new System.Drawing.Size(548, 333);
            this.tabResult.TabIndex = 6;
            this.tabResult.Text = "Result";
            this.tabResult.UseVisualStyleBackColor = true;
            // 
            // lbDownloadTitle
            // 
            this.lbDownloadTitle.AutoSize = true;
            this.lbDownloadTitle.Location = new System.Drawing.Point(20, 63);
            this.lbDownloadTitle.Name = "lbDownloadTitle";
            this.lbDownloadTitle.Size = new System.Drawing.Size(265, 13);
            this.lbDownloadTitle.TabIndex = 4;
            this.lbDownloadTitle.Text = "The file can be downloaded to the PCD with command";
            // 
            // lbResult
            // 
            this.lbResult.AutoSize = true;
            this.lbResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbResult.Location = new System.Drawing.Point(20, 29);
            this.lbResult.Name = "lbResult";
            this.lbResult.Size = new System.Drawing.Size(208, 13);
            this.lbResult.TabIndex = 8;
            this.lbResult.Text = "Package is successfully generated.";
            // 
            // txCommand
            // 
            this.txCommand.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.txCommand.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txCommand.Location = new System.Drawing.Point(23, 90);
            this.txCommand.Name = "txCommand";
            this.txCommand.ReadOnly = true;
            this.txCommand.Size = new System.Drawing.Size(423, 20);
            this.txCommand.TabIndex = 10;
            // 
            // btStart
            // 
            this.btStart.Location = new System.Drawing.Point(452, 88);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(75, 23);
            this.btStart.TabIndex = 29;
            this.btStart.Text = "&Start";
            this.btStart.UseVisualStyleBackColor = true;
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // txResult
            // 
            this.txResult.BackColor = System.Drawing.SystemColors.Control;
            this.txResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txResult.Location = new System.Drawing.Point(23, 126);
            this.txResult.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txResult.Name = "txResult";
            this.txResult.Size = new System.Drawing.Size(504, 203);
            this.txResult.TabIndex = 30;
            this.txResult.Text = "";
            // 
            // chkFactory
            // 
            this.chkFactory.AutoSize = true;
            this.chkFactory.Location = new System.Drawing.Point(452, 65);
            this.chkFactory.Name = "chkFactory";
            this.chkFactory.Size = new System.Drawing.Size(87, 17);
            this.chkFactory.TabIndex = 31;
            this.chkFactory.Text = "Factory reset";
            this.chkFactory.UseVisualStyleBackColor = true;
            this.chkFactory.CheckedChanged += new System.EventHandler(this.chkFactory_CheckedChanged);
            // 
            // tabReview
            // 
            this.tabReview.Controls.Add(this.grSource);
            this.tabReview.Controls.Add(this.grEasyUpdate);
            this.tabReview.Location = new System.Drawing.Point(4, 25);
            this.tabReview.Name = "tabReview";
            this.tabReview.Size = new System.Drawing.Size(548, 333);
            this.tabReview.TabIndex = 5;
            this.tabReview.Text = "Generate";
            this.tabReview.UseVisualStyleBackColor = true;
            // 
            // grEasyUpdate
            // 
            this.grEasyUpdate.Controls.Add(this.lbStrength);
            this.grEasyUpdate.Controls.Add(this.txSecurity);
            this.grEasyUpdate.Controls.Add(this.btShowPwd);
            this.grEasyUpdate.Controls.Add(this.btCreatePwd);
            this.grEasyUpdate.Controls.Add(this.btOutputBrowse);
            this.grEasyUpdate.Controls.Add(this.txOutput);
            this.grEasyUpdate.Controls.Add(this.lbPassword);
            this.grEasyUpdate.Controls.Add(this.lbOutput);
            this.grEasyUpdate.Controls.Add(this.lbPasswordHint);
            this.grEasyUpdate.Controls.Add(this.txPassword);
            this.grEasyUpdate.Location = new System.Drawing.Point(15, 127);
            this.grEasyUpdate.Name = "grEasyUpdate";
            this.grEasyUpdate.Size = new System.Drawing.Size(514, 189);
            this.grEasyUpdate.TabIndex = 31;
            this.grEasyUpdate.TabStop = false;
            this.grEasyUpdate.Text = "&EasyUpdate File";
            // 
            // txPassword
            // 
            this.txPassword.ContextMenuStrip = this.cmnuPassword;
            this.txPassword.Location = new System.Drawing.Point(19, 108);
            this.txPassword.Name = "txPassword";
            this.txPassword.Size = new System.Drawing.Size(279, 20);
            this.txPassword.TabIndex = 8;
            this.txPassword.UseSystemPasswordChar = true;
            this.txPassword.TextChanged += new System.EventHandler(this.txPassword_TextChanged);
            // 
            // lbPasswordHint
            // 
            this.lbPasswordHint.AutoSize = true;
            this.lbPasswordHint.Location = new System.Drawing.Point(16, 157);
            this.lbPasswordHint.Name = "lbPasswordHint";
            this.lbPasswordHint.Size = new System.Drawing.Size(461, 13);
            this.lbPasswordHint.TabIndex = 10;
            this.lbPasswordHint.Text = "Password must be at least 8 characters containing upper and lower case characters" +
    " and number";
            // 
            // lbOutput
            // 
            this.lbOutput.AutoSize = true;
            this.lbOutput.Location = new System.Drawing.Point(16, 36);
            this.lbOutput.Name = "lbOutput";
            this.lbOutput.Size = new System.Drawing.Size(83, 13);
            this.lbOutput.TabIndex = 25;
            this.lbOutput.Text = "&File to generate:";
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new System.Drawing.Point(16, 88);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(56, 13);
            this.lbPassword.TabIndex = 26;
            this.lbPassword.Text = "&Password:";
            // 
            // txOutput
            // 
            this.txOutput.Location = new System.Drawing.Point(18, 57);
            this.txOutput.Name = "txOutput";
            this.txOutput.Size = new System.Drawing.Size(399, 20);
            this.txOutput.TabIndex = 27;
            this.txOutput.Leave += new System.EventHandler(this.txOutput_Leave);
            // 
            // btOutputBrowse
            // 
            this.btOutputBrowse.Location = new System.Drawing.Point(423, 55);
            this.btOutputBrowse.Name = "btOutputBrowse";
            this.btOutputBrowse.Size = new System.Drawing.Size(75, 23);
            this.btOutputBrowse.TabIndex = 28;
            this.btOutputBrowse.Text = "&Browse...";
            this.btOutputBrowse.UseVisualStyleBackColor = true;
            this.btOutputBrowse.Click += new System.EventHandler(this.btOutputBrowse_Click);
            // 
            // btCreatePwd
            // 
            this.btCreatePwd.Location = new System.Drawing.Point(388, 106);
            this.btCreatePwd.Name = "btCreatePwd";
            this.btCreatePwd.Size = new System.Drawing.Size(110, 23);
            this.btCreatePwd.TabIndex = 29;
            this.btCreatePwd.Text = "&Create Password";
            this.btCreatePwd.UseVisualStyleBackColor = true;
            this.btCreatePwd.Click += new System.EventHandler(this.btCreatePwd_Click);
            // 
            // btShowPwd
            // 
            this.btShowPwd.Location = new System.Drawing.Point(307, 106);
            this.btShowPwd.Name = "btShowPwd";
            this.btShowPwd.Size = new System.Drawing.Size(75, 23);
            this.btShowPwd.TabIndex = 30;
            this.btShowPwd.Text = "&Show";
            this.btShowPwd.UseVisualStyleBackColor = true;
            this.btShowPwd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btShowPwd_MouseDown);
            this.btShowPwd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btShowPwd_MouseUp);
            // 
            // txSecurity
            // 
            this.txSecurity.BackColor = System.Drawing.SystemColors.Control;
            this.txSecurity.Enabled = false;
            this.txSecurity.Location = new System.Drawing.Point(191, 130);
            this.txSecurity.Margin = new System.Windows.Forms.Padding(2);
            this.txSecurity.Name = "txSecurity";
            this.txSecurity.ReadOnly = true;
            this.txSecurity.Size = new System.Drawing.Size(107, 20);
            this.txSecurity.TabIndex = 31;
            this.txSecurity.TabStop = false;
            this.txSecurity.Text = "Required";
            this.txSecurity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbStrength
            // 
            this.lbStrength.AutoSize = true;
            this.lbStrength.Location = new System.Drawing.Point(131, 132);
            this.lbStrength.Name = "lbStrength";
            this.lbStrength.Size = new System.Drawing.Size(50, 13);
            this.lbStrength.TabIndex = 32;
            this.lbStrength.Text = "Strength:";
            // 
            // grSource
            // 
            this.grSource.Controls.Add(this.lbPrevWeb);
            this.grSource.Controls.Add(this.lbPrevFw);
            this.grSource.Controls.Add(this.lbPrevWebTitle);
            this.grSource.Controls.Add(this.lbPrevFwTitle);
            this.grSource.Controls.Add(this.lbPrevPrj);
            this.grSource.Controls.Add(this.lbPrevPrjTitle);
            this.grSource.Location = new System.Drawing.Point(15, 12);
            this.grSource.Name = "grSource";
            this.grSource.Size = new System.Drawing.Size(513, 106);
            this.grSource.TabIndex = 32;
            this.grSource.TabStop = false;
            this.grSource.Text = "&Source";
            // 
            // lbPrevPrjTitle
            // 
            this.lbPrevPrjTitle.AutoSize = true;
            this.lbPrevPrjTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPrevPrjTitle.Location = new System.Drawing.Point(15, 23);
            this.lbPrevPrjTitle.Name = "lbPrevPrjTitle";
            this.lbPrevPrjTitle.Size = new System.Drawing.Size(44, 13);
            this.lbPrevPrjTitle.TabIndex = 2;
            this.lbPrevPrjTitle.Text = "Device:";
            // 
            // lbPrevPrj
            // 
            this.lbPrevPrj.AutoSize = true;
            this.lbPrevPrj.Location = new System.Drawing.Point(93, 23);
            this.lbPrevPrj.Name = "lbPrevPrj";
            this.lbPrevPrj.Size = new System.Drawing.Size(10, 13);
            this.lbPrevPrj.TabIndex = 3;
            this.lbPrevPrj.Text = "-";
            // 
            // lbPrevFwTitle
            // 
            this.lbPrevFwTitle.AutoSize = true;
            this.lbPrevFwTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPrevFwTitle.Location = new System.Drawing.Point(15, 52);
            this.lbPrevFwTitle.Name = "lbPrevFwTitle";
            this.lbPrevFwTitle.Size = new System.Drawing.Size(52, 13);
            this.lbPrevFwTitle.TabIndex = 4;
            this.lbPrevFwTitle.Text = "Firmware:";
            // 
            // lbPrevWebTitle
            // 
            this.lbPrevWebTitle.AutoSize = true;
            this.lbPrevWebTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPrevWebTitle.Location = new System.Drawing.Point(15, 80);
            this.lbPrevWebTitle.Name = "lbPrevWebTitle";
            this.lbPrevWebTitle.Size = new System.Drawing.Size(54, 13);
            this.lbPrevWebTitle.TabIndex = 5;
            this.lbPrevWebTitle.Text = "WebFiles:";
            // 
            // lbPrevFw
            // 
            this.lbPrevFw.AutoSize = true;
            this.lbPrevFw.Location = new System.Drawing.Point(93, 52);
            this.lbPrevFw.Name = "lbPrevFw";
            this.lbPrevFw.Size = new System.Drawing.Size(10, 13);
            this.lbPrevFw.TabIndex = 6;
            this.lbPrevFw.Text = "-";
            // 
            // lbPrevWeb
            // 
            this.lbPrevWeb.AutoSize = true;
            this.lbPrevWeb.Location = new System.Drawing.Point(93, 80);
            this.lbPrevWeb.Name = "lbPrevWeb";
            this.lbPrevWeb.Size = new System.Drawing.Size(10, 13);
            this.lbPrevWeb.TabIndex = 7;
            this.lbPrevWeb.Text = "-";
            // 
            // tabConnection
            // 
            this.tabConnection.Controls.Add(this.grConnection);
            this.tabConnection.Controls.Add(this.grDestMedia);
            this.tabConnection.Location = new System.Drawing.Point(4, 25);
            this.tabConnection.Name = "tabConnection";
            this.tabConnection.Size = new System.Drawing.Size(548, 333);
            this.tabConnection.TabIndex = 4;
            this.tabConnection.Text = "Target";
            this.tabConnection.UseVisualStyleBackColor = true;
            // 
            // grDestMedia
            // 
            this.grDestMedia.Controls.Add(this.cdDeleteWebPageFolder);
            this.grDestMedia.Controls.Add(this.lbWebProject);
            this.grDestMedia.Controls.Add(this.cbWebProject);
            this.grDestMedia.Controls.Add(this.cbDeviceProgram);
            this.grDestMedia.Controls.Add(this.lbDeviceProgram);
            this.grDestMedia.Controls.Add(this.cbUserDb);
            this.grDestMedia.Controls.Add(this.cbClean);
            this.grDestMedia.Location = new System.Drawing.Point(17, 10);
            this.grDestMedia.Name = "grDestMedia";
            this.grDestMedia.Size = new System.Drawing.Size(511, 190);
            this.grDestMedia.TabIndex = 45;
            this.grDestMedia.TabStop = false;
            this.grDestMedia.Text = "Destination media";
            // 
            // cbClean
            // 
            this.cbClean.AutoSize = true;
            this.cbClean.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbClean.Location = new System.Drawing.Point(63, 120);
            this.cbClean.Name = "cbClean";
            this.cbClean.Size = new System.Drawing.Size(190, 17);
            this.cbClean.TabIndex = 42;
            this.cbClean.Text = "&Delete files in the destination folder";
            this.cbClean.UseVisualStyleBackColor = true;
            this.cbClean.CheckedChanged += new System.EventHandler(this.cbClean_CheckStateChanged);
            // 
            // cbUserDb
            // 
            this.cbUserDb.AutoSize = true;
            this.cbUserDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbUserDb.Location = new System.Drawing.Point(63, 168);
            this.cbUserDb.Name = "cbUserDb";
            this.cbUserDb.Size = new System.Drawing.Size(144, 17);
            this.cbUserDb.TabIndex = 43;
            this.cbUserDb.Text = "Download &user database";
            this.cbUserDb.UseVisualStyleBackColor = true;
            this.cbUserDb.CheckedChanged += new System.EventHandler(this.cbUserDb_CheckStateChanged);
            // 
            // lbDeviceProgram
            // 
            this.lbDeviceProgram.AutoSize = true;
            this.lbDeviceProgram.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDeviceProgram.Location = new System.Drawing.Point(30, 22);
            this.lbDeviceProgram.Name = "lbDeviceProgram";
            this.lbDeviceProgram.Size = new System.Drawing.Size(86, 13);
            this.lbDeviceProgram.TabIndex = 41;
            this.lbDeviceProgram.Text = "Device &Program:";
            // 
            // cbDeviceProgram
            // 
            this.cbDeviceProgram.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeviceProgram.FormattingEnabled = true;
            this.cbDeviceProgram.Items.AddRange(new object[] {
            "Internal Flash",
            "M1 Flash",
            "M2 Flash",
            "Slot0 Flash",
            "Slot1 Flash",
            "Slot2 Flash",
            "Slot3 Flash"});
            this.cbDeviceProgram.Location = new System.Drawing.Point(33, 42);
            this.cbDeviceProgram.Name = "cbDeviceProgram";
            this.cbDeviceProgram.Size = new System.Drawing.Size(169, 21);
            this.cbDeviceProgram.TabIndex = 37;
            this.cbDeviceProgram.SelectedIndexChanged += new System.EventHandler(this.cbDeviceProgram_SelectedIndexChanged);
            // 
            // cbWebProject
            // 
            this.cbWebProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWebProject.FormattingEnabled = true;
            this.cbWebProject.Items.AddRange(new object[] {
            "Internal Flash",
            "M1 Flash",
            "M2 Flash",
            "Slot0 Flash",
            "Slot1 Flash",
            "Slot2 Flash",
            "Slot3 Flash"});
            this.cbWebProject.Location = new System.Drawing.Point(33, 86);
            this.cbWebProject.Name = "cbWebProject";
            this.cbWebProject.Size = new System.Drawing.Size(169, 21);
            this.cbWebProject.TabIndex = 34;
            this.cbWebProject.SelectedIndexChanged += new System.EventHandler(this.cbWebProject_SelectedIndexChanged);
            // 
            // lbWebProject
            // 
            this.lbWebProject.AutoSize = true;
            this.lbWebProject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbWebProject.Location = new System.Drawing.Point(30, 68);
            this.lbWebProject.Name = "lbWebProject";
            this.lbWebProject.Size = new System.Drawing.Size(69, 13);
            this.lbWebProject.TabIndex = 32;
            this.lbWebProject.Text = "&Web Project:";
            // 
            // cdDeleteWebPageFolder
            // 
            this.cdDeleteWebPageFolder.AutoSize = true;
            this.cdDeleteWebPageFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cdDeleteWebPageFolder.Location = new System.Drawing.Point(63, 144);
            this.cdDeleteWebPageFolder.Name = "cdDeleteWebPageFolder";
            this.cdDeleteWebPageFolder.Size = new System.Drawing.Size(182, 17);
            this.cdDeleteWebPageFolder.TabIndex = 44;
            this.cdDeleteWebPageFolder.Text = "&Delete standard webpages folder";
            this.cdDeleteWebPageFolder.UseVisualStyleBackColor = true;
            this.cdDeleteWebPageFolder.CheckedChanged += new System.EventHandler(this.cdDeleteWebPageFolder_CheckStateChanged);
            // 
            // grConnection
            // 
            this.grConnection.Controls.Add(this.txHostIp);
            this.grConnection.Controls.Add(this.lbType);
            this.grConnection.Controls.Add(this.cbPort);
            this.grConnection.Controls.Add(this.lbHost);
            this.grConnection.Controls.Add(this.txServiceKey);
            this.grConnection.Controls.Add(this.btShowServiceKey);
            this.grConnection.Controls.Add(this.lbServiceKey);
            this.grConnection.Location = new System.Drawing.Point(17, 207);
            this.grConnection.Name = "grConnection";
            this.grConnection.Size = new System.Drawing.Size(511, 121);
            this.grConnection.TabIndex = 46;
            this.grConnection.TabStop = false;
            this.grConnection.Text = "Connection";
            // 
            // lbServiceKey
            // 
            this.lbServiceKey.AutoSize = true;
            this.lbServiceKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbServiceKey.Location = new System.Drawing.Point(30, 70);
            this.lbServiceKey.Name = "lbServiceKey";
            this.lbServiceKey.Size = new System.Drawing.Size(67, 13);
            this.lbServiceKey.TabIndex = 44;
            this.lbServiceKey.Text = "Service &Key:";
            // 
            // btShowServiceKey
            // 
            this.btShowServiceKey.Location = new System.Drawing.Point(352, 90);
            this.btShowServiceKey.Name = "btShowServiceKey";
            this.btShowServiceKey.Size = new System.Drawing.Size(75, 23);
            this.btShowServiceKey.TabIndex = 28;
            this.btShowServiceKey.Text = "&Show";
            this.btShowServiceKey.UseVisualStyleBackColor = true;
            this.btShowServiceKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btShowServiceKey_MouseDown);
            this.btShowServiceKey.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btShowServiceKey_MouseUp);
            // 
            // txServiceKey
            // 
            this.txServiceKey.ContextMenuStrip = this.cmnuPassword;
            this.txServiceKey.Location = new System.Drawing.Point(33, 92);
            this.txServiceKey.Name = "txServiceKey";
            this.txServiceKey.Size = new System.Drawing.Size(313, 20);
            this.txServiceKey.TabIndex = 25;
            this.txServiceKey.UseSystemPasswordChar = true;
            this.txServiceKey.TextChanged += new System.EventHandler(this.txServiceKey_TextChanged);
            // 
            // lbHost
            // 
            this.lbHost.AutoSize = true;
            this.lbHost.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbHost.Location = new System.Drawing.Point(191, 23);
            this.lbHost.Name = "lbHost";
            this.lbHost.Size = new System.Drawing.Size(32, 13);
            this.lbHost.TabIndex = 8;
            this.lbHost.Text = "&Host:";
            // 
            // cbPort
            // 
            this.cbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPort.FormattingEnabled = true;
            this.cbPort.Items.AddRange(new object[] {
            "USB",
            "HTTP"});
            this.cbPort.Location = new System.Drawing.Point(33, 44);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(141, 21);
            this.cbPort.TabIndex = 7;
            this.cbPort.SelectedIndexChanged += new System.EventHandler(this.cbPort_SelectedIndexChanged);
            // 
            // lbType
            // 
            this.lbType.AutoSize = true;
            this.lbType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbType.Location = new System.Drawing.Point(30, 23);
            this.lbType.Name = "lbType";
            this.lbType.Size = new System.Drawing.Size(34, 13);
            this.lbType.TabIndex = 2;
            this.lbType.Text = "&Type:";
            // 
            // txHostIp
            // 
            this.txHostIp.Location = new System.Drawing.Point(194, 45);
            this.txHostIp.Name = "txHostIp";
            this.txHostIp.Size = new System.Drawing.Size(152, 20);
            this.txHostIp.TabIndex = 45;
            this.txHostIp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txHostIp_KeyPress);
            this.txHostIp.Leave += new System.EventHandler(this.txHostIp_Leave);
            // 
            // tabFirmware
            // 
            this.tabFirmware.Controls.Add(this.grInclude);
            this.tabFirmware.Location = new System.Drawing.Point(4, 25);
            this.tabFirmware.Name = "tabFirmware";
            this.tabFirmware.Size = new System.Drawing.Size(548, 333);
            this.tabFirmware.TabIndex = 3;
            this.tabFirmware.Text = "Source";
            this.tabFirmware.UseVisualStyleBackColor = true;
            // 
            // grInclude
            // 
            this.grInclude.Controls.Add(this.lbDeviceDescr);
            this.grInclude.Controls.Add(this.cbDevice);
            this.grInclude.Controls.Add(this.cbWebEditor);
            this.grInclude.Controls.Add(this.cbFirmware);
            this.grInclude.Controls.Add(this.lbWebDescrTitle);
            this.grInclude.Controls.Add(this.lbWebVersion);
            this.grInclude.Controls.Add(this.lbWebDescr);
            this.grInclude.Controls.Add(this.lbWebVersionTitle);
            this.grInclude.Controls.Add(this.cbWebProjectList);
            this.grInclude.Controls.Add(this.btFwBrowse);
            this.grInclude.Controls.Add(this.txFirmware);
            this.grInclude.Location = new System.Drawing.Point(16, 11);
            this.grInclude.Name = "grInclude";
            this.grInclude.Size = new System.Drawing.Size(515, 315);
            this.grInclude.TabIndex = 30;
            this.grInclude.TabStop = false;
            this.grInclude.Text = "Include";
            // 
            // txFirmware
            // 
            this.txFirmware.Location = new System.Drawing.Point(41, 99);
            this.txFirmware.Name = "txFirmware";
            this.txFirmware.Size = new System.Drawing.Size(377, 20);
            this.txFirmware.TabIndex = 13;
            this.txFirmware.Leave += new System.EventHandler(this.txFirmware_Leave);
            // 
            // btFwBrowse
            // 
            this.btFwBrowse.Location = new System.Drawing.Point(424, 97);
            this.btFwBrowse.Name = "btFwBrowse";
            this.btFwBrowse.Size = new System.Drawing.Size(75, 23);
            this.btFwBrowse.TabIndex = 14;
            this.btFwBrowse.Text = "Browse...";
            this.btFwBrowse.UseVisualStyleBackColor = true;
            this.btFwBrowse.Click += new System.EventHandler(this.btFwBrowse_Click);
            // 
            // cbWebProjectList
            // 
            this.cbWebProjectList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWebProjectList.FormattingEnabled = true;
            this.cbWebProjectList.Location = new System.Drawing.Point(41, 162);
            this.cbWebProjectList.Name = "cbWebProjectList";
            this.cbWebProjectList.Size = new System.Drawing.Size(377, 21);
            this.cbWebProjectList.TabIndex = 19;
            this.cbWebProjectList.SelectedIndexChanged += new System.EventHandler(this.cbWebProjectList_SelectedIndexChanged);
            // 
            // lbWebVersionTitle
            // 
            this.lbWebVersionTitle.AutoSize = true;
            this.lbWebVersionTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbWebVersionTitle.Location = new System.Drawing.Point(54, 199);
            this.lbWebVersionTitle.Name = "lbWebVersionTitle";
            this.lbWebVersionTitle.Size = new System.Drawing.Size(45, 13);
            this.lbWebVersionTitle.TabIndex = 21;
            this.lbWebVersionTitle.Text = "Version:";
            // 
            // lbWebDescr
            // 
            this.lbWebDescr.AutoSize = true;
            this.lbWebDescr.Location = new System.Drawing.Point(143, 223);
            this.lbWebDescr.Name = "lbWebDescr";
            this.lbWebDescr.Size = new System.Drawing.Size(10, 13);
            this.lbWebDescr.TabIndex = 22;
            this.lbWebDescr.Text = "-";
            // 
            // lbWebVersion
            // 
            this.lbWebVersion.AutoSize = true;
            this.lbWebVersion.Location = new System.Drawing.Point(143, 199);
            this.lbWebVersion.Name = "lbWebVersion";
            this.lbWebVersion.Size = new System.Drawing.Size(10, 13);
            this.lbWebVersion.TabIndex = 24;
            this.lbWebVersion.Text = "-";
            // 
            // lbWebDescrTitle
            // 
            this.lbWebDescrTitle.AutoSize = true;
            this.lbWebDescrTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbWebDescrTitle.Location = new System.Drawing.Point(54, 223);
            this.lbWebDescrTitle.Name = "lbWebDescrTitle";
            this.lbWebDescrTitle.Size = new System.Drawing.Size(63, 13);
            this.lbWebDescrTitle.TabIndex = 25;
            this.lbWebDescrTitle.Text = "Description:";
            // 
            // cbFirmware
            // 
            this.cbFirmware.AutoSize = true;
            this.cbFirmware.Location = new System.Drawing.Point(22, 73);
            this.cbFirmware.Name = "cbFirmware";
            this.cbFirmware.Size = new System.Drawing.Size(71, 17);
            this.cbFirmware.TabIndex = 26;
            this.cbFirmware.Text = "&Firmware:";
            this.cbFirmware.UseVisualStyleBackColor = true;
            this.cbFirmware.CheckedChanged += new System.EventHandler(this.cbFirmware_CheckStateChanged);
            // 
            // cbWebEditor
            // 
            this.cbWebEditor.AutoSize = true;
            this.cbWebEditor.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.cbWebEditor.Location = new System.Drawing.Point(22, 134);
            this.cbWebEditor.Name = "cbWebEditor";
            this.cbWebEditor.Size = new System.Drawing.Size(112, 17);
            this.cbWebEditor.TabIndex = 27;
            this.cbWebEditor.Text = "&WebEditor Pages:";
            this.cbWebEditor.UseVisualStyleBackColor = true;
            this.cbWebEditor.CheckedChanged += new System.EventHandler(this.cbWebEditor_CheckStateChanged);
            // 
            // cbDevice
            // 
            this.cbDevice.AutoSize = true;
            this.cbDevice.Checked = true;
            this.cbDevice.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDevice.Enabled = false;
            this.cbDevice.Location = new System.Drawing.Point(22, 27);
            this.cbDevice.Name = "cbDevice";
            this.cbDevice.Size = new System.Drawing.Size(63, 17);
            this.cbDevice.TabIndex = 28;
            this.cbDevice.Text = "&Device:";
            this.cbDevice.UseVisualStyleBackColor = true;
            this.cbDevice.CheckedChanged += new System.EventHandler(this.cbDevice_CheckStateChanged);
            // 
            // lbDeviceDescr
            // 
            this.lbDeviceDescr.AutoSize = true;
            this.lbDeviceDescr.Location = new System.Drawing.Point(46, 51);
            this.lbDeviceDescr.Name = "lbDeviceDescr";
            this.lbDeviceDescr.Size = new System.Drawing.Size(10, 13);
            this.lbDeviceDescr.TabIndex = 29;
            this.lbDeviceDescr.Text = "-";
            // 
            // tabPages
            // 
            this.tabPages.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabPages.Controls.Add(this.tabDevice);
            this.tabPages.Controls.Add(this.tabFirmware);
            this.tabPages.Controls.Add(this.tabConnection);
            this.tabPages.Controls.Add(this.tabReview);
            this.tabPages.Controls.Add(this.tabResult);
            this.tabPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPages.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tabPages.Location = new System.Drawing.Point(0, 0);
            this.tabPages.Name = "tabPages";
            this.tabPages.SelectedIndex = 0;
            this.tabPages.Size = new System.Drawing.Size(556, 362);
            this.tabPages.TabIndex = 0;
            this.tabPages.TabStop = false;
            this.tabPages.SelectedIndexChanged += new System.EventHandler(this.tabPages_SelectedIndexChanged);
            // 
            // tabDevice
            // 
            this.tabDevice.Controls.Add(this.grPG5Device);
            this.tabDevice.Location = new System.Drawing.Point(4, 25);
            this.tabDevice.Name = "tabDevice";
            this.tabDevice.Padding = new System.Windows.Forms.Padding(3);
            this.tabDevice.Size = new System.Drawing.Size(548, 333);
            this.tabDevice.TabIndex = 0;
            this.tabDevice.Text = "Device";
            this.tabDevice.UseVisualStyleBackColor = true;
            // 
            // lbDescriptionTitle
            // 
            this.lbDescriptionTitle.AutoSize = true;
            this.lbDescriptionTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDescriptionTitle.Location = new System.Drawing.Point(44, 216);
            this.lbDescriptionTitle.Name = "lbDescriptionTitle";
            this.lbDescriptionTitle.Size = new System.Drawing.Size(63, 13);
            this.lbDescriptionTitle.TabIndex = 10;
            this.lbDescriptionTitle.Text = "Description:";
            // 
            // lbDeviceVersion
            // 
            this.lbDeviceVersion.AutoSize = true;
            this.lbDeviceVersion.Location = new System.Drawing.Point(149, 187);
            this.lbDeviceVersion.Name = "lbDeviceVersion";
            this.lbDeviceVersion.Size = new System.Drawing.Size(10, 13);
            this.lbDeviceVersion.TabIndex = 9;
            this.lbDeviceVersion.Text = "-";
            // 
            // lbDevice
            // 
            this.lbDevice.AutoSize = true;
            this.lbDevice.Location = new System.Drawing.Point(149, 109);
            this.lbDevice.Name = "lbDevice";
            this.lbDevice.Size = new System.Drawing.Size(10, 13);
            this.lbDevice.TabIndex = 8;
            this.lbDevice.Text = "-";
            // 
            // lbVersionTitle
            // 
            this.lbVersionTitle.AutoSize = true;
            this.lbVersionTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbVersionTitle.Location = new System.Drawing.Point(44, 189);
            this.lbVersionTitle.Name = "lbVersionTitle";
            this.lbVersionTitle.Size = new System.Drawing.Size(87, 13);
            this.lbVersionTitle.TabIndex = 6;
            this.lbVersionTitle.Text = "Program Version:";
            // 
            // lbDeviceTitle
            // 
            this.lbDeviceTitle.AutoSize = true;
            this.lbDeviceTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDeviceTitle.Location = new System.Drawing.Point(44, 109);
            this.lbDeviceTitle.Name = "lbDeviceTitle";
            this.lbDeviceTitle.Size = new System.Drawing.Size(41, 13);
            this.lbDeviceTitle.TabIndex = 5;
            this.lbDeviceTitle.Text = "Device";
            // 
            // btDeviceBrowse
            // 
            this.btDeviceBrowse.Location = new System.Drawing.Point(421, 65);
            this.btDeviceBrowse.Name = "btDeviceBrowse";
            this.btDeviceBrowse.Size = new System.Drawing.Size(75, 23);
            this.btDeviceBrowse.TabIndex = 4;
            this.btDeviceBrowse.Text = "Browse...";
            this.btDeviceBrowse.UseVisualStyleBackColor = true;
            this.btDeviceBrowse.Click += new System.EventHandler(this.btDeviceBrowse_Click);
            // 
            // txPG5Device
            // 
            this.txPG5Device.Location = new System.Drawing.Point(20, 67);
            this.txPG5Device.Name = "txPG5Device";
            this.txPG5Device.Size = new System.Drawing.Size(395, 20);
            this.txPG5Device.TabIndex = 3;
            this.txPG5Device.TextChanged += new System.EventHandler(this.txPG5Device_TextChanged);
            // 
            // grPG5Device
            // 
            this.grPG5Device.Controls.Add(this.lbDeviceDescription);
            this.grPG5Device.Controls.Add(this.lbStationTitle);
            this.grPG5Device.Controls.Add(this.lbStation);
            this.grPG5Device.Controls.Add(this.lbPcdTitle);
            this.grPG5Device.Controls.Add(this.lbPCD);
            this.grPG5Device.Controls.Add(this.lbSelect);
            this.grPG5Device.Controls.Add(this.txPG5Device);
            this.grPG5Device.Controls.Add(this.btDeviceBrowse);
            this.grPG5Device.Controls.Add(this.lbDeviceTitle);
            this.grPG5Device.Controls.Add(this.lbVersionTitle);
            this.grPG5Device.Controls.Add(this.lbDevice);
            this.grPG5Device.Controls.Add(this.lbDeviceVersion);
            this.grPG5Device.Controls.Add(this.lbDescriptionTitle);
            this.grPG5Device.Location = new System.Drawing.Point(16, 14);
            this.grPG5Device.Name = "grPG5Device";
            this.grPG5Device.Size = new System.Drawing.Size(516, 305);
            this.grPG5Device.TabIndex = 11;
            this.grPG5Device.TabStop = false;
            this.grPG5Device.Text = "PG5 Device";
            // 
            // lbSelect
            // 
            this.lbSelect.AutoSize = true;
            this.lbSelect.Location = new System.Drawing.Point(17, 39);
            this.lbSelect.Name = "lbSelect";
            this.lbSelect.Size = new System.Drawing.Size(273, 13);
            this.lbSelect.TabIndex = 2;
            this.lbSelect.Text = "&Select the device folder to use for creating the package:";
            // 
            // lbPCD
            // 
            this.lbPCD.AutoSize = true;
            this.lbPCD.Location = new System.Drawing.Point(149, 136);
            this.lbPCD.Name = "lbPCD";
            this.lbPCD.Size = new System.Drawing.Size(10, 13);
            this.lbPCD.TabIndex = 12;
            this.lbPCD.Text = "-";
            // 
            // lbPcdTitle
            // 
            this.lbPcdTitle.AutoSize = true;
            this.lbPcdTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPcdTitle.Location = new System.Drawing.Point(44, 136);
            this.lbPcdTitle.Name = "lbPcdTitle";
            this.lbPcdTitle.Size = new System.Drawing.Size(29, 13);
            this.lbPcdTitle.TabIndex = 11;
            this.lbPcdTitle.Text = "PCD";
            // 
            // lbStation
            // 
            this.lbStation.AutoSize = true;
            this.lbStation.Location = new System.Drawing.Point(149, 163);
            this.lbStation.Name = "lbStation";
            this.lbStation.Size = new System.Drawing.Size(10, 13);
            this.lbStation.TabIndex = 14;
            this.lbStation.Text = "-";
            // 
            // lbStationTitle
            // 
            this.lbStationTitle.AutoSize = true;
            this.lbStationTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStationTitle.Location = new System.Drawing.Point(44, 162);
            this.lbStationTitle.Name = "lbStationTitle";
            this.lbStationTitle.Size = new System.Drawing.Size(40, 13);
            this.lbStationTitle.TabIndex = 13;
            this.lbStationTitle.Text = "Station";
            // 
            // lbDeviceDescription
            // 
            this.lbDeviceDescription.BackColor = System.Drawing.SystemColors.Control;
            this.lbDeviceDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbDeviceDescription.Location = new System.Drawing.Point(152, 216);
            this.lbDeviceDescription.Multiline = true;
            this.lbDeviceDescription.Name = "lbDeviceDescription";
            this.lbDeviceDescription.Size = new System.Drawing.Size(358, 83);
            this.lbDeviceDescription.TabIndex = 24;
            // 
            // mainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(682, 504);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "mainFrm";
            this.Text = "Northwind PG5 EasyUpdate Wizard";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.mainFrm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.mainFrm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.mainFrm_HelpRequested);
            this.cmnuPassword.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.tabResult.ResumeLayout(false);
            this.tabResult.PerformLayout();
            this.tabReview.ResumeLayout(false);
            this.grEasyUpdate.ResumeLayout(false);
            this.grEasyUpdate.PerformLayout();
            this.grSource.ResumeLayout(false);
            this.grSource.PerformLayout();
            this.tabConnection.ResumeLayout(false);
            this.grDestMedia.ResumeLayout(false);
            this.grDestMedia.PerformLayout();
            this.grConnection.ResumeLayout(false);
            this.grConnection.PerformLayout();
            this.tabFirmware.ResumeLayout(false);
            this.grInclude.ResumeLayout(false);
            this.grInclude.PerformLayout();
            this.tabPages.ResumeLayout(false);
            this.tabDevice.ResumeLayout(false);
            this.grPG5Device.ResumeLayout(false);
            this.grPG5Device.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ContextMenuStrip cmnuPassword;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuPaste;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.ListBox listStatus;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.TabControl tabPages;
        private System.Windows.Forms.TabPage tabDevice;
        private System.Windows.Forms.GroupBox grPG5Device;
        private System.Windows.Forms.TextBox lbDeviceDescription;
        private System.Windows.Forms.Label lbStationTitle;
        private System.Windows.Forms.Label lbStation;
        private System.Windows.Forms.Label lbPcdTitle;
        private System.Windows.Forms.Label lbPCD;
        private System.Windows.Forms.Label lbSelect;
        private System.Windows.Forms.TextBox txPG5Device;
        private System.Windows.Forms.Button btDeviceBrowse;
        private System.Windows.Forms.Label lbDeviceTitle;
        private System.Windows.Forms.Label lbVersionTitle;
        private System.Windows.Forms.Label lbDevice;
        private System.Windows.Forms.Label lbDeviceVersion;
        private System.Windows.Forms.Label lbDescriptionTitle;
        private System.Windows.Forms.TabPage tabFirmware;
        private System.Windows.Forms.GroupBox grInclude;
        private System.Windows.Forms.Label lbDeviceDescr;
        private System.Windows.Forms.CheckBox cbDevice;
        private System.Windows.Forms.CheckBox cbWebEditor;
        private System.Windows.Forms.CheckBox cbFirmware;
        private System.Windows.Forms.Label lbWebDescrTitle;
        private System.Windows.Forms.Label lbWebVersion;
        private System.Windows.Forms.Label lbWebDescr;
        private System.Windows.Forms.Label lbWebVersionTitle;
        private System.Windows.Forms.ComboBox cbWebProjectList;
        private System.Windows.Forms.Button btFwBrowse;
        private System.Windows.Forms.TextBox txFirmware;
        private System.Windows.Forms.TabPage tabConnection;
        private System.Windows.Forms.GroupBox grConnection;
        private System.Windows.Forms.TextBox txHostIp;
        private System.Windows.Forms.Label lbType;
        private System.Windows.Forms.ComboBox cbPort;
        private System.Windows.Forms.Label lbHost;
        private System.Windows.Forms.TextBox txServiceKey;
        private System.Windows.Forms.Button btShowServiceKey;
        private System.Windows.Forms.Label lbServiceKey;
        private System.Windows.Forms.GroupBox grDestMedia;
        private System.Windows.Forms.CheckBox cdDeleteWebPageFolder;
        private System.Windows.Forms.Label lbWebProject;
        private System.Windows.Forms.ComboBox cbWebProject;
        private System.Windows.Forms.ComboBox cbDeviceProgram;
        private System.Windows.Forms.Label lbDeviceProgram;
        private System.Windows.Forms.CheckBox cbUserDb;
        private System.Windows.Forms.CheckBox cbClean;
        private System.Windows.Forms.TabPage tabReview;
        private System.Windows.Forms.GroupBox grSource;
        private System.Windows.Forms.Label lbPrevWeb;
        private System.Windows.Forms.Label lbPrevFw;
        private System.Windows.Forms.Label lbPrevWebTitle;
        private System.Windows.Forms.Label lbPrevFwTitle;
        private System.Windows.Forms.Label lbPrevPrj;
        private System.Windows.Forms.Label lbPrevPrjTitle;
        private System.Windows.Forms.GroupBox grEasyUpdate;
        private System.Windows.Forms.Label lbStrength;
        private System.Windows.Forms.TextBox txSecurity;
        private System.Windows.Forms.Button btShowPwd;
        private System.Windows.Forms.Button btCreatePwd;
        private System.Windows.Forms.Button btOutputBrowse;
        private System.Windows.Forms.TextBox txOutput;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.Label lbOutput;
        private System.Windows.Forms.Label lbPasswordHint;
        private System.Windows.Forms.TextBox txPassword;
        private System.Windows.Forms.TabPage tabResult;
        private System.Windows.Forms.CheckBox chkFactory;
        private System.Windows.Forms.RichTextBox txResult;
        private System.Windows.Forms.TextBox txCommand;
        private System.Windows.Forms.Button btStart;
        private System.Windows.Forms.Label lbResult;
        private System.Windows.Forms.Label lbDownloadTitle;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btBack;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox txTitle;
        private System.Windows.Forms.Label lbTitle;
    }
}
