using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// Print preview window opened by PrintManager: a preview of the document with a tool bar to
	/// print it, change the page setup (through the manager), zoom and go from page to page.
	/// </summary>
	public class CoolPrintPreviewDialog : Form
	{
		private IPrintManager printManager;
		private System.Drawing.Printing.PrintDocument document;
		private PrintController documentController;
		private int pageCount;

		private ToolStrip toolStrip;
		private ToolStripButton buttonPrint;
		private ToolStripButton buttonPageSetup;
		private ToolStripComboBox comboZoom;
		private ToolStripButton buttonFirst;
		private ToolStripButton buttonPrevious;
		private ToolStripLabel labelPage;
		private ToolStripButton buttonNext;
		private ToolStripButton buttonLast;
		private PrintPreviewControl previewControl;

		public CoolPrintPreviewDialog(IPrintManager printManager)
		{
			this.printManager = printManager;

			previewControl = new PrintPreviewControl();
			previewControl.Dock = DockStyle.Fill;
			previewControl.StartPageChanged += delegate { UpdatePageLabel(); };

			buttonPrint = new ToolStripButton("Print", null, buttonPrint_Click);
			buttonPageSetup = new ToolStripButton("Page Setup", null, buttonPageSetup_Click);
			comboZoom = new ToolStripComboBox();
			comboZoom.DropDownStyle = ComboBoxStyle.DropDownList;
			comboZoom.Items.AddRange(new object[] { ZoomMode.ActualSize, ZoomMode.FullPage, ZoomMode.PageWidth, ZoomMode.TwoPages });
			comboZoom.SelectedIndexChanged += delegate { SetZoomMode((ZoomMode)comboZoom.SelectedItem); };
			buttonFirst = new ToolStripButton("|<", null, delegate { ShowPage(0); });
			buttonPrevious = new ToolStripButton("<", null, delegate { ShowPage(previewControl.StartPage - 1); });
			labelPage = new ToolStripLabel();
			buttonNext = new ToolStripButton(">", null, delegate { ShowPage(previewControl.StartPage + 1); });
			buttonLast = new ToolStripButton(">|", null, delegate { ShowPage(pageCount - 1); });

			// Mono paints only the items added to the strip's collection, not those given to its constructor.
			toolStrip = new ToolStrip();
			toolStrip.Items.AddRange(new ToolStripItem[] { buttonPrint, buttonPageSetup, new ToolStripSeparator(), comboZoom,
				new ToolStripSeparator(), buttonFirst, buttonPrevious, labelPage, buttonNext, buttonLast });

			Controls.Add(previewControl);
			Controls.Add(toolStrip);
			Text = "Print Preview";
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			comboZoom.SelectedItem = ZoomMode.FullPage;
		}

		/// <summary>
		/// The document shown; its pages are counted each time the preview renders it.
		/// </summary>
		public System.Drawing.Printing.PrintDocument Document
		{
			get { return document; }
			set
			{
				document = value;
				// Mono's preview renders into a controller of its own only when the document's is no status
				// dialog controller, and leaves it on the document: the document's own comes back on closing.
				documentController = document.PrintController;
				document.PrintController = new StandardPrintController();
				document.BeginPrint += delegate { pageCount = 0; };
				document.PrintPage += delegate { pageCount++; };
				document.EndPrint += delegate { UpdatePageLabel(); };
				previewControl.Document = document;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			document.PrintController = documentController;
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Mono's preview leaves its own controller on the document: the print goes through the standard one.
		/// </summary>
		private void buttonPrint_Click(object sender, EventArgs e)
		{
			PrintController previewController = document.PrintController;
			document.PrintController = new PrintControllerWithStatusDialog(new StandardPrintController());
			document.Print();
			document.PrintController = previewController;
		}

		/// <summary>
		/// After an accepted page setup the preview is rendered again with the new settings.
		/// </summary>
		private void buttonPageSetup_Click(object sender, EventArgs e)
		{
			if (printManager.ShowPrintSetup() == DialogResult.OK)
				previewControl.InvalidatePreview();
		}

		internal void SetZoomMode(ZoomMode zoomMode)
		{
			previewControl.Columns = (zoomMode == ZoomMode.TwoPages) ? 2 : 1;
			previewControl.AutoZoom = (zoomMode == ZoomMode.FullPage || zoomMode == ZoomMode.TwoPages);
			if (zoomMode == ZoomMode.ActualSize)
				previewControl.Zoom = 1.0;
			else if (zoomMode == ZoomMode.PageWidth && document != null)
			{
				// Page width is in 1/100 inch; the zoom leaves room for the preview's border and scroll bar.
				float pageWidth = document.DefaultPageSettings.Bounds.Width / 100f * previewControl.CreateGraphics().DpiX;
				previewControl.Zoom = (previewControl.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 20) / pageWidth;
			}
		}

		private void ShowPage(int page)
		{
			previewControl.StartPage = Math.Max(0, Math.Min(page, pageCount - 1));
		}

		private void UpdatePageLabel()
		{
			labelPage.Text = string.Format("{0} / {1}", previewControl.StartPage + 1, pageCount);
		}
	}
}
