/*
 * Lets the user pick one modem name, or an explicit no-modem entry, from the list read from the
 * modem file, and returns the choice through ModemName. The constructor builds the controls and
 * applies the language texts. Applying the language texts also creates the language manager that
 * Load and the OK handler later use for messages. Load fills the list and preselects the caller's
 * preset name. OK or a double-click sets DialogResult, and the Closing handler then copies the
 * selection into ModemName, turning the no-modem entry into an empty string.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.ModemDialogs
{
	public class ChooseModemDialog : System.Windows.Forms.Form, ILanguage
	{
		/// <summary>
		/// Entries read from the modem file on Load; null when reading failed, in which case Load
		/// shows an error and cancels the dialog.
		/// </summary>
		private ArrayList modemList;

		private LanguageManager languageManager;

		/// <summary>
		/// Holds the caller's preset before the dialog is shown and the chosen name after OK; an
		/// empty string means the no-modem entry was chosen.
		/// </summary>
		private string sModemName;

		/// <summary>
		/// Localized no-modem text wrapped in brackets; Closing recognizes that entry by this text,
		/// because the list is sorted and the entry has no fixed index.
		/// </summary>
		private string sNoModemString;

		/// <summary>
		/// When true, Load disables the list, so the preset selection can only be confirmed or
		/// cancelled.
		/// </summary>
		private bool bReadOnly;

		private HelpManager helpManager;

		private const string sHELPTOPIC = "TPC_ChooseModemDialog";

		private System.Windows.Forms.Button buttonOK;

		private System.Windows.Forms.Button buttonCancel;

		private System.Windows.Forms.ListBox listBox1;

		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Hlp button
		/// </summary>
		private System.Windows.Forms.Button buttonHelp;


		public string ModemName
		{
			get { return sModemName; }
			set { sModemName = value; }
		}


		public bool ReadOnly
		{
			get { return bReadOnly; }
			set { bReadOnly = value; }
		}


		public HelpManager HelpManager
		{
			set{ helpManager = value;}
		}


		public ChooseModemDialog()
		{
			InitializeComponent();

			SetLanguage();
		}

		private void chooseModemDialog_Load(object sender, System.EventArgs e)
		{
			string sPath = LanverexLib.GetPcdModemFilePath();
			modemList = LanverexLib.ReadPcdModemFile( sPath );
			// Setting DialogResult inside Load closes the modal dialog once the message is
			// dismissed, so the list is never filled.
			if( modemList == null)
			{
				languageManager.Show( this, "@Modem_OpenFailed", sPath, 
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
				DialogResult = DialogResult.Cancel;
				return;
			}

			listBox1.BeginUpdate();
			
			sNoModemString = languageManager.GetMessage("@No_Modem");
			sNoModemString = string.Format("[{0}]",sNoModemString);
			listBox1.Items.Add( sNoModemString );
			
			foreach( LanverexLib.PcdModemData modemData in modemList)
			{
				listBox1.Items.Add( modemData.ModemName );
			}

			listBox1.EndUpdate();

			// FindStringExact ignores case, so a preset 'modem a' selects 'Modem A' and Closing
			// returns the list's spelling; a name not in the list leaves nothing selected.
			if( ModemName != null)
			{
				int iIndx = listBox1.FindStringExact(ModemName);
				if(iIndx >= 0)
				{
					listBox1.ClearSelected();
					listBox1.SetSelected(iIndx,true);
				} 
			}

			listBox1.Select();
			
			if(bReadOnly == true)
			{
				listBox1.Enabled = false;
			}
		}

		private void listBox1_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click with nothing selected is ignored and the dialog stays open.
			if(listBox1.SelectedItem == null)
				return;

			DialogResult = DialogResult.OK;
		}


		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if(listBox1.SelectedItem == null)
			{
				languageManager.Show( this, "@ChooseModem_NoModem", "@ChooseModem_Title", 
					MessageBoxButtons.OK, MessageBoxIcon.Error );	
				return;
			}

			DialogResult = DialogResult.OK;
		}


		private void ChooseModemDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only the OK path writes back; Cancel, Escape or closing the window leaves ModemName
			// as the caller set it.
			if(DialogResult != DialogResult.OK)
				return;
			else
			{
				string selectedModemName = listBox1.SelectedItem.ToString();
				if(selectedModemName == sNoModemString)
				{
					ModemName = string.Empty;
				}
				else
				{
					ModemName = selectedModemName;
				}
			}
		}


		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			if(helpManager == null)
				return;

			helpManager.ShowTopic( this, sHELPTOPIC );
		}


		private void ChooseModemDialog_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			if(helpManager == null)
				return;

			helpManager.ShowTopic( this, sHELPTOPIC );

			hlpevent.Handled = true;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}


		#region language
		public void SetLanguage()
		{
			// Created only once, so later calls reuse the same manager and just reapply the texts.
			if( languageManager == null)
				languageManager = new LanguageManager(this);

			languageManager.SetControlLanguage( this );
		}
		#endregion language


		private void InitializeComponent() {
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(156, 316);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(240, 316);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			// 
			// listBox1
			// 
			this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBox1.Location = new System.Drawing.Point(12, 32);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(304, 264);
			this.listBox1.Sorted = true;
			this.listBox1.TabIndex = 2;
			this.listBox1.DoubleClick += new System.EventHandler(this.listBox1_DoubleClick);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "&Modem Names:";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonHelp.Location = new System.Drawing.Point(16, 316);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(75, 23);
			this.buttonHelp.TabIndex = 3;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// ChooseModemDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(328, 353);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(336, 380);
			this.Name = "ChooseModemDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Choose Modem";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ChooseModemDialog_Closing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ChooseModemDialog_HelpRequested);
			this.Load += new System.EventHandler(this.chooseModemDialog_Load);
			this.ResumeLayout(false);
		}
	}
}
