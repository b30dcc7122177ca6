/*
 * Lets the user view, add, edit and delete modem entries, each a name, an init string and a reset
 * string, and saves them back to the modem file when the dialog closes. The constructor gets the
 * file path and entry list from LanverexLib and fills listView1; after that, listView1 is the
 * working copy. The New and Edit buttons open EditModemDialog, addModem inserts entries in name
 * order, and every change sets isModified. On closing, modemDialog_Closing uses DialogResult and
 * isModified to decide whether to write the file, ask the user, or keep the dialog open.
 */
#region Using directives

using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;

using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

#endregion

namespace ElveRo.PG5.ModemDialogs
{
	public class ModemListDialog: Form, ILanguage
	{
		#region Windows Form Designer codegenerated code

		/// <summary>
		/// Set by add, edit and delete. modemDialog_Closing reads it to decide whether the list is
		/// written back or the user is asked to save.
		/// </summary>
		protected bool isModified = false;

		/// <summary>
		/// The same path is used for reading in the constructor and for writing in
		/// WritePcdModemFile.
		/// </summary>
		protected string modemFilePath;
		protected ArrayList modemList;
	
		private LanguageManager languageManager = null;
		private HelpManager helpManager = null;
		private const string sHELPTOPIC = "TPC_ModemListDialog";

		/// <summary>
		/// Stored only for callers through WindowSize; nothing in this class uses it to size the
		/// form.
		/// </summary>
		private System.Drawing.Size windowSize = new Size(0, 0);

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button buttonHelp;
		
		#endregion

		#region Constructor and Dispose
		
		public ModemListDialog()
		{
			InitializeComponent();
			SetLanguage();

			// Get Modem info
			this.modemFilePath = LanverexLib.GetPcdModemFilePath();
			// If this returns null, the constructor stops with an empty list, and the Activated
			// handler then does nothing.
			this.modemList = LanverexLib.ReadPcdModemFile(this.modemFilePath);

			if (this.modemList == null)
			{
				return;
			}
					
			//If file existed we fill list
			for (int i = 0; i < this.modemList.Count; i++)
			{
				LanverexLib.PcdModemData modemData = (LanverexLib.PcdModemData)modemList[i];

				ListViewItem item = new ListViewItem(modemData.ModemName);
				item.SubItems.Add(modemData.PcdInit);
				item.SubItems.Add(modemData.PcdReset);
				item.Tag = modemData;

				this.listView1.Items.Add(item);
			}
		}


		/// <summary>
		/// Keeps the first-item selection in ModemListDialog_Activated to a single run, so
		/// reactivating the form (for example after a child dialog closes) does not reset the
		/// user's selection.
		/// </summary>
		protected bool firstActivation = true;

		private void ModemListDialog_Activated(object sender, System.EventArgs e)
		{
			// Don't do anything if form is empty
			if (this.listView1.Items.Count == 0)
				return;

			// Only do this the first time form is activated
			if (!firstActivation)
				return;
			firstActivation = false;

			// Select first item
			ListViewItem item = this.listView1.Items[0];
			item.Focused = true;
			item.Selected = true;
			
			// Re-adjust last row's width to suit new size (fix for accidentally large window size caused by device resolution changes)
			this.listView1.Columns[2].Width =-2;	// -2   = last column

			// Focus on the OK button rather than on list view
			this.buttonOK.Focus();
		}

		private void ModemListDialog_Resize(object sender, System.EventArgs e)
		{
			// Adjust last row's size to fill any remaining horizontal space
			this.listView1.Columns[2].Width =-2;	// -1 = ColumnHeaderAutoResize.ColumnContent  , -2  = ColumnHeaderAutoResize.HeaderSize
		}
		#endregion

		#region Write Modem file

		/// <summary>
		/// Rewrites the whole file from listView1 in display order. For an item "ModemA" with init
		/// "ATZ" and reset "ATZ0" it writes "[ModemA]", "PCDInit=ATZ", "PCDReset=ATZ0" and a blank
		/// line. Returns false without writing if the file is read-only or any write throws; both
		/// cases show a warning first.
		/// </summary>
		protected bool WritePcdModemFile(string modemFilePath)
		{
			// fix for r/o file
			if (File.Exists(modemFilePath) && (File.GetAttributes(modemFilePath) & FileAttributes.ReadOnly)!=0)
			{
				// file is read-only. It's probably part of the protected host image
				// don't change.
				this.languageManager.Show(this, 
					"@Modem_IniProtected",
					this.Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return false;
			}

			// save changes
			StreamWriter sw = null;
			try
			{
				// CreateText truncates an existing file, so entries not in the list are dropped.
				sw = File.CreateText(modemFilePath);
				string sLine;
				for (int i = 0; i < this.listView1.Items.Count; i++)
				{
					ListViewItem item = this.listView1.Items[i];
					
					string modemName = item.Text;
					
					sLine = System.String.Format("[{0}]", modemName);
					sw.WriteLine(sLine);
			
					sLine = System.String.Format("PCDInit={0}", item.SubItems[1].Text);
					sw.WriteLine(sLine);
			
					sLine = System.String.Format("PCDReset={0}", item.SubItems[2].Text);
					sw.WriteLine(sLine);

					//add blank line between modem entries
					sw.WriteLine("");
				}

				// The Close call sits inside the try, so an error while flushing also takes the
				// failure path.
				sw.Close();
			}
			catch
			{
				if (sw != null)
					sw.Close();

				this.languageManager.Show(this, 
					"@Modem_IniSaveFailed",
					this.Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}
		#endregion

		#region Button functions

		private void buttonNew_Click(object sender, System.EventArgs e)
		{			
			// The dialog gets listView1 and the help manager. Nothing is changed here unless it
			// returns OK.
			EditModemDialog dlg = new EditModemDialog(true);
			
			dlg.ModemListView = this.listView1;
			dlg.HelpManager = this.helpManager;
			
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;

			// New modem was added. Add modem to list in correct sort order
			addModem(dlg);
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			ListViewItem item = this.listView1.FocusedItem;
			if (item == null)
				return;
			
			// Factory default modem is not editable
			if (item.Text.StartsWith("Factory Default"))
			{
				// The check at the line above is a prefix match, so any name starting with
				// "Factory Default" is protected from editing.
				this.languageManager.Show(this, 
					"@Modem_FactoryEdit",
					this.Text, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Stop);
				
				// refocus on list
				listView1.Focus();
				
				return;
			}

			// Edit modem
			EditModemDialog dlg = new EditModemDialog(false);			
			dlg.ModemListView = this.listView1;
			dlg.ModemName = item.Text;
			dlg.InitString = item.SubItems[1].Text;
			dlg.ResetString = item.SubItems[2].Text;
			dlg.HelpManager = this.helpManager;
			
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;

			// Returning here leaves isModified untouched, so an OK with identical values does not
			// force a save.
			if(dlg.ModemName == item.Text && 
				dlg.InitString == item.SubItems[1].Text && 
				dlg.ResetString == item.SubItems[2].Text)
			{					
				//no change
				return;
			}
					
			//if name changed remove and re-add in correct order
			if(item.Text != dlg.ModemName)
			{
				// A changed name means a changed sort position, so the item is removed and
				// re-inserted by addModem, which also selects it and sets isModified.
				listView1.Items.Remove(item);
				addModem(dlg);
			}
			else
			{
				item.Text = dlg.ModemName;
				item.SubItems[1].Text = dlg.InitString;
				item.SubItems[2].Text = dlg.ResetString;
				listView1.Focus();				
				isModified = true;
			}
		}

		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			// Edit on Double click
			buttonEdit_Click(sender, e);
		}
		
		private void listView1_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Keys.Return converts to character 13, the same '\r' that Enter produces in KeyPress.
			if (e.KeyChar == Convert.ToChar(Keys.Return))
			{
				// Edit on Return key
				buttonEdit_Click(sender, e);
			}
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			// Get focused item and determine index
			ListViewItem item = this.listView1.FocusedItem;
			if (item == null)
				return;

			item.EnsureVisible();
			// The index is taken before removal so the neighbouring item can be selected
			// afterwards.
			int iItemPos = item.Index;
			
			// Factory default modem can not be deleted or edited
			if (item.Text.StartsWith("Factory Default"))
			{
				this.languageManager.Show(this, 
					"@Modem_FactoryDelete",
					this.Text, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Stop);

				// refocus onto the list
				listView1.Focus();
				return;
			}
			
			if (this.languageManager.Show(this, 
				"@Modem_AskDelete",
				item.Text,
				"@Modem_Delete",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				// no
				return;
			}
			
			// Delete selected item
			listView1.Items.Remove(item);

			// select next (or preceding) item index
			if (listView1.Items.Count > 0)
			{
				// Example: with three items, deleting index 2 leaves a count of 2, so iItemPos
				// drops to 1 and the new last item is selected. Deleting index 0 selects the item
				// that moved into index 0.
				if (iItemPos == listView1.Items.Count)
					iItemPos--;

				selectModem(listView1.Items[iItemPos].Text);
			}

			isModified = true;
		}
	
		protected void addModem(EditModemDialog dlg)
		{
			// Find correct sort position
			int iInsertPos = 0;
			for (iInsertPos = 0; iInsertPos < listView1.Items.Count; iInsertPos++)
			{
				// CompareTo is a culture-sensitive comparison, and the new item goes before the
				// first name that sorts after it. Example: in "A","C", adding "B" stops at 1. A
				// name equal to an existing one goes after it.
				if (listView1.Items[iInsertPos].Text.CompareTo(dlg.ModemName) > 0)
					break;
			}
			
		
			// Insert new modem in list at correct sort position
			ListViewItem item = null;
			if (iInsertPos < listView1.Items.Count)
			{
				item = listView1.Items.Insert(iInsertPos, dlg.ModemName);
			}
			else
			{
				item = listView1.Items.Add(dlg.ModemName);
			}
			item.SubItems.Add(dlg.InitString);
			item.SubItems.Add(dlg.ResetString);
			
			// Selection is by name, so with duplicate names the earlier item is selected.
			selectModem(dlg.ModemName);

			listView1.Focus();
			isModified = true;
		}
		
		/// <summary>
		/// The first loop clears all focus and selection. The second selects only the first item
		/// whose text matches exactly; if none matches, nothing stays selected.
		/// </summary>
		protected void selectModem(string modemName)
		{
			// Deselect all
			for (int i = 0; i < listView1.Items.Count; i++)
			{
				ListViewItem item = listView1.Items[i];
				item.Focused = false;
				item.Selected = false;
			}
			
			for (int i = 0; i < listView1.Items.Count; i++)
			{
				ListViewItem item = listView1.Items[i];
				if (item.Text == modemName)
				{
					item.Focused = true;
					item.Selected = true;
					item.EnsureVisible();
					break;
				}
			}

			// Focus on the list view item rather than the OK button
			listView1.Focus();
		}

		/// <summary>
		/// OK with changes writes the file, and a failed write cancels the close. Cancel with
		/// changes asks Yes/No/Cancel: Cancel keeps the dialog open, Yes writes (a failure keeps it
		/// open), and No closes and discards the edits.
		/// </summary>
		private void modemDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{			
			bool bWriteFile = false;
			
			//Write modem file
			if (this.DialogResult == DialogResult.OK)
			{
				if (this.isModified)
				{
					if (!WritePcdModemFile(this.modemFilePath))
					{
						e.Cancel = true;
						return;
					}
					
					// write file
					bWriteFile = true;
				}
			}
			else if (this.isModified)
			{
				// Dialog was cancelled, but user has edited modem list. Ask to save changes
				DialogResult ret = this.languageManager.Show(this, 
					"@Modem_SaveChange",
					this.Text,
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);

				if (ret == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
				else if (ret == DialogResult.Yes)
				{
					if (!WritePcdModemFile(this.modemFilePath))
					{
						e.Cancel = true;
						return;
					}
					
					//Write file
					bWriteFile = true;
				}
			}
			// The caller sees OK only when the file was actually written. Pressing OK without
			// changes therefore yields Cancel.
			this.DialogResult = (bWriteFile) ? DialogResult.OK : DialogResult.Cancel;
		}
		#endregion

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			if (helpManager == null)
				return;
			helpManager.ShowTopic(this, sHELPTOPIC);
		}
		
		private void ModemListDialog_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			if (helpManager == null)
				return;
			helpManager.ShowTopic(this, sHELPTOPIC);
			hlpevent.Handled = true;
		}

		#region ILanguage Members

		/// <summary>
		/// Runs in the constructor after InitializeComponent, because it needs listView1's three
		/// columns to exist.
		/// </summary>
		public void SetLanguage()
		{
			// Create a language manager if it doesn't already exist
			if (this.languageManager == null)
			{
				this.languageManager = new LanguageManager(this);
			}
			this.languageManager.SetControlLanguage(this);
			
			// manually update list contents because the language manager can't 
			listView1.Columns[0].Text = this.languageManager.GetMessage("@ModemList_ColumnTitle0");
			listView1.Columns[1].Text = this.languageManager.GetMessage("@ModemList_ColumnTitle1");
			listView1.Columns[2].Text = this.languageManager.GetMessage("@ModemList_ColumnTitle2");
		}
		#endregion

		public Size WindowSize
		{
			get
			{
				return this.windowSize;
			}
			set
			{
				this.windowSize = value;
			}
		}

		public HelpManager HelpManager
		{
			set
			{
				this.helpManager = value;
			}
			
		}
	

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModemListDialog));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.buttonNew = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(392, 314);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(476, 314);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
			this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(12, 12);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(538, 286);
			this.listView1.TabIndex = 1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			this.listView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listView1_KeyPress);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Modem Name";
			this.columnHeader1.Width = 200;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Init String";
			this.columnHeader2.Width = 234;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Reset String";
			this.columnHeader3.Width = 100;
			// 
			// buttonNew
			// 
			this.buttonNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonNew.Location = new System.Drawing.Point(132, 314);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(68, 23);
			this.buttonNew.TabIndex = 3;
			this.buttonNew.Text = "&New...";
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonDelete.Location = new System.Drawing.Point(284, 314);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(68, 23);
			this.buttonDelete.TabIndex = 5;
			this.buttonDelete.Text = "&Delete...";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonEdit.Location = new System.Drawing.Point(208, 314);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(68, 23);
			this.buttonEdit.TabIndex = 4;
			this.buttonEdit.Text = "&Edit...";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonHelp.Location = new System.Drawing.Point(12, 314);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(75, 23);
			this.buttonHelp.TabIndex = 2;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// ModemListDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(564, 351);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonEdit);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonNew);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(580, 340);
			this.Name = "ModemListDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Modem List";
			this.Resize += new System.EventHandler(this.ModemListDialog_Resize);
			this.Activated += new System.EventHandler(this.ModemListDialog_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.modemDialog_Closing);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModemListDialog_FormClosing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ModemListDialog_HelpRequested);
			this.Load += new System.EventHandler(this.ModemListDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ModemListDialog_Load(object sender, System.EventArgs e)
		{
		}

		private void ModemListDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
		}
	}
}
