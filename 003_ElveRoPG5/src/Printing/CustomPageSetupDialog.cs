/*
 * Shows a page setup that works on copies. The caller sets StandardPageSettings (cloned), the
 * header and footer configurations and optionally HelpManager and SpecificSettings, then shows the
 * dialog modally. Pressing OK closes it through the button's DialogResult, and buttonOK_Click
 * copies paper, orientation and margins into the clone, which the caller then reads back. The
 * header and footer getters build new configurations from the controls on each read. Derived
 * dialogs add tabs to TabControl and override buttonOK_Click to store their own values.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// Page setup dialog of the print engine: paper, orientation and margins on one tab, header and
	/// footer texts (with substitute symbols), font and separator on the other. The values given are
	/// copied and only handed back changed after OK. A document with more settings derives from it
	/// and adds its own tab to TabControl.
	/// </summary>
	public class CustomPageSetupDialog<TS> : Form where TS : SpecificPrintSettings
	{
		/// <summary>
		/// Edits one HeaderFooterConfiguration: left, center and right texts, font and separator.
		/// </summary>
		private class HeaderFooterBox : GroupBox
		{
			/// <summary>
			/// Index 0 is the left text, 1 the center and 2 the right, matching the labels and
			/// NewConfiguration.
			/// </summary>
			private SubstituteSymbol[] texts = new SubstituteSymbol[3];
			private Button buttonFont = new Button();
			private CheckBox checkSeparator = new CheckBox();
			/// <summary>
			/// No control shows the font, so it is kept here; the Configuration setter sets it and
			/// an accepted font dialog replaces it.
			/// </summary>
			private XmlFont font;

			public HeaderFooterBox(string title, int top)
			{
				Text = title;
				SetBounds(8, top, 400, 150);
				string[] labels = { "Left:", "Center:", "Right:" };
				for (int i = 0; i < 3; i++)
				{
					// Rows are 28 px apart (y = 20, 48, 76 for the boxes); labels sit 4 px lower
					// to line up with the text.
					Controls.Add(new Label { Text = labels[i], Location = new Point(10, 24 + i * 28), AutoSize = true });
					texts[i] = new SubstituteSymbol { Location = new Point(80, 20 + i * 28), Size = new Size(240, 22) };
					Controls.Add(texts[i]);
				}
				buttonFont.SetBounds(80, 106, 120, 24);
				buttonFont.Click += delegate
				{
					FontDialog dialog = new FontDialog { Font = font.ToFont() };
					// An accepted font goes through NewConfiguration, which reads the current
					// texts and separator first. The Configuration setter therefore keeps them and
					// also refreshes the button caption.
					if (dialog.ShowDialog(this) == DialogResult.OK)
						Configuration = NewConfiguration(new XmlFont(dialog.Font));
				};
				checkSeparator.Text = "Separator";
				checkSeparator.SetBounds(220, 106, 120, 24);
				Controls.Add(buttonFont);
				Controls.Add(checkSeparator);
			}

			public HeaderFooterConfiguration Configuration
			{
				// Each read builds a new object from the controls, so changing the returned
				// configuration does not change the box.
				get { return NewConfiguration(font); }
				set
				{
					texts[0].Text = value.TextLeft;
					texts[1].Text = value.TextCenter;
					texts[2].Text = value.TextRight;
					checkSeparator.Checked = value.PrintSeparator;
					font = value.TextFont;
					Font shown = font.ToFont();
					// The caption shows name and point size, e.g. "Arial, 10".
					buttonFont.Text = string.Format("{0}, {1}", shown.Name, shown.SizeInPoints);
				}
			}

			private HeaderFooterConfiguration NewConfiguration(XmlFont textFont)
			{
				HeaderFooterConfiguration configuration = new HeaderFooterConfiguration();
				configuration.TextLeft = texts[0].Text;
				configuration.TextCenter = texts[1].Text;
				configuration.TextRight = texts[2].Text;
				configuration.PrintSeparator = checkSeparator.Checked;
				configuration.TextFont = textFont;
				return configuration;
			}
		}

		/// <summary>
		/// Protected so derived dialogs can add their own tab pages.
		/// </summary>
		protected TabControl TabControl = new TabControl();
		private TabPage tabPage = new TabPage("Page");
		private TabPage tabHeaderFooter = new TabPage("Header/Footer");
		private ComboBox comboPaperSize = new ComboBox();
		private RadioButton radioPortrait = new RadioButton();
		private RadioButton radioLandscape = new RadioButton();
		/// <summary>
		/// Order is Left, Right, Top, Bottom, the same as the values array in the setter and the
		/// Margins constructor on OK.
		/// </summary>
		private NumericUpDown[] margins = new NumericUpDown[4];
		private HeaderFooterBox headerBox = new HeaderFooterBox("Header", 8);
		private HeaderFooterBox footerBox = new HeaderFooterBox("Footer", 166);
		private Button buttonOK = new Button();
		private Button buttonCancel = new Button();
		private Button buttonHelp = new Button();
		private PageSettings pageSettings;
		private HelpManager helpManager;

		public CustomPageSetupDialog()
		{
			Text = "Page Setup";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(440, 390);

			comboPaperSize.DropDownStyle = ComboBoxStyle.DropDownList;
			comboPaperSize.DisplayMember = "PaperName";
			comboPaperSize.SetBounds(120, 16, 280, 24);
			tabPage.Controls.Add(new Label { Text = "Paper size:", Location = new Point(8, 20), AutoSize = true });
			tabPage.Controls.Add(comboPaperSize);
			radioPortrait.Text = "Portrait";
			radioPortrait.SetBounds(120, 52, 120, 24);
			radioLandscape.Text = "Landscape";
			radioLandscape.SetBounds(250, 52, 120, 24);
			tabPage.Controls.Add(new Label { Text = "Orientation:", Location = new Point(8, 56), AutoSize = true });
			tabPage.Controls.Add(radioPortrait);
			tabPage.Controls.Add(radioLandscape);
			string[] marginLabels = { "Left:", "Right:", "Top:", "Bottom:" };
			tabPage.Controls.Add(new Label { Text = "Margins (1/100 inch)", Location = new Point(8, 92), AutoSize = true });
			for (int i = 0; i < 4; i++)
			{
				// Column is i % 2 and row is i / 2: Left (x 8, y 124), Right (x 208, y 124), Top
				// (x 8, y 156), Bottom (x 208, y 156).
				tabPage.Controls.Add(new Label { Text = marginLabels[i], Location = new Point(8 + (i % 2) * 200, 124 + (i / 2) * 32), AutoSize = true });
				// 1000 is ten inches in 1/100 inch; the StandardPageSettings setter clamps larger
				// margins to it.
				margins[i] = new NumericUpDown { Maximum = 1000 };
				margins[i].SetBounds(80 + (i % 2) * 200, 120 + (i / 2) * 32, 80, 24);
				tabPage.Controls.Add(margins[i]);
			}
			tabHeaderFooter.Controls.Add(headerBox);
			tabHeaderFooter.Controls.Add(footerBox);
			TabControl.TabPages.Add(tabPage);
			TabControl.TabPages.Add(tabHeaderFooter);
			TabControl.SetBounds(8, 8, 424, 340);

			buttonOK.Text = "OK";
			// The dialog closes with OK through this DialogResult; the Click handler only writes
			// the controls into pageSettings.
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.SetBounds(184, 356, 80, 26);
			buttonOK.Click += buttonOK_Click;
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(268, 356, 80, 26);
			buttonHelp.Text = "Help";
			buttonHelp.SetBounds(352, 356, 80, 26);
			buttonHelp.Click += delegate { ShowHelp(); };
			// F1 shows the same topic as the Help button and is marked handled.
			HelpRequested += delegate(object sender, HelpEventArgs e) { ShowHelp(); e.Handled = true; };
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { TabControl, buttonOK, buttonCancel, buttonHelp });
		}

		/// <summary>
		/// Set: a copy is shown. Get: that copy, changed by OK.
		/// </summary>
		public PageSettings StandardPageSettings
		{
			get { return pageSettings; }
			set
			{
				// Editing a clone leaves the caller's settings unchanged when the dialog is
				// cancelled.
				pageSettings = (PageSettings)value.Clone();
				comboPaperSize.Items.Clear();
				foreach (PaperSize paperSize in pageSettings.PrinterSettings.PaperSizes)
				{
					int index = comboPaperSize.Items.Add(paperSize);
					// Kind and name must both match, since several sizes can share a Kind (e.g.
					// custom sizes); with no match nothing is selected.
					if (paperSize.Kind == pageSettings.PaperSize.Kind && paperSize.PaperName == pageSettings.PaperSize.PaperName)
						comboPaperSize.SelectedIndex = index;
				}
				radioLandscape.Checked = pageSettings.Landscape;
				radioPortrait.Checked = !pageSettings.Landscape;
				Margins pageMargins = pageSettings.Margins;
				int[] values = { pageMargins.Left, pageMargins.Right, pageMargins.Top, pageMargins.Bottom };
				for (int i = 0; i < 4; i++)
					margins[i].Value = Math.Min(values[i], margins[i].Maximum);
			}
		}

		public HeaderFooterConfiguration HeaderConfiguration
		{
			get { return headerBox.Configuration; }
			set { headerBox.Configuration = value; }
		}

		public HeaderFooterConfiguration FooterConfiguration
		{
			get { return footerBox.Configuration; }
			set { footerBox.Configuration = value; }
		}

		public HelpManager HelpManager
		{
			set { helpManager = value; }
		}

		/// <summary>
		/// Not read or written here; kept for derived dialogs and their callers.
		/// </summary>
		public TS SpecificSettings { get; set; }

		protected virtual void buttonOK_Click(object sender, EventArgs e)
		{
			// No selection means no paper size matched, and the current paper size is kept.
			if (comboPaperSize.SelectedItem != null)
				pageSettings.PaperSize = (PaperSize)comboPaperSize.SelectedItem;
			pageSettings.Landscape = radioLandscape.Checked;
			// Margins takes left, right, top, bottom, the order of the margins array.
			pageSettings.Margins = new Margins((int)margins[0].Value, (int)margins[1].Value, (int)margins[2].Value, (int)margins[3].Value);
		}

		private void ShowHelp()
		{
			if (helpManager == null)
				return;
			// The topic follows the selected tab: the header/footer topic on that tab, the page
			// topic on any other.
			helpManager.ShowTopic(this, TabControl.SelectedTab == tabHeaderFooter ? PE_Global.sHELPTOPIC_HEADERFOOTER : PE_Global.sHELPTOPIC_PAGE);
		}
	}
}
