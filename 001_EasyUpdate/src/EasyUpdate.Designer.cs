namespace EasyUpdate {
    partial class EasyUpdate {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasyUpdate));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkFactoryReset = new System.Windows.Forms.CheckBox();
            this.lblOptions = new System.Windows.Forms.LinkLabel();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.tbFileName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnInstall = new System.Windows.Forms.Button();
            this.tbIpAddr = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblIpAddr = new System.Windows.Forms.Label();
            this.commType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkFactoryReset);
            this.panel1.Controls.Add(this.lblOptions);
            this.panel1.Controls.Add(this.btnBrowse);
            this.panel1.Controls.Add(this.tbFileName);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btnInstall);
            this.panel1.Controls.Add(this.tbIpAddr);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblIpAddr);
            this.panel1.Controls.Add(this.commType);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Padding = new System.Windows.Forms.Padding(3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(277, 226);
            this.panel1.TabIndex = 0;
            // 
            // chkFactoryReset
            // 
            this.chkFactoryReset.AutoSize = true;
            this.chkFactoryReset.Location = new System.Drawing.Point(16, 189);
            this.chkFactoryReset.Name = "chkFactoryReset";
            this.chkFactoryReset.Size = new System.Drawing.Size(64, 17);
            this.chkFactoryReset.TabIndex = 9;
            this.chkFactoryReset.Text = "Factory";
            this.chkFactoryReset.UseVisualStyleBackColor = true;
            this.chkFactoryReset.CheckedChanged += new System.EventHandler(this.chkFactoryReset_CheckedChanged);
            // 
            // lblOptions
            // 
            this.lblOptions.AutoSize = true;
            this.lblOptions.Location = new System.Drawing.Point(98, 190);
            this.lblOptions.Name = "lblOptions";
            this.lblOptions.Size = new System.Drawing.Size(43, 13);
            this.lblOptions.TabIndex = 7;
            this.lblOptions.TabStop = true;
            this.lblOptions.Text = "Options";
            this.lblOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblOptions_LinkClicked);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(226, 82);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(29, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // tbFileName
            // 
            this.tbFileName.Location = new System.Drawing.Point(87, 84);
            this.tbFileName.Name = "tbFileName";
            this.tbFileName.Size = new System.Drawing.Size(133, 20);
            this.tbFileName.TabIndex = 1;
            this.tbFileName.TextChanged += new System.EventHandler(this.tbFileName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Image file:";
            // 
            // btnInstall
            // 
            this.btnInstall.Enabled = false;
            this.btnInstall.Location = new System.Drawing.Point(167, 179);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(95, 35);
            this.btnInstall.TabIndex = 8;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // tbIpAddr
            // 
            this.tbIpAddr.Location = new System.Drawing.Point(87, 143);
            this.tbIpAddr.Name = "tbIpAddr";
            this.tbIpAddr.Size = new System.Drawing.Size(133, 20);
            this.tbIpAddr.TabIndex = 6;
            this.tbIpAddr.Visible = false;
            this.tbIpAddr.TextChanged += new System.EventHandler(this.tbIpAddr_TextChanged);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(10, 32);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(252, 40);
            this.textBox1.TabIndex = 1;
            this.textBox1.TabStop = false;
            this.textBox1.Text = "This tool helps you to install or update the software of Lanverex PCD® devices.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(252, 20);
            this.label3.TabIndex = 0;
            this.label3.Text = "Welcome to ZALRIVO Easy Update";
            // 
            // lblIpAddr
            // 
            this.lblIpAddr.AutoSize = true;
            this.lblIpAddr.Location = new System.Drawing.Point(13, 146);
            this.lblIpAddr.Name = "lblIpAddr";
            this.lblIpAddr.Size = new System.Drawing.Size(61, 13);
            this.lblIpAddr.TabIndex = 5;
            this.lblIpAddr.Text = "IP Address:";
            this.lblIpAddr.Visible = false;
            // 
            // commType
            // 
            this.commType.DisplayMember = "0";
            this.commType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.commType.Items.AddRange(new object[] {
            "USB",
            "TCP/IP"});
            this.commType.Location = new System.Drawing.Point(87, 113);
            this.commType.Name = "commType";
            this.commType.Size = new System.Drawing.Size(133, 21);
            this.commType.TabIndex = 4;
            this.commType.ValueMember = "0";
            this.commType.SelectedIndexChanged += new System.EventHandler(this.commType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 116);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Connection:";
            // 
            // EasyUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(277, 226);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EasyUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ZALRIVO Easy Update";
            this.Load += new System.EventHandler(this.EasyUpdate_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox commType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblIpAddr;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.TextBox tbIpAddr;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox tbFileName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel lblOptions;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkFactoryReset;
    }
}
