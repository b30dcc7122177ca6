/*
 * Edits a modem entry that the caller fills through the setters before showing the dialog and
 * reads back after it closes with OK. The ModemName setter also records the name being edited, so
 * keeping it is not a clash. The OK handler trims the name and checks it. It either shows a
 * localized error and leaves the dialog open, or sets DialogResult to OK. SetLanguage runs in the
 * constructor, so the language manager exists before any error can be shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.ModemDialogs
{
	/// <summary>
	/// Creates or edits one modem of the modem list: its name and its init and reset strings. OK
	/// refuses an empty name, a name holding '[', ']' or '=' (they would break the modem file) and a
	/// name another row of ModemListView already has.
	/// </summary>
	public class EditModemDialog : Form, ILanguage
	{
		private const string sHELPTOPIC = "TPC_EditModemDialog";

		private bool isNew;
		/// <summary>
		/// Only the ModemName setter writes this; while the trimmed name still equals it, the
		/// duplicate check is skipped.
		/// </summary>
		private string originalName;
		private ListView modemListView;
		private LanguageManager languageManager;
		private HelpManager helpManager;

		private Label labelName;
		private Label labelInit;
		private Label labelReset;
		private TextBox textBoxName;
		private TextBox textBoxInit;
		private TextBox textBoxReset;
		private Button buttonOK;
		private Button buttonCancel;
		private Button buttonHelp;

		public EditModemDialog(bool isNew)
		{
			this.isNew = isNew;
			InitializeComponent();
			// Runs after InitializeComponent because it translates the controls just created and
			// replaces the default "Modem" title.
			SetLanguage();
		}

		public ListView ModemListView
		{
			set { modemListView = value; }
		}

		public HelpManager HelpManager
		{
			set { helpManager = value; }
		}

		/// <summary>
		/// The name set before the dialog opens is the row being edited, which may keep it.
		/// </summary>
		public string ModemName
		{
			get { return textBoxName.Text; }
			set { textBoxName.Text = value; originalName = value; }
		}

		public string InitString
		{
			get { return textBoxInit.Text; }
			set { textBoxInit.Text = value; }
		}

		public string ResetString
		{
			get { return textBoxReset.Text; }
			set { textBoxReset.Text = value; }
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The trimmed text is written back, so the checks and the caller's later ModemName
			// read see the same value, e.g. "  Hayes " becomes "Hayes".
			textBoxName.Text = textBoxName.Text.Trim();
			string sError = null;
			if (ModemName.Length == 0)
				sError = "@Modem_NameEmpty";
			else if (ModemName.IndexOfAny(new char[] { '[', ']', '=' }) >= 0)
				sError = "@Modem_NameInvalid";
			else if (modemListView != null && ModemName != originalName)
			{
				foreach (ListViewItem item in modemListView.Items)
				{
					// Case-insensitive, so "hayes" clashes with an existing row "Hayes".
					if (string.Compare(item.Text, ModemName, true) == 0)
						sError = "@Modem_NameExists";
				}
			}

			if (sError != null)
			{
				languageManager.Show(this, sError, ModemName, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxName.Focus();
				return;
			}
			// OK has no DialogResult of its own, so Enter (AcceptButton) also passes these checks;
			// returning earlier keeps the dialog open.
			DialogResult = DialogResult.OK;
		}

		private void ShowHelp(object sender, EventArgs e)
		{
			if (helpManager == null)
				return;
			helpManager.ShowTopic(this, sHELPTOPIC);
			// Only F1 (HelpRequested) passes HelpEventArgs; marking it handled stops further help
			// handling, while the button click passes plain EventArgs.
			if (e is HelpEventArgs)
				((HelpEventArgs)e).Handled = true;
		}

		public void SetLanguage()
		{
			if (languageManager == null)
				languageManager = new LanguageManager(this);
			languageManager.SetControlLanguage(this);
			Text = languageManager.GetMessage(isNew ? "@Modem_New" : "@Modem_Edit");
		}

		private void InitializeComponent()
		{
			labelName = new Label { Name = "labelName", Text = "Modem &Name:", Location = new Point(12, 15), AutoSize = true };
			labelInit = new Label { Name = "labelInit", Text = "&Init String:", Location = new Point(12, 47), AutoSize = true };
			labelReset = new Label { Name = "labelReset", Text = "&Reset String:", Location = new Point(12, 79), AutoSize = true };
			textBoxName = new TextBox { Name = "textBoxName", Location = new Point(110, 12), Size = new Size(260, 20) };
			textBoxInit = new TextBox { Name = "textBoxInit", Location = new Point(110, 44), Size = new Size(260, 20) };
			textBoxReset = new TextBox { Name = "textBoxReset", Location = new Point(110, 76), Size = new Size(260, 20) };
			buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(124, 112), Size = new Size(75, 23) };
			buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(210, 112), Size = new Size(75, 23) };
			buttonHelp = new Button { Name = "buttonHelp", Text = "&Help", Location = new Point(296, 112), Size = new Size(75, 23) };
			buttonOK.Click += buttonOK_Click;
			buttonHelp.Click += ShowHelp;
			HelpRequested += ShowHelp;

			Name = "EditModemDialog";
			Text = "Modem";
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new Size(384, 147);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Controls.AddRange(new Control[] { labelName, textBoxName, labelInit, textBoxInit, labelReset, textBoxReset, buttonOK, buttonCancel, buttonHelp });
		}
	}
}
