/*
 * Subclasses ListView and draws every row itself to show either an expandable tree or a plain
 * editable grid. It adds in-place text box and combo box editors, check boxes and buttons inside
 * cells, tooltips for clipped text, and column widths saved per control name. The nested Node,
 * Cell, ButtBox and NodeCollection types hold the data. A node has a ListViewItem row only while
 * it is visible, and each row's Tag points back to its node. Expand and collapse, and
 * NodeCollection's add and remove methods, create and delete those rows. Column 0 is a fixed
 * button column, and cell 1 carries the tree indent. Mouse and key handlers share
 * selectedCellIndex to pick the cell in the focused row, open editors through BeginEditing and
 * close them through EndEditing, which validates through each cell's delegate.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace ElveRo.PG5
{
	/// <summary>
	/// The view state is held in fields shared by all handlers. selectedCellIndex picks the column
	/// within the focused row, and a non-null edControl means an in-place edit is open.
	/// </summary>
	public class TreeListView : ListView
	{
		protected SolidBrush backBrush = new SolidBrush(SystemColors.Window); // set before the base constructor, which reads the colours under Mono
		protected SolidBrush foreBrush = new SolidBrush(SystemColors.WindowText);
		protected Pen gridPen;
		protected Pen treePen;
		protected SolidBrush selectionForeBrush;
		protected SolidBrush selectionBackBrush;
		protected SolidBrush selectedCellFocusedBackBrush;
		protected SolidBrush selectedCellNotFocusedBackBrush;
		protected SolidBrush selectedEditableCellBackBrush;
		protected SolidBrush dropHighlightBackBrush;
		protected Pen focusRectanglePen;
		/// <summary>
		/// Column index of the selected cell in the focused row, read raw by GetFocusRectangle and
		/// GetEditRectangle. It may exceed the focused node's cell count, and SelectedCellIndex
		/// then clamps it to the last cell. It starts at 1, the first text column.
		/// </summary>
		protected int selectedCellIndex = 1;
		/// <summary>
		/// Pixel width of column 0. The column-width handlers keep forcing column 0 back to this
		/// value, or to 0 when NoButtonColumn is set.
		/// </summary>
		protected int buttonColumnWidth = 30;
		/// <summary>
		/// Tree layout metrics. The text of a node in column 1 starts offsetA + offsetB *
		/// NestingLevel + offsetC pixels into the cell, e.g. 8 + 12*2 + 20 = 52 at nesting level 2.
		/// offsetB is also the horizontal step between tree levels. ListMode sets all of these to
		/// 0.
		/// </summary>
		protected int offsetA = 8;
		protected int offsetB = 12;
		protected int offsetC = 20;
		/// <summary>
		/// Side of the plus/minus image. halfButtonSize centres it vertically and places the
		/// vertical tree line through its middle.
		/// </summary>
		protected int buttonSize = 9;
		protected int halfButtonSize = 4;
		bool bListMode = false;
		bool bNoButtonColumn = false;
		bool bSelectableButtonColumn;
		protected bool tabExits = false;
		protected bool bSelectAllEnabled = false;
		protected bool bResizeEditFieldsToFitText;
		protected bool bShowToolTips;
		protected ImageList cellImageList = null;
		[Browsable(false)]
		public bool HandleButtBoxSpaceKey = false; // when true, spacebar acts like a mouse button click
		/// <summary>
		/// Set to true by EndEditing when an accepted edit changes a cell's text; nothing in this
		/// class clears it.
		/// </summary>
		public bool Modified = false;

		/// <summary>
		/// Shared text layout: a single line, trimmed with an ellipsis when the cell is too narrow.
		/// </summary>
		protected StringFormat stringFormat;
		protected Font textFont;
		protected Font boldFont;
		/// <summary>
		/// True when the OS major version is below 6; OnDrawSubItem then draws text one pixel
		/// higher.
		/// </summary>
		protected bool bWindowsXP;

		/// <summary>
		/// Root collection, created with a null parent node; its first node is the starting point
		/// for ExpandAll, CollapseAll and the Iterate methods.
		/// </summary>
		protected NodeCollection nodes;
		/// <summary>
		/// Cell painted with dropHighlightBackBrush in place of its normal background. The setter
		/// repaints both the old and the new row.
		/// </summary>
		protected Node.Cell dropHighlightCell;
		protected Bitmap bmButtonMinus = Properties.Resources.ButtonMinus;
		protected Bitmap bmButtonPlus = Properties.Resources.ButtonPlus;

		/// <summary>
		/// Optional host callbacks; when they are null, status messages and bug reports are
		/// dropped.
		/// </summary>
		public StatusBarMessageDelegate StatusBarMessageMethod;
		public BugHandlerDelegate BugHandlerMethod;

		/// <summary>
		/// Used by EnsureCellVisible to send WM_HSCROLL page scrolls to the list's own window.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		protected static extern IntPtr SendMessage(IntPtr hWnd,
			uint uiMsg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// wParam values for WM_HSCROLL that scroll one page left or right.
		/// </summary>
		private uint SB_PAGELEFT = 2;
		private uint SB_PAGERIGHT = 3;

		private const int WM_HSCROLL = 276; // Horizontal scroll
		private const int WM_VSCROLL = 277; // Vertical scroll
		private const int WM_SIZE = 5; // Window size
		private const int WM_NOTIFY = 78; // Notification
		private const int WM_KEYDOWN = 256; // Key down
		private const int WM_MOUSEWHEEL = 522; // Mouse wheel
		private const int WM_DESTROY = 2; // Destroy
		/// <summary>
		/// Header notification codes arrive as negative numbers in NMHDR.code; the A and W pairs
		/// are the ANSI and Unicode forms of the same notification.
		/// </summary>
		private const int HDN_FIRST = -300;
		private const int HDN_BEGINDRAG = HDN_FIRST - 10;
		private const int HDN_ITEMCHANGINGA = HDN_FIRST - 0;
		private const int HDN_ITEMCHANGINGW = HDN_FIRST - 20;
		private const int HDN_DIVIDERDBLCLICKA = HDN_FIRST - 5;
		private const int HDN_DIVIDERDBLCLICKW = HDN_FIRST - 25;
		private const int LVN_FIRST = -100;

		/// <summary>
		/// Set by WndProc on a header divider double-click. The next OnColumnWidthChanged then
		/// auto-sizes that column to its widest cell instead of applying the width limits.
		/// </summary>
		bool bDividerDoubleClick = false;

		protected string appName;
		/// <summary>
		/// Makes RestoreColumnWidths run once, on the first NodeCollection.Add for this view.
		/// </summary>
		protected bool columnWidthsRestored = false;

		/// <summary>
		/// Width limits for one column, set by SetColumnProperties. A MinWidth below 0 or a
		/// MaxWidth of 0 or less means there is no limit on that side.
		/// </summary>
		class ColumnProperties
		{
			public bool bFixedWidth;
			public int MinWidth;
			public int MaxWidth;
		}

		/// <summary>
		/// Re-entry guard, because assigning Column.Width inside OnColumnWidthChanged raises
		/// ColumnWidthChanged again.
		/// </summary>
		bool bInOnColumnWidthChanged = false;
		/// <summary>
		/// Indexed by column; entries stay null for columns without limits, and the list may be
		/// shorter than Columns.
		/// </summary>
		List<ColumnProperties> columnProperties;

		/// <summary>
		/// Each colour property replaces its brush or pen instead of changing it, and the getter
		/// reads the colour back. The constructor assigns every one of them before the control is
		/// used.
		/// </summary>
		override public Color BackColor
		{
			get { return backBrush.Color; }
			set { backBrush = new SolidBrush(value); }
		}
		override public Color ForeColor
		{
			get { return foreBrush.Color; }
			set { foreBrush = new SolidBrush(value); }
		}
		public Color GridColor
		{
			get { return gridPen.Color; }
			set { gridPen = new Pen(value); }
		}
		public Color TreeColor
		{
			get { return treePen.Color; }
			set { treePen = new Pen(value); }
		}
		public Color SelectionForeColor
		{
			get { return selectionForeBrush.Color; }
			set { selectionForeBrush = new SolidBrush(value); }
		}
		public Color SelectionBackColor
		{
			get { return selectionBackBrush.Color; }
			set { selectionBackBrush = new SolidBrush(value); }
		}
		public Color SelectedCellFocusedBackColor
		{
			get { return selectedCellFocusedBackBrush.Color; }
			set { selectedCellFocusedBackBrush = new SolidBrush(value); }
		}
		public Color SelectedCellNotFocusedBackColor
		{
			get { return selectedCellNotFocusedBackBrush.Color; }
			set { selectedCellNotFocusedBackBrush = new SolidBrush(value); }
		}
		public Color SelectedEditableCellBackColor
		{
			get { return selectedEditableCellBackBrush.Color; }
			set { selectedEditableCellBackBrush = new SolidBrush(value); }
		}
		public Color DropHighlightBackBrush
		{
			get { return dropHighlightBackBrush.Color; }
			set { dropHighlightBackBrush = new SolidBrush(value); }
		}
		public Color FocusRectangleColor
		{
			get { return focusRectanglePen.Color; }
			set { focusRectanglePen = new Pen(value); }
		}
		/// <summary>
		/// Setting the font also derives boldFont. TextFont is the fallback font for cell text and
		/// the font of both editors.
		/// </summary>
		public Font TextFont
		{
			get { return textFont; }
			set
			{
				textFont = value;
				boldFont = new Font(value, FontStyle.Bold);
			}
		}
		/// <summary>
		/// Switches between tree layout and grid layout by zeroing or restoring the indent and
		/// plus/minus metrics. If nodes already exist it reports through Bug() but still applies
		/// the value.
		/// </summary>
		[Description("Set true for an editable ListView, false for a TreeListView.")]
		public bool ListMode
		{
			get { return bListMode; }
			set
			{
				if (nodes != null && nodes.Count != 0)
					Bug();
				bListMode = value;
				if (bListMode)
				{
					offsetA = 0;
					offsetB = 0;
					offsetC = 0;
					buttonSize = 0;
					halfButtonSize = 0;
				}
				else
				{
					offsetA = 8;
					offsetB = 12;
					offsetC = 20;
					buttonSize = 9;
					halfButtonSize = buttonSize / 2;
				}
			}
		}
		/// <summary>
		/// Meant to be set before any node exists and while column 0 is the only column; otherwise
		/// Bug() is reported. Hiding sets column 0 to width 0, and the width handlers then keep it
		/// at 0.
		/// </summary>
		[Description("Set true to hide the left-hand button column.")]
		public bool NoButtonColumn
		{
			get { return bNoButtonColumn; }
			set
			{
				if (nodes != null && (nodes.Count != 0 || Columns.Count != 1)) // check for problems if used too late
					Bug();
				bNoButtonColumn = value;
				if (bNoButtonColumn)
					Columns[0].Width = 0; // doesn't work unless the node collection is empty
			}
		}
		[Description("Set true to allow left-hand button column to be selected.")]
		[DefaultValue(true)]
		public bool SelectableButtonColumn
		{
			get { return bSelectableButtonColumn; }
			set { bSelectableButtonColumn = value; }
		}
		[Description("If True, the tab key exits the treelist, "
			+ "for tabbing between controls in a dialog box. "
			+ "If False, tab moves within the treelist.")]
		[DefaultValue(false)]
		public bool TabExits
		{
			get { return tabExits; }
			set { tabExits = value; }
		}
		[Description("Enables Ctrl+A to do Select All. NOTE! "
			+ "This may not make sense for a tree containing different items.")]
		[DefaultValue(false)]
		public bool SelectAllEnabled
		{
			get { return bSelectAllEnabled; }
			set { bSelectAllEnabled = value; }
		}
		[Description("Resizes the edit field or combobox so that "
			+ "all the text is visible when the field is opened for editing.")]
		[DefaultValue(true)]
		public bool ResizeEditFieldsToFitText
		{
			get { return bResizeEditFieldsToFitText; }
			set { bResizeEditFieldsToFitText = value; }
		}
		[Description("Shows a tooltip over a cell if the cell's text is not fully visible.")]
		[DefaultValue(true)]
		public bool ShowToolTips
		{
			get { return bShowToolTips; }
			set { bShowToolTips = value; }
		}
		[Description("For user images in a cell. Set cell.ImageIndex "
			+ "to the index in CellImageList.")]
		public ImageList CellImageList
		{
			get { return cellImageList; }
			set { cellImageList = value; }
		}
		[Browsable(false)]
		public NodeCollection Nodes
		{
			get { return nodes; }
		}
		/// <summary>
		/// The Node behind the focused row, read from the row's Tag; null when no row has focus.
		/// </summary>
		[Browsable(false)]
		public Node FocusedNode
		{
			get
			{
				if (FocusedItem == null)
					return null;
				return FocusedItem.Tag as Node;
			}
		}
		/// <summary>
		/// Combines FocusedNode with the clamped SelectedCellIndex, and returns null when there is
		/// no focused node or no valid cell index.
		/// </summary>
		[Browsable(false)]
		public Node.Cell FocusedCell
		{
			get
			{
				Node node = FocusedNode;
				if (node == null)
					return null;
				int cellIndex = SelectedCellIndex;
				if (cellIndex < 0)
					return null;
				if (cellIndex >= node.Cells.Count)
				{
					Bug();
					return null;
				}
				return node.Cells[cellIndex];
			}
		}
		/// <summary>
		/// Clamps the stored selectedCellIndex to the focused node's cells, e.g. stored 5 with 3
		/// cells gives 2. Returns -1 when nothing has focus, and also when the focused row has no
		/// Node in its Tag, which is reported through Bug().
		/// </summary>
		[Browsable(false)]
		public int SelectedCellIndex
		{
			get
			{
				if (FocusedItem == null)
					return -1;
				Node node = FocusedItem.Tag as Node;
				if (node == null)
				{
					Bug();
					return -1;
				}
				if (selectedCellIndex >= node.Cells.Count)
					return node.Cells.Count - 1;
				return selectedCellIndex;
			}
		}
		/// <summary>
		/// Both the previous and the new highlighted cell's rows are invalidated, so the highlight
		/// moves without leaving a trace.
		/// </summary>
		[Browsable(false)]
		public Node.Cell DropHighlightCell
		{
			get { return dropHighlightCell; }
			set
			{
				if (dropHighlightCell != null
					&& dropHighlightCell.OwnerNode.Item != null)
					Invalidate(dropHighlightCell.OwnerNode.Item.Bounds);
				dropHighlightCell = value;
				if (dropHighlightCell != null
					&& dropHighlightCell.OwnerNode.Item != null)
					Invalidate(dropHighlightCell.OwnerNode.Item.Bounds);
			}
		}
		/// <summary>
		/// Returns the node of the ListView row directly below the node's row. Returns null when
		/// the node has no row, is the last child of its parent, or is on the last row. For an
		/// expanded node with children, that row belongs to its first child.
		/// </summary>
		public Node GetNextVisibleSiblingNode(Node node)
		{
			if (node.Item == null || node.LastChild)
				return null;
			int i = node.Item.Index + 1;
			if (i >= node.OwnerView.Items.Count)
				return null;
			ListViewItem item = node.OwnerView.Items[i];
			if (item == null)
				return null;
			return item.Tag as Node;
		}

		/// <summary>
		/// The steps run in a fixed order. InitializeComponent runs first, then colours and fonts
		/// are set, and TextFont must exist before the editors are created. Column 0 is added
		/// before the root NodeCollection, so rows created later get a sub-item for it.
		/// </summary>
		public TreeListView()
		{
			InitializeComponent();
			// The executable name becomes the first argument of the column-width settings calls.
			appName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
			this.SuspendLayout();
			this.DoubleBuffered = true;
			this.ResizeRedraw = true;
			OwnerDraw = true;
			FullRowSelect = true;
			ShowItemToolTips = false;
			HeaderStyle = ColumnHeaderStyle.Clickable;
			View = View.Details;
			SelectableButtonColumn = true;
			ResizeEditFieldsToFitText = true;
			// Some system colours
			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
			GridColor = SystemColors.ButtonShadow;
			TreeColor = Color.Black;
			SelectionBackColor = Color.DodgerBlue;
			SelectionForeColor = Color.White;
			FocusRectangleColor = Color.Black;
			SelectedCellFocusedBackColor = Color.White;
			SelectedCellNotFocusedBackColor = Color.LightSkyBlue;
			SelectedEditableCellBackColor = Color.White;
			DropHighlightBackBrush = Color.MistyRose;
			ShowToolTips = true;
			//
			stringFormat = new StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			stringFormat.Alignment = StringAlignment.Near;
			TextFont = new Font("Microsoft Sans Serif", 8.25f,
					 FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.ResumeLayout();

			// The editors copy textFont here, so this must come after TextFont is set.
			InitializeInPlaceEditors();

			// The ButtonColumn is required for spaceing. After creating the 
			// initial columns, call Node.NewColumns() before adding any nodes.
			Columns.Add("", buttonColumnWidth);

			nodes = new NodeCollection(this, null);
			Version osVersion = Environment.OSVersion.Version;
			// Major version below 6 selects the XP text adjustment in OnDrawSubItem.
			bWindowsXP = osVersion.Major < 6;
			// The mouse wheel is routed to OnMouseMove, so the hover highlight and tooltip follow
			// the row that scrolls under the pointer.
			MouseWheel += new MouseEventHandler(OnMouseWheel);
		}
		/// <summary>
		/// Also clears bEndedEditing, so after a message has been shown, the next OnMouseClick is
		/// free to clear the status bar again.
		/// </summary>
		protected void StatusBarMessage(string sMessage, bool bError)
		{
			if (StatusBarMessageMethod != null)
				StatusBarMessageMethod(sMessage, bError);
			bEndedEditing = false;
		}
		/// <summary>
		/// Forwards to BugHandlerMethod with a null message when a handler is set.
		/// </summary>
		protected void Bug()
		{
			if (BugHandlerMethod != null)
				BugHandlerMethod(null);
		}
		protected void Bug(string sMessage)
		{
			if (BugHandlerMethod != null)
				BugHandlerMethod(sMessage);
		}
		/// <summary>
		/// Inspects messages before the base ListView handles them. It hides the tooltip on
		/// destroy, size, scroll and wheel messages. On scroll, size and header drag or resize it
		/// moves focus to the list, which closes any open editor through its LostFocus handler. It
		/// also flags divider double-clicks. Wheel messages are dropped while editing, so the rows
		/// do not move under the editor. Any exception from these steps or from base processing is
		/// discarded.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			try
			{
				int i = msg.Msg;
				switch (i)
				{
					case WM_DESTROY:
						HideTooltip();
						break;
					case WM_SIZE: // Window size
					case WM_HSCROLL: // Horizontal scroll
					case WM_VSCROLL: // Vertical scroll
						HideTooltipKeepSubItem();
						Focus();
						break;
					case WM_NOTIFY:
						// For WM_NOTIFY, lParam points to an NMHDR header; only its code field is
						// read.
						i = ((NMHDR)Marshal.PtrToStructure(msg.LParam, typeof(NMHDR))).code;
						switch (i)
						{
							case HDN_BEGINDRAG: // Start column drag
							case HDN_ITEMCHANGINGA: // Start column resize
							case HDN_ITEMCHANGINGW:
								Focus();
								break;
							case HDN_DIVIDERDBLCLICKA:
							case HDN_DIVIDERDBLCLICKW:
								bDividerDoubleClick = true;
								Focus();
								break;
						}
						break;
					case WM_MOUSEWHEEL:
						HideTooltipKeepSubItem();
						if (IsEditing())
							return;
						break;
				}
				base.WndProc(ref msg);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Writes every width, column 0 included, as one comma-separated string such as
		/// "30,150,80". The key is the control's Name, so a control without a name saves nothing.
		/// </summary>
		protected void SaveColumnWidths()
		{
			if (string.IsNullOrEmpty(this.Name))
				return;
			StringBuilder sb = new StringBuilder(32);
			foreach (ColumnHeader col in Columns)
			{
				sb.Append(col.Width.ToString());
				if (col.Index < Columns.Count - 1)
					sb.Append(',');
			}
			LanverexLib.WriteSettingsString(appName, "Columns", Name, sb.ToString());
		}
		/// <summary>
		/// The stored list is used only when it has exactly one entry per current column. Column 0
		/// is reset to its fixed width instead of being read. Other entries are applied only when
		/// they lie in 0..999. Parsing stops at the first entry that is not an integer, and columns
		/// already set keep their new widths.
		/// </summary>
		protected void RestoreColumnWidths()
		{
			string str = LanverexLib.ReadSettingsString(appName, "Columns", Name);
			if (string.IsNullOrEmpty(str))
				return;
			string[] sw = str.Split(',');
			if (sw.Length != Columns.Count)
				return;
			Columns[0].Width = bNoButtonColumn ? 0 : buttonColumnWidth;
			for (int i = 1; i < sw.Length; i++)
			{
				int w;
				if (!int.TryParse(sw[i], out w))
					return;
				if (w >= 0 && w < 1000)
					Columns[i].Width = w;
			}
		}
		/// <summary>
		/// Runs while a divider is being dragged. Setting NewWidth together with Cancel holds the
		/// column at NewWidth. Column 0 stays at its fixed width, a fixed column stays at MinWidth,
		/// and other columns are clamped to their limits. In tree mode column 1 cannot go below 100
		/// pixels.
		/// </summary>
		void OnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
		{
			if (e.ColumnIndex == 0)
			{
				Cursor = System.Windows.Forms.Cursors.Default;
				e.NewWidth = bNoButtonColumn ? 0 : buttonColumnWidth;
				e.Cancel = true;
				return;
			}
			if (columnProperties != null && e.ColumnIndex < columnProperties.Count)
			{
				ColumnProperties cp = columnProperties[e.ColumnIndex];
				if (cp != null)
				{
					if (cp.bFixedWidth)
					{
						Cursor = System.Windows.Forms.Cursors.Default;
						e.NewWidth = cp.MinWidth;
						e.Cancel = true;
						return;
					}
					if (cp.MinWidth >= 0 && e.NewWidth < cp.MinWidth)
					{
						e.NewWidth = cp.MinWidth;
						e.Cancel = true;
						return;
					}
					if (cp.MaxWidth > 0 && e.NewWidth > cp.MaxWidth)
					{
						e.NewWidth = cp.MaxWidth;
						e.Cancel = true;
						return;
					}
				}
			}
			// The TreeList the button box remains visible if the TreeView is empty
			if (!ListMode && e.ColumnIndex == 1 && e.NewWidth < 100)
			{
				e.NewWidth = 100;
				e.Cancel = true;
				return;
			}
		}
		/// <summary>
		/// Applies the same rules after any width change, including ones not made by dragging.
		/// After a divider double-click it instead measures every node's cell in that column
		/// through IterateNodes and sets the width to the largest result; if nothing was measured,
		/// the width is left as it is.
		/// </summary>
		void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			if (bInOnColumnWidthChanged)
				return;
			bInOnColumnWidthChanged = true;
			if (bDividerDoubleClick)
			{
				bDividerDoubleClick = false;
				// Holds the column index and a Graphics object for the measuring callback; the
				// Graphics is disposed once the walk ends.
				colWidthChangedCBData = new ColWidthChangedCBData(this, e.ColumnIndex);
				IterateNodes(ColWidthChangedCBMethod);
				if (colWidthChangedCBData.MaxWidth > 0)
					Columns[e.ColumnIndex].Width = colWidthChangedCBData.MaxWidth;
				colWidthChangedCBData.Dispose();
			}
			else if (e.ColumnIndex == 0)
			{
				int w = bNoButtonColumn ? 0 : buttonColumnWidth;
				Columns[e.ColumnIndex].Width = w;
			}
			else if (columnProperties != null && e.ColumnIndex < columnProperties.Count
				&& columnProperties[e.ColumnIndex] != null)
			{
				ColumnProperties cp = columnProperties[e.ColumnIndex];
				int w = Columns[e.ColumnIndex].Width;
				// && binds tighter than ||, so a fixed column is always reset to MinWidth, and
				// other columns are raised to MinWidth or lowered to MaxWidth.
				if (cp.bFixedWidth || cp.MinWidth >= 0 && w < cp.MinWidth)
					Columns[e.ColumnIndex].Width = cp.MinWidth;
				else if (cp.MaxWidth > 0 && w > cp.MaxWidth)
					Columns[e.ColumnIndex].Width = cp.MaxWidth;
			}
			bInOnColumnWidthChanged = false;
		}
		/// <summary>
		/// Column 0 can neither be dragged elsewhere nor have another column dropped into its
		/// place.
		/// </summary>
		void OnColumnReordered(object sender, ColumnReorderedEventArgs e)
		{
			if (e.OldDisplayIndex == 0 || e.NewDisplayIndex == 0)
				e.Cancel = true;
		}
		/// <summary>
		/// Pads columnProperties with nulls up to columnIndex. For a fixed column a negative
		/// minWidth takes the column's current width, e.g. fixed with -1 on a 120-pixel column
		/// stores 120. An index past the last column reports Bug() and stores nothing.
		/// </summary>
		public void SetColumnProperties(int columnIndex, bool bFixedWidth, int minWidth, int maxWidth)
		{
			if (columnIndex >= Columns.Count)
			{
				Bug();
				return;
			}
			ColumnProperties cp = new ColumnProperties();
			cp.bFixedWidth = bFixedWidth;
			if (bFixedWidth && minWidth < 0)
				minWidth = Columns[columnIndex].Width;
			cp.MinWidth = minWidth;
			cp.MaxWidth = maxWidth;
			if (columnProperties == null)
				columnProperties = new List<ColumnProperties>();
			for (int i = columnProperties.Count; i <= columnIndex; i++)
				columnProperties.Add(null);
			columnProperties[columnIndex] = cp;
		}
		/// <summary>
		/// State for one auto-size pass: the column being measured, a Graphics from the view for
		/// MeasureString, and the widest width found so far. Dispose releases the Graphics, and the
		/// finalizer calls Dispose as well.
		/// </summary>
		class ColWidthChangedCBData
		{
			int maxWidth;
			Graphics g;
			int columnIndex;

			public int MaxWidth
			{
				get { return maxWidth; }
				set { maxWidth = value; }
			}
			public int ColumnIndex
			{
				get { return columnIndex; }
			}
			public Graphics G
			{
				get { return g; }
			}

			public ColWidthChangedCBData(TreeListView view, int columnIndex)
			{
				maxWidth = 0;
				this.columnIndex = columnIndex;
				g = view.CreateGraphics();
			}
			~ColWidthChangedCBData()
			{
				Dispose();
			}
			public void Dispose()
			{
				g.Dispose();
			}
		}
		ColWidthChangedCBData colWidthChangedCBData;
		/// <summary>
		/// IterateNodes callback for auto-sizing; it returns true every time, so every node is
		/// visited. An image cell counts as image width + 8. A text cell counts as indent + text
		/// width + 8, and the indent applies only to column 1 in tree mode. E.g. a level-1 node
		/// whose text measures 60 gives 8 + 12 + 20 + 60 + 8 = 108.
		/// </summary>
		bool ColWidthChangedCBMethod(Node node)
		{
			if (node == null || node.Cells == null || node.Cells.Count == 0)
				return true;
			// A node with fewer cells than columns has its last cell spread over the remaining
			// columns, so it is skipped for that last cell's column and every column after it.
			if (node.Cells.Count < Columns.Count
				&& colWidthChangedCBData.ColumnIndex >= node.Cells.Count - 1)
				return true;
			int w = 0;
			if (!ListMode && colWidthChangedCBData.ColumnIndex == 1)
				w = offsetA + offsetB * node.NestingLevel + offsetC;
			int W = 0;
			Node.Cell cell = node.Cells[colWidthChangedCBData.ColumnIndex];
			if (cell.ImageIndex >= 0)
			{
				if (CellImageList != null && cell.ImageIndex < CellImageList.Images.Count)
					W = CellImageList.Images[cell.ImageIndex].Width;
				W += 8;
			}
			else
			{
				string s = node.Cells[colWidthChangedCBData.ColumnIndex].Text;
				if (s != null && s.Length > 0)
				{
					// Font precedence matches the drawing code, cell then node, except that the
					// final fallback here is the control's Font, not TextFont.
					Font ft;
					if (cell.Font != null)
						ft = cell.Font;
					else if (node.Font != null)
						ft = node.Font;
					else
						ft = node.OwnerView.Font;
					SizeF size = colWidthChangedCBData.G.MeasureString(s, ft);
					W = w + (int)size.Width;
					W += 8;
				}
			}
			if (W > colWidthChangedCBData.MaxWidth)
				colWidthChangedCBData.MaxWidth = W;
			return true;
		}
		protected void OnDrawColumnHeader(object sender,
							DrawListViewColumnHeaderEventArgs e)
		{
			// Headers keep the system's own drawing.
			e.DrawDefault = true;
		}
		/// <summary>
		/// Draws only the grid line along the bottom of the row; cell contents come from
		/// OnDrawSubItem.
		/// </summary>
		protected void OnDrawItem(object sender,
				DrawListViewItemEventArgs e)
		{
			int y = e.Bounds.Y + e.Bounds.Height - 1;
			e.Graphics.DrawLine(gridPen, e.Bounds.X, y,
				e.Bounds.X + e.Bounds.Width, y);
		}
		/// <summary>
		/// Paints one cell. Column 0 goes to DrawButton. Other columns choose a foreground and a
		/// background brush: drop highlight first, then selection and focus state, then the cell's,
		/// the node's and the view's own brush. The cell is filled, then an optional image, check
		/// box or button is drawn, then the text and the right grid line. In the focused row the
		/// focus rectangle and a focused-only button are added. Tree lines are drawn last, in
		/// column 1.
		/// </summary>
		void OnDrawSubItem(object sender,
				DrawListViewSubItemEventArgs e)
		{
			Node node = e.Item.Tag as Node;
			if (node == null)
				return;
			if (e.ColumnIndex == 0)
			{
				DrawButton(sender, e);
				return;
			}
			if (node.Cells == null)
				return; // indicates a removed node?
			// A node's last cell spans to the right edge of the row, covering any columns it has
			// no cells for.
			bool bLastCell = e.ColumnIndex == (node.Cells.Count - 1);
			// Columns past the node's last cell repaint that last cell instead, so the spanning
			// area is drawn whichever column the system asks for.
			if (e.ColumnIndex >= node.Cells.Count)
			{
				int i = node.Cells.Count - 1;
				DrawListViewSubItemEventArgs e2 = new DrawListViewSubItemEventArgs(e.Graphics, e.Item.Bounds, e.Item, e.Item.SubItems[i], e.ItemIndex, i, e.Header, e.ItemState);
				OnDrawSubItem(sender, e2);
				return;
			}
			if (e.ColumnIndex < node.Cells.Count)
			{
				Node.Cell cell = node.Cells[e.ColumnIndex];
				bool bSelectedCell = e.ColumnIndex == SelectedCellIndex;
				bool bEditableCell = cell.Editor != Editor.None;
				Brush foreBrush = null;
				// Only the focused, editable, selected cell of a selected row in a focused list
				// keeps its own foreground. The other cells of a selected row use the selection
				// colour, or the view's normal colour when the list is not focused.
				if (e.Item.Selected)
				{
					if (Focused)
					{
						if (bSelectedCell && bEditableCell && e.Item.Focused)
						{
							foreBrush = cell.ForeBrush;
						}
						else
						{
							foreBrush = node.OwnerView.selectionForeBrush;
						}
					}
					else
					{
						foreBrush = node.OwnerView.foreBrush;
					}
				}
				else if (cell.ForeBrush != null)
					foreBrush = cell.ForeBrush;
				else if (node.ForeBrush != null)
					foreBrush = node.ForeBrush;
				if (foreBrush == null)
					foreBrush = node.OwnerView.foreBrush;
				// When the focused editable cell is in column 1, the indent area keeps the
				// selection colour, and only the part from the text onwards takes the
				// editable-cell background.
				bool bNormalEditableCell = false;
				Brush backBrush;
				if (cell == dropHighlightCell)
				{
					backBrush = node.OwnerView.dropHighlightBackBrush;
				}
				else if (e.Item.Selected)
				{
					if (Focused)
					{
						if (bSelectedCell && bEditableCell && e.Item.Focused)
						{
							backBrush = node.OwnerView.selectedEditableCellBackBrush;
							if (e.ColumnIndex == 1)
								bNormalEditableCell = true;
						}
						else
						{
							backBrush = node.OwnerView.selectionBackBrush;
						}
					}
					else
					{
						backBrush = node.OwnerView.selectedCellNotFocusedBackBrush;
					}
				}
				else if (cell.BackBrush != null)
					backBrush = cell.BackBrush;
				else if (node.BackBrush != null)
					backBrush = node.BackBrush;
				else
					backBrush = node.OwnerView.backBrush;
				int iOffset = 0;
				// The indent is also computed in list mode, where all the offsets are 0.
				if (e.ColumnIndex == 1)
					iOffset = offsetA + offsetB * node.NestingLevel + offsetC;
				Rectangle rect;
				rect = new Rectangle(
									e.SubItem.Bounds.X + 1,
									e.SubItem.Bounds.Y,
									e.SubItem.Bounds.Width - 1,
									e.SubItem.Bounds.Height - 1);
				// The last cell's background runs from its own left edge to the row's right edge.
				if (bLastCell)
					rect.Width = e.Item.Bounds.Width - rect.X;
				if (bNormalEditableCell)
				{
					e.Graphics.FillRectangle(node.OwnerView.selectionBackBrush, rect);
					rect.X += iOffset + 2;
					rect.Width -= iOffset + 2;
				}
				e.Graphics.FillRectangle(backBrush, rect);
				// The image is drawn only for a valid index into CellImageList. iOffset then grows
				// by 2 plus the image width, so the text starts after the image.
				if (cell.ImageIndex >= 0 && CellImageList != null
					&& cell.ImageIndex < CellImageList.Images.Count)
				{
					iOffset += 2;
					CellImageList.Draw(e.Graphics, e.SubItem.Bounds.X + iOffset,
						e.SubItem.Bounds.Y, cell.ImageIndex);
					iOffset += CellImageList.ImageSize.Width;
				}
				if (cell.Text != null)
				{
					Rectangle textBounds;
					// Text is inset 3 pixels from the left and 2 from the top; for the last cell
					// it runs to the row's right edge.
					if (bLastCell)
					{
						int iWidth = e.Item.Bounds.Width - e.SubItem.Bounds.X - 3;
						textBounds = new Rectangle(
									e.SubItem.Bounds.X + 3,
									e.SubItem.Bounds.Y + 2,
									iWidth,
									e.SubItem.Bounds.Height - 2);
					}
					else
					{
						textBounds = new Rectangle(
									e.SubItem.Bounds.X + 3,
									e.SubItem.Bounds.Y + 2,
									e.SubItem.Bounds.Width - 3,
									e.SubItem.Bounds.Height - 2);
					}
					textBounds.X += iOffset;
					textBounds.Width -= iOffset;
					bool bButtonText = false;
					if (cell.ButtBox != null)
					{
						Rectangle r = GetButtBoxRectangle(node, cell, e.SubItem.Bounds);
						bButtonText = cell.ButtBox.Type == Node.ButtBox.ButtBoxType.Button
							&& cell.ButtBox.ShowAlways;
						// A check box is drawn hot while the pointer is inside its box. The text
						// area loses the box width and, when the box is on the left, also starts
						// after it.
						if (cell.ButtBox.Type == Node.ButtBox.ButtBoxType.CheckBox)
						{
							Point ptMouse = PointToClient(Control.MousePosition);
							System.Windows.Forms.VisualStyles.CheckBoxState state;
							if (cell.ButtBox.Enabled)
							{
								if (r.Contains(ptMouse))
									state = cell.ButtBox.Checked
										? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedHot
										: System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedHot;
								else
									state = cell.ButtBox.Checked
										? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal
										: System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
							}
							else
								state = cell.ButtBox.Checked
									? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled
									: System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled;
							// A box on the left sits 4 pixels into its rectangle. A box on the
							// right sits a square of the rectangle's height in from the right
							// edge, plus 2 pixels.
							int x = cell.ButtBox.Left
								? r.X + 4
								: r.X + r.Width - r.Height + 2;
							Point p = new Point(x, r.Y + 2);
							if (cell.ButtBox.Left)
								textBounds.X += r.Width;
							textBounds.Width -= r.Width;
							CheckBoxRenderer.DrawCheckBox(e.Graphics, p, state);
						}
						else if (bButtonText)
						{
							System.Windows.Forms.VisualStyles.PushButtonState state;
							if (cell.ButtBox.Checked)
								state = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
							else if (cell.ButtBox.Enabled)
							{
								Point ptMouse = PointToClient(Control.MousePosition);
								Rectangle r2 = r;
								// The hot-state test uses the button rectangle shrunk by 2 pixels
								// on each side and 3 pixels on the top and bottom.
								r2.Inflate(-2, -3);
								state = r2.Contains(ptMouse)
									? System.Windows.Forms.VisualStyles.PushButtonState.Hot
									: System.Windows.Forms.VisualStyles.PushButtonState.Normal;
							}
							else
								state = System.Windows.Forms.VisualStyles.PushButtonState.Disabled;
							r.X += 1;
							r.Width -= 2;
							r.Height -= 2;
							string s = (cell.ButtBox.FillCell && !string.IsNullOrEmpty(cell.Text))
								? cell.Text : "...";
							ButtonRenderer.DrawButton(e.Graphics, r, s, TextFont, false, state);
						}
					}
					if (bWindowsXP)
						textBounds.Y -= 1;	// Bug in XP! 
					// Text is not drawn when a button already shows it. Font precedence is cell,
					// then node, then TextFont.
					if (!bButtonText)
					{
						Font ft;
						if (cell.Font != null)
							ft = cell.Font;
						else if (node.Font != null)
							ft = node.Font;
						else
							ft = TextFont;
						e.Graphics.DrawString(cell.Text, ft,
										foreBrush, textBounds, node.OwnerView.stringFormat);
					}
				}
				// The vertical grid line sits at the cell's right edge, or at the row's right edge
				// for the last cell.
				if (!bLastCell)
				{
					int x2 = e.SubItem.Bounds.X + e.SubItem.Bounds.Width;
					e.Graphics.DrawLine(gridPen, x2, e.SubItem.Bounds.Y,
						x2, e.SubItem.Bounds.Y + e.SubItem.Bounds.Height - 1);
				}
				else
				{
					int x2 = e.Item.Bounds.X + e.Item.Bounds.Width;
					e.Graphics.DrawLine(gridPen, x2, e.Item.Bounds.Y,
						x2, e.Item.Bounds.Y + e.Item.Bounds.Height - 1);
				}
			}
			// The focus rectangle is drawn while painting the selected column and each column to
			// its right, and it is left out while an editor is open.
			if (e.Item.Focused && e.ColumnIndex >= SelectedCellIndex)
			{
				Rectangle rect = GetFocusRectangle();
				if (!IsEditing())
				{
					// Without a button column, column 1 begins at the row's left edge, and the
					// rectangle is inset by one pixel there.
					if (bNoButtonColumn && e.ColumnIndex == 1)
					{
						rect.X += 1;
						rect.Width -= 1;
					}
					e.Graphics.DrawRectangle(node.OwnerView.focusRectanglePen, rect);
				}
				if (e.ColumnIndex == SelectedCellIndex)
				{
					// A button without ShowAlways appears only on the selected cell of the focused
					// row, placed inside the focus rectangle.
					Node.Cell cell = node.Cells[e.ColumnIndex];
					if (cell != null && cell.ButtBox != null
						&& cell.ButtBox.Type == Node.ButtBox.ButtBoxType.Button
						&& !cell.ButtBox.ShowAlways)
					{
						Rectangle r = GetFocusedButtBoxRectangle();
						Point ptMouse = PointToClient(Control.MousePosition);
						System.Windows.Forms.VisualStyles.PushButtonState state;
						if (cell.ButtBox.Checked)
							state = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
						else if (cell.ButtBox.Enabled)
							state = r.Contains(ptMouse)
								? System.Windows.Forms.VisualStyles.PushButtonState.Hot
								: System.Windows.Forms.VisualStyles.PushButtonState.Normal;
						else
							state = System.Windows.Forms.VisualStyles.PushButtonState.Disabled;
						string s = (cell.ButtBox.FillCell && !string.IsNullOrEmpty(cell.Text))
							? cell.Text : "...";
						ButtonRenderer.DrawButton(e.Graphics, r, s, textFont, false, state);
					}
				}
			}
			// Tree lines are drawn after the cell background and text, so the fill does not cover
			// them.
			if (!bListMode && e.ColumnIndex == 1)
				DrawTree(e.Graphics, e.SubItem.Bounds, node);
		}
		/// <summary>
		/// Paints column 0. On hover it uses a flat fill. Otherwise it uses a vertical gradient
		/// from white to the selection colour for selected rows, or to light grey. The first image
		/// of imageList1 marks the focused row, and grid lines are drawn at both edges.
		/// </summary>
		protected void DrawButton(object sender,
				DrawListViewSubItemEventArgs e)
		{
			bool bMouseOver = subItemUnderMouse != null && e.Item.SubItems[0] == subItemUnderMouse;
			Rectangle r = e.Item.Bounds;
			if (bMouseOver)
			{
				Rectangle rect = new Rectangle(
								r.X, r.Y, buttonColumnWidth, r.Height - 1);
				e.Graphics.FillRectangle(selectedCellNotFocusedBackBrush, rect);
			}
			else
			{
				Rectangle rect = new Rectangle(
								r.X, r.Y + 1, buttonColumnWidth, r.Height - 2);
				Color c2;
				if (e.Item.Selected)
					c2 = SelectionBackColor;
				else
					c2 = Color.LightGray;
				System.Drawing.Drawing2D.LinearGradientBrush br
					= new System.Drawing.Drawing2D.LinearGradientBrush(
					rect, Color.White, c2,
					System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				e.Graphics.FillRectangle(br, rect);
				br.Dispose();
			}
			if (e.Item.Focused && imageList1.Images.Count > 0)
				imageList1.Draw(e.Graphics, new Point(r.X + 3, r.Y + 1), 0);
			e.Graphics.DrawLine(gridPen, r.X, r.Y,
				r.X, r.Y + r.Height - 1);
			int iX = r.X + buttonColumnWidth;
			e.Graphics.DrawLine(gridPen, iX, r.Y,
				iX, r.Y + r.Height - 1);
		}
		/// <summary>
		/// Draws the connector lines for one row in column 1. iX is the left edge of the plus/minus
		/// image and iX2 is the vertical line through its centre, e.g. at level 1, iX = X + 8 + 12
		/// = X + 20 and iX2 = X + 24. Each deeper level moves right by offsetB. Each ancestor that
		/// is not a last child adds a vertical pass-through line, offsetB further left per level.
		/// </summary>
		protected void DrawTree(Graphics g, Rectangle r, Node node)
		{
			int iX = r.X + offsetA + offsetB * node.NestingLevel;
			int iY = r.Y + r.Height / 2 - halfButtonSize;
			int iX2 = iX + halfButtonSize;
			int iMidY = r.Y + r.Height / 2;
			bool bHasChildren = node.ChildNodes != null && node.ChildNodes.Count > 0;
			if (node.Expandable)
			{
				g.DrawImage(node.Expanded ? bmButtonMinus : bmButtonPlus,
					new Point(iX, iY));
				// There is no line above the very first row of the list, and no line below a last
				// child.
				if (node.Item.Index != 0)
					g.DrawLine(treePen, iX2, r.Y,
						iX2, iY - 1);
				if (!node.LastChild)
					g.DrawLine(treePen, iX2, iY + buttonSize,
						iX2, r.Y + r.Height);
				if (bHasChildren)
				{
					g.DrawLine(treePen,
						iX2 + halfButtonSize, iMidY,
						iX2 + offsetB, iMidY);
					// The line down from an expanded node is offsetB to the right of iX2, which is
					// where its children's iX2 falls at the next nesting level.
					if (node.Expanded)
					{
						int iX3 = iX2 + offsetB;
						g.DrawLine(treePen, iX3, iMidY,
							iX3, r.Y + r.Height);
					}
				}
			}
			else
			{
				if (node.Item.Index == 0)
				{
					if (!node.LastChild)
						g.DrawLine(treePen, iX2, iMidY,
							iX2, r.Y + r.Height);
				}
				else
				{
					// A leaf that is a last child has its vertical line end at mid-height, forming
					// an L shape with the horizontal branch.
					int iBot = node.LastChild ? iMidY : r.Y + r.Height;
					g.DrawLine(treePen, iX2, r.Y,
						iX2, iBot);
				}
				g.DrawLine(treePen, iX2, iMidY,
					iX2 + offsetB, iMidY);
			}
			// iX4 starts at the parent's vertical line and steps left one level per ancestor.
			int iX4 = iX2 - offsetB;
			for (Node node2 = node.ParentNode;
				node2 != null;
				node2 = node2.ParentNode)
			{
				if (!node2.LastChild)
					g.DrawLine(treePen,
						iX4, r.Y,
						iX4, r.Y + r.Height);
				iX4 -= offsetB;
			}
		}
		/// <summary>
		/// Returns the focus outline for the focused row, based on the raw selectedCellIndex. In
		/// column 1 of a tree it starts after the indent. For the node's last cell, or any column
		/// past it, it reaches the row's right edge. When the cell has an image it starts 2 pixels
		/// further left. With no focused row, or a row without a Node, it reports Bug() and returns
		/// an empty rectangle.
		/// </summary>
		protected Rectangle GetFocusRectangle()
		{
			if (FocusedItem == null)
			{
				Bug();
				return new Rectangle(0, 0, 0, 0);
			}
			Node n = FocusedItem.Tag as Node;
			if (n == null)
			{
				Bug();
				return new Rectangle(0, 0, 0, 0);
			}
			int iOffset = 0;
			if (!bListMode && selectedCellIndex == 1)
				iOffset = offsetA + offsetB * n.NestingLevel + offsetC;
			ListViewItem.ListViewSubItem subItem = null;
			if (selectedCellIndex >= n.Cells.Count)
			{
				int i = n.Cells.Count - 1;
				if (n.Cells[i].ImageIndex >= 0 && CellImageList != null)
					iOffset -= 2;
				subItem = FocusedItem.SubItems[i];
				return new Rectangle(
					subItem.Bounds.X + 1 + iOffset,
					subItem.Bounds.Y,
					FocusedItem.Bounds.Width - subItem.Bounds.X - 2 - iOffset,
					subItem.Bounds.Height - 2);
			}
			else
			{
				if (n.Cells[selectedCellIndex].ImageIndex >= 0 && CellImageList != null)
					iOffset -= 2;
				subItem = FocusedItem.SubItems[selectedCellIndex];
				int w = subItem.Bounds.Width;
				if (selectedCellIndex == n.Cells.Count - 1)
					w = FocusedItem.Bounds.Width - subItem.Bounds.X;
				return new Rectangle(
					subItem.Bounds.X + 1 + iOffset,
					subItem.Bounds.Y,
					w - 2 - iOffset,
					subItem.Bounds.Height - 2);
			}
		}
		/// <summary>
		/// Same as the two-argument overload, using the focused row's node and the raw
		/// selectedCellIndex.
		/// </summary>
		protected Rectangle GetEditRectangle()
		{
			if (FocusedItem == null)
			{
				Bug();
				return new Rectangle(0, 0, 0, 0);
			}
			Node n = FocusedItem.Tag as Node;
			if (n == null)
			{
				Bug();
				return new Rectangle(0, 0, 0, 0);
			}
			return GetEditRectangle(n, selectedCellIndex);
		}
		/// <summary>
		/// Returns the area where the editor goes, and where the text sits. The node must currently
		/// have a row. In column 1 it starts after the indent plus 1 pixel; in other columns it
		/// starts 1 pixel in. A cell image moves it right by the image width plus 2. The node's
		/// last cell reaches the row's right edge. E.g. a level-0 cell in column 1 at X 30 starts
		/// at 30 + 8 + 20 + 1 = 59.
		/// </summary>
		public Rectangle GetEditRectangle(Node node, int cellIndex)
		{
			ListViewItem item = node.Item;
			ListViewItem.ListViewSubItem subItem = null;
			int iOffset = 1;
			if (cellIndex == 1)
				iOffset = offsetA + offsetB * node.NestingLevel + offsetC + 1;
			// A column past the node's cells is measured on the last cell's sub-item and spans to
			// the row's edge. The ButtBox narrowing below is not applied on this path.
			if (cellIndex >= node.Cells.Count)
			{
				int i = node.Cells.Count - 1;
				if (node.Cells[i].ImageIndex >= 0 && CellImageList != null)
					iOffset += CellImageList.ImageSize.Width + 2;
				subItem = item.SubItems[i];
				return new Rectangle(
					subItem.Bounds.X + iOffset,
					subItem.Bounds.Y - 1,
					item.Bounds.Width - subItem.Bounds.X - iOffset + 1,
					subItem.Bounds.Height);
			}
			Node.Cell cell = node.Cells[cellIndex];
			if (cell.ImageIndex >= 0 && CellImageList != null)
				iOffset += CellImageList.ImageSize.Width + 2;
			subItem = item.SubItems[cellIndex];
			int w = subItem.Bounds.Width;
			if (cellIndex == node.Cells.Count - 1)
				w = item.Bounds.Width - subItem.Bounds.X;
			Rectangle r = new Rectangle(
				subItem.Bounds.X + iOffset,
				subItem.Bounds.Y - 1,
				w - iOffset + 1,
				subItem.Bounds.Height);
			// A button or check box takes a square of the row height plus 1 pixel. The square
			// comes off the right of the area, or off the left for a check box with Left set.
			if (cell.ButtBox != null)
			{
				int w2 = r.Height + 1;
				if (cell.ButtBox.Type == Node.ButtBox.ButtBoxType.Button)
					r.Width -= w2;
				else if (cell.ButtBox.Type == Node.ButtBox.ButtBoxType.CheckBox)
				{
					if (cell.ButtBox.Left)
						r.X += w2;
					r.Width -= w2;
				}
			}
			return r;
		}
		/// <summary>
		/// Finds the ButtBox area inside the focus rectangle of the focused row. An empty focus
		/// rectangle is returned as it is. If the selected cell has no ButtBox, Bug() is reported
		/// and the focus rectangle is returned.
		/// </summary>
		protected Rectangle GetFocusedButtBoxRectangle()
		{
			Rectangle r = GetFocusRectangle();
			if (r.Width == 0)
				return r;
			Node node = FocusedItem.Tag as Node;
			if (node == null || node.Cells == null || selectedCellIndex >= node.Cells.Count)
			{
				Bug();
				return r;
			}
			Node.Cell cell = node.Cells[selectedCellIndex];
			if (cell.ButtBox == null)
			{
				Bug();
				return r;
			}
			r = GetButtBoxRectangle(node, cell, r);
			return r;
		}
		/// <summary>
		/// Turns a cell rectangle into the clickable box. FillCell grows it by 2 pixels on the top
		/// and left and by 3 on the right and bottom. Otherwise the box is a square of the
		/// rectangle's height at the right edge. With Left set it starts after the column-1 indent
		/// and any image. E.g. a right-hand button in a rectangle at X 100, width 80, height 18
		/// becomes X 162, one pixel lower, 18 by 17.
		/// </summary>
		protected Rectangle GetButtBoxRectangle(Node node, Node.Cell cell, Rectangle r)
		{
			Node.ButtBox bb = cell.ButtBox;
			if (bb.FillCell)
			{
				r.X -= 2;
				r.Y -= 2;
				r.Width += 5;
				r.Height += 5;
				return r;
			}
			if (bb.Left)
			{
				int iOffset = 0;
				if (cell.Index == 1 && bb.Left)
					iOffset = offsetA + offsetB * node.NestingLevel + offsetC;
				if (cell.ImageIndex >= 0 && CellImageList != null
					&& cell.ImageIndex < CellImageList.Images.Count)
				{
					iOffset += 2;
					iOffset += CellImageList.ImageSize.Width;
				}
				r.X += iOffset;
			}
			if (bb.Type == Node.ButtBox.ButtBoxType.Button)
			{
				r.Y = r.Y + 1;
				r.X = r.X + r.Width - r.Height;
				r.Width = r.Height;
				r.Height = r.Height - 1;
			}
			else if (bb.Type == Node.ButtBox.ButtBoxType.CheckBox)
			{
				if (bb.Left)
				{
					r.Width = r.Height;
				}
				else
				{
					r.Y = r.Y;
					r.X = r.X + r.Width - r.Height;
					r.Width = r.Height;
					r.Height = r.Height - 1;
				}
			}
			return r;
		}
		/// <summary>
		/// Re-runs the hover logic for the row now under the pointer.
		/// </summary>
		void OnMouseWheel(object sender, MouseEventArgs e)
		{
			OnMouseMove(sender, e);
		}
		/// <summary>
		/// Ignored when the press hit a check box or button. An edit queued by OnMouseDown is
		/// opened with the caret under the pointer. Otherwise an expandable node toggles, unless
		/// the pointer is on its plus/minus image, which OnMouseClick toggles.
		/// </summary>
		void OnDoubleClick(object sender, EventArgs e)
		{
			if (bButtonClicked)
			{
				bButtonClicked = false;
				return;
			}
			if (FocusedItem == null)
				return;
			Node node = (Node)FocusedItem.Tag;
			if (bStartEdit)
			{
				bStartEdit = false;
				BeginEditing(null, PointToClient(Control.MousePosition).X);
				return;
			}
			Point p = PointToClient(Control.MousePosition);
			if (ExpandCollapseButtonClicked(node, p))
				return;
			if (node.Expandable)
				node.Expanded = !node.Expanded;
		}
		/// <summary>
		/// Set by OnMouseDown when the user presses on the editable cell that was already selected
		/// in the focused row. OnMouseClick or OnDoubleClick then opens the editor. OnMouseUp and
		/// OnMouseLeave clear it.
		/// </summary>
		bool bStartEdit = false;
		/// <summary>
		/// Set when a mouse press hits a check box or button, so a following double-click does
		/// nothing more.
		/// </summary>
		bool bButtonClicked = false;
		/// <summary>
		/// Decides what a press does. In column 0 it selects the button column when that is
		/// allowed. A right button only moves the selected cell. An enabled check box toggles and
		/// calls its PressedMethod. An enabled button shows pressed around its PressedMethod. Ctrl
		/// and Shift presses are left to the base multi-select. Otherwise the selected cell moves,
		/// and pressing again on an already selected editable cell queues an edit.
		/// </summary>
		void OnMouseDown(object sender, MouseEventArgs e)
		{
			bButtonClicked = false;
			HideTooltipKeepSubItem();
			ListViewHitTestInfo info = HitTest(e.Location);
			if (info.Item == null || info.SubItem == null)
				return;
			int iSubItemIndex = info.Item.SubItems.IndexOf(info.SubItem);
			if (iSubItemIndex <= 0)
			{
				if (bSelectableButtonColumn)
				{
					selectedCellIndex = 0;
					Invalidate(info.Item.Bounds);
				}
				return;
			}
			Node node = info.Item.Tag as Node;
			if (node == null)
				return;
			// A press past a node's last cell selects that last cell.
			if (iSubItemIndex >= node.Cells.Count)
				iSubItemIndex = node.Cells.Count - 1;
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				selectedCellIndex = iSubItemIndex;
				Invalidate(info.Item.Bounds);
				return;
			}
			Node.Cell cell = node.Cells[iSubItemIndex];
			if (cell != null && cell.ButtBox != null
				&& cell.ButtBox.Enabled
				&& cell.ButtBox.Type == Node.ButtBox.ButtBoxType.CheckBox)
			{
				Rectangle r = GetButtBoxRectangle(node, cell, info.SubItem.Bounds);
				Point p = e.Location;
				if (r.Contains(p))
				{
					bButtonClicked = true;
					cell.ButtBox.Checked = !cell.ButtBox.Checked;
					selectedCellIndex = iSubItemIndex;
					Invalidate(info.Item.Bounds);
					if (cell.ButtBox.PressedMethod != null)
					{
						// PressedMethod may change the checked value through the ref argument, and
						// the result is written back to the box. A non-null return rejects the
						// press: non-empty text goes to the status bar as an error, and an empty
						// string plays the Hand sound.
						object oChecked = cell.ButtBox.Checked;
						string sStatus = cell.ButtBox.PressedMethod(ref oChecked, node.Tag, iSubItemIndex);
						cell.ButtBox.Checked = (bool)oChecked;
						this.Invalidate(r);
						if (sStatus != null)
						{
							if (sStatus.Length > 0)
								StatusBarMessage(sStatus, true);
							else
								System.Media.SystemSounds.Hand.Play();
						}
					}
					return;
				}
			}
			if (cell != null && cell.ButtBox != null
				&& cell.ButtBox.Type == Node.ButtBox.ButtBoxType.Button
				&& cell.ButtBox.Enabled)
			{
				// On the focused row the box is found inside the focus rectangle, matching where
				// OnDrawSubItem draws a focused-only button; on other rows it is found from the
				// sub-item bounds.
				Rectangle r = (info.Item.Focused)
					? GetFocusedButtBoxRectangle()
					: GetButtBoxRectangle(node, cell, info.SubItem.Bounds);
				if (r.Contains(e.Location))
				{
					// A button without ShowAlways reacts only on the selected cell of the focused
					// row, where it is visible.
					if ((info.Item.Focused && iSubItemIndex == SelectedCellIndex)
						|| cell.ButtBox.ShowAlways)
					{
						// Clicking a ShowAlways button on another row first moves the selection
						// and focus to that cell.
						if (cell.ButtBox.ShowAlways)
						{
							ClearSelectedNodes();
							node.Selected = true;
							cell.Focused = true;
						}
						bButtonClicked = true;
						// Checked stays true during the callback so the button paints pressed, and
						// it is reset to false afterwards.
						cell.ButtBox.Checked = true;
						this.Invalidate(r);
						if (cell.ButtBox.PressedMethod != null)
						{
							object oChecked = cell.ButtBox.Checked;
							string sStatus = cell.ButtBox.PressedMethod(ref oChecked, node.Tag, cell.Index);
							if (sStatus != null)
							{
								if (sStatus.Length > 0)
									StatusBarMessage(sStatus, true);
								else
									System.Media.SystemSounds.Hand.Play();
							}
						}
						cell.ButtBox.Checked = false;
						this.Invalidate(r);
					}
					return;
				}
			}
			if ((ModifierKeys & (Keys.Control | Keys.Shift)) != 0)
				return;
			bool bAlreadyEditingThisCell = (selectedCellIndex == iSubItemIndex && info.Item == FocusedItem);
			selectedCellIndex = iSubItemIndex;
			Invalidate(info.Item.Bounds);
			// In column 1 an edit is queued only when the press lies right of the indent and the
			// plus/minus image, e.g. at level 1 with a button column, past X + 8 + 12 + 20 + 30 =
			// X + 70.
			if (iSubItemIndex == 1)
			{
				int iOffset = offsetA + offsetB * node.NestingLevel + offsetC;
				if (!bNoButtonColumn)
					iOffset += buttonColumnWidth;
				// Mouse x has to be to the right of any button and text
				int iX = info.Item.Bounds.X + iOffset;
				if (e.X < iX)
					return;
			}
			if (bAlreadyEditingThisCell && IsEditableItem(info.Item, iSubItemIndex))
				bStartEdit = true;
		}
		/// <summary>
		/// Hit test for the plus/minus image in client coordinates: the position used by DrawTree,
		/// moved right by the button column, grown 3 pixels up and left and 2 pixels down and
		/// right. E.g. a level-0 row at X 0, Y 40, height 17 gives iX 38 and iY 44, so the box is
		/// at 35,41, 14 by 14.
		/// </summary>
		bool ExpandCollapseButtonClicked(Node node, Point location)
		{
			if (!node.Expandable)
				return false;
			ListViewItem item = node.Item;
			int iX = item.Bounds.X + offsetA + offsetB * node.NestingLevel;
			if (!bNoButtonColumn)
				iX += buttonColumnWidth;
			int iY = item.Bounds.Y + item.Bounds.Height / 2 - halfButtonSize;
			Rectangle btn = new Rectangle(iX - 3, iY - 3, buttonSize + 5, buttonSize + 5);
			return btn.Contains(location);
		}
		/// <summary>
		/// A release over empty space reselects the focused row, so the selection does not vanish.
		/// </summary>
		void OnMouseUp(object sender, MouseEventArgs e)
		{
			bStartEdit = false;
			bButtonClicked = false;
			ListViewHitTestInfo info = HitTest(e.Location);
			if (info.Item == null || info.SubItem == null)
				if (FocusedItem != null)
					FocusedItem.Selected = true;
		}
		/// <summary>
		/// Clears the status bar unless the last edit ended on focus loss, so a validation error
		/// from that edit stays visible for one click. A left click on the plus/minus image toggles
		/// the node; otherwise an edit queued by OnMouseDown is opened at the pointer.
		/// </summary>
		void OnMouseClick(object sender, MouseEventArgs e)
		{
			// Don't destroy an edit error
			if (!bEndedEditing)
				StatusBarMessage(null, false);
			bEndedEditing = false;
			ListViewHitTestInfo info = HitTest(e.Location);
			if (info.Item == null || info.SubItem == null)
				return;
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				Node node = (Node)info.Item.Tag;
				if (ExpandCollapseButtonClicked(node, e.Location))
				{
					node.Expanded = !node.Expanded;
					return;
				}
			}
			if (bStartEdit)
			{
				bStartEdit = false;
				BeginEditing(null, e.X);
			}
		}
		/// <summary>
		/// Sub-item under the pointer; DrawButton reads it for the hover fill. Each move repaints
		/// both the old and the new sub-item.
		/// </summary>
		protected ListViewItem.ListViewSubItem subItemUnderMouse = null;
		/// <summary>
		/// Tracks the hovered sub-item and shows a tooltip for it. Outside any row it clears both
		/// the hover and the tooltip. Columns past a node's cells leave the previous hover as it
		/// is.
		/// </summary>
		void OnMouseMove(object sender, MouseEventArgs e)
		{
			ListViewHitTestInfo info = HitTest(e.Location);
			if (subItemUnderMouse != null)
				Invalidate(subItemUnderMouse.Bounds);
			if (info.Item == null || info.SubItem == null)
			{
				subItemUnderMouse = null;
				HideTooltip();
				return;
			}
			int iSubItemIndex = info.Item.SubItems.IndexOf(info.SubItem);
			if (iSubItemIndex < 0)
				return;
			Node node = info.Item.Tag as Node;
			if (node == null || iSubItemIndex >= node.Cells.Count)
				return;
			Invalidate(info.SubItem.Bounds);
			subItemUnderMouse = info.SubItem;
			ShowToolTip(info);
		}
		void OnMouseLeave(object sender, EventArgs e)
		{
			bEndedEditing = false;
			bStartEdit = false;
			HideTooltip();
			if (subItemUnderMouse != null)
				Invalidate(subItemUnderMouse.Bounds);
			subItemUnderMouse = null;
		}
		/// <summary>
		/// Runs before KeyDown. It clears the status message and lets an open editor take its own
		/// keys. Tab and Shift+Tab move the selected cell unless TabExits is set. Return moves
		/// down, Ctrl+Return opens the editor, and Escape cancels an edit. Moves happen only when
		/// EndEditing succeeds, so an edit that fails validation keeps the editor open.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			StatusBarMessage(null, false);
			if (IsEditing())
			{
				if (edControl == edTextBox)
				{
					if (OnTextBoxProcessCmdKey(keyData))
						return true;
				}
				else if (edControl == edComboBox)
				{
					if (OnComboBoxProcessCmdKey(keyData))
						return true;
				}
			}
			switch (keyData)
			{
				case Keys.Tab:
					if (tabExits)
						return false;
					if (EndEditing(true) && FocusedItem != null)
						SelectNextPrevCell(FocusedItem, 1);
					return true;
				case Keys.Shift | Keys.Tab:
					if (tabExits)
						return false;
					if (EndEditing(true) && FocusedItem != null)
						SelectNextPrevCell(FocusedItem, -1);
					return true;
				case Keys.Return:
					if (IsEditing())
					{
						if (EndEditing(true))
							OnKeyDown(this, new KeyEventArgs(Keys.Down));
					}
					else
					{
						OnKeyDown(this, new KeyEventArgs(Keys.Down));
					}
					return true;
				case Keys.Control | Keys.Return:
					if (!IsEditing())
					{
						Node.Cell cell = FocusedCell;
						if (cell != null && cell.Editor != Editor.None)
							BeginEditing(null, -1);
					}
					return true;
				case Keys.Escape:
					if (IsEditing())
						EndEditing(false);
					return true;
				case Keys.PageUp:
				case Keys.PageDown:
					BeginUpdate();
					// The page keys are handled by the base list, with redrawing suspended until
					// the scroll is done.
					bool b = base.ProcessCmdKey(ref msg, keyData);
					EndUpdate();
					return b;
				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
		}
		/// <summary>
		/// Key navigation for the list. Shift or Ctrl with Left or Right collapses or expands the
		/// focused node, or the whole tree when the node has no parent. Ctrl+Up and Ctrl+Down act
		/// as plain Up and Down. Home and End move within the row, and Ctrl+Home and Ctrl+End jump
		/// to the first or last row. Up and Down move focus and replace the selection.
		/// </summary>
		protected void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (FocusedNode == null)
			{
				if (e.Control && e.KeyCode == Keys.Add)
					e.Handled = true; // stop "MiniSpy wasn't handled" BEEP!
				return;
			}
			// Space on a cell without an editor presses its ButtBox only when
			// HandleButtBoxSpaceKey is set; otherwise the key is left unhandled.
			if (e.KeyCode == Keys.Space
				&& FocusedCell.Editor == Editor.None
				&& !e.Control && !e.Alt && !e.Shift)
			{
				if (HandleButtBoxSpaceKey)
				{
					ProcessButtBoxSpaceKey();
					e.Handled = true;
				}
				return;
			}
			if (e.Shift)
			{
				switch (e.KeyCode)
				{
					case Keys.Left: // collapse all
						if (FocusedNode.ParentNode == null)
							CollapseAll();
						else if (FocusedNode.Expandable && FocusedNode.Expanded)
							FocusedNode.Expanded = false;
						e.Handled = true;
						return;
					case Keys.Right: // expand all
						if (FocusedNode.ParentNode == null)
							ExpandAll();

						else if (FocusedNode.Expandable && !FocusedNode.Expanded)
							FocusedNode.Expanded = true;
						e.Handled = true;
						return;
				}
			}
			if (e.Control && !e.Shift && !e.Alt)
			{ // Ctrl + key
				switch (e.KeyCode)
				{
					case Keys.Down:
					case Keys.Up:
						// The keys are reissued without modifiers, so they move like plain Up and
						// Down and clear the other selected rows.
						OnKeyDown(sender, new KeyEventArgs(e.KeyCode));
						e.Handled = true;
						return;
					case Keys.Oemplus:
					case Keys.Add:
						ExpandAll();
						e.Handled = true;
						return;
					case Keys.OemMinus:
					case Keys.Subtract:
						CollapseAll();
						e.Handled = true;
						return;
					case Keys.A:
						if (bSelectAllEnabled)
							SelectAll();
						e.Handled = true;
						return;
					case Keys.Home:
						if (Items.Count > 0)
						{
							BeginUpdate();
							if (!e.Shift)
								ClearSelectedNodes();
							ListViewItem item = Items[0];
							item.Selected = true;
							item.Focused = true;
							item.EnsureVisible();
							EndUpdate();
						}
						e.Handled = true;
						return;
					case Keys.End:
						if (Items.Count > 0)
						{
							int i = Items.Count - 1;
							BeginUpdate();
							if (!e.Shift)
								ClearSelectedNodes();
							ListViewItem item = Items[i];
							item.Selected = true;
							item.Focused = true;
							item.EnsureVisible();
							EndUpdate();
						}
						e.Handled = true;
						return;
					case Keys.Right:
						if (FocusedNode.ParentNode == null)
							ExpandAll();
						else if (FocusedNode.Expandable && !FocusedNode.Expanded)
							FocusedNode.Expanded = true;
						e.Handled = true;
						return;
					case Keys.Left:
						if (FocusedNode.ParentNode == null)
							CollapseAll();
						else if (FocusedNode.Expandable && FocusedNode.Expanded)
							FocusedNode.Expanded = false;
						e.Handled = true;
						return;
					case Keys.Space:
						ProcessButtBoxSpaceKey();
						e.Handled = true;
						return;
				}
			}
			if (!e.Control && !e.Shift && !e.Alt)
			{
				switch (e.KeyCode)
				{
					case Keys.Return: // handled in ProcessCmdKey
						break;
					case Keys.Home:
						// Home goes to column 1, not to the button column.
						selectedCellIndex = 1;
						Invalidate(FocusedItem.Bounds);
						e.Handled = true;
						return;
					case Keys.End:
						if (FocusedNode.Cells.Count > 0)
						{
							selectedCellIndex = FocusedNode.Cells.Count - 1;
							Invalidate(FocusedItem.Bounds);
						}
						e.Handled = true;
						return;
					case Keys.Left:
						SelectNextPrevCell(FocusedItem, -1);
						e.Handled = true;
						return;
					case Keys.Right:
						SelectNextPrevCell(FocusedItem, 1);
						e.Handled = true;
						return;
					case Keys.Down:
						if (FocusedItem.Index < Items.Count - 1)
						{
							ListViewItem item = Items[FocusedItem.Index + 1];
							if (!e.Shift)
								ClearSelectedNodes();
							item.Selected = true;
							item.Focused = true;
							EnsureVisible(item.Index);
						}
						e.Handled = true;
						return;
					case Keys.Up:
						if (FocusedItem.Index > 0)
						{
							ListViewItem item = Items[FocusedItem.Index - 1];
							if (!e.Shift)
								ClearSelectedNodes();
							item.Selected = true;
							item.Focused = true;
							EnsureVisible(item.Index);
						}
						e.Handled = true;
						return;
				}
			}
		}
		/// <summary>
		/// Keyboard counterpart of clicking the focused cell's ButtBox. A button is marked pressed
		/// and repainted at once with Update, so it shows pressed during PressedMethod, and it is
		/// released afterwards. A check box toggles and takes back the value returned through the
		/// ref argument. The callback's returned message is not shown.
		/// </summary>
		protected void ProcessButtBoxSpaceKey()
		{
			if (FocusedNode == null
				|| FocusedCell == null
				|| FocusedCell.ButtBox == null
				|| !FocusedCell.ButtBox.Enabled)
				return;
			switch (FocusedCell.ButtBox.Type)
			{
				case Node.ButtBox.ButtBoxType.Button:
					FocusedCell.ButtBox.Checked = true;
					break;
				case Node.ButtBox.ButtBoxType.CheckBox:
					FocusedCell.ButtBox.Checked = !FocusedCell.ButtBox.Checked;
					break;
				default:
					return;
			}
			this.Invalidate(FocusedCell.OwnerNode.Item.SubItems[FocusedCell.Index].Bounds);
			this.Update();
			if (FocusedCell.ButtBox.PressedMethod != null)
			{
				object chk = FocusedCell.ButtBox.Checked;
				FocusedCell.ButtBox.PressedMethod(ref chk, FocusedNode.Tag, FocusedCell.Index);
				if (FocusedCell.ButtBox.Type == Node.ButtBox.ButtBoxType.CheckBox)
					FocusedCell.ButtBox.Checked = (bool)chk;
			}
			if (FocusedCell.ButtBox.Type == Node.ButtBox.ButtBoxType.Button)
			{
				FocusedCell.ButtBox.Checked = false;
				this.Invalidate(FocusedCell.OwnerNode.Item.SubItems[FocusedCell.Index].Bounds);
			}
		}
		/// <summary>
		/// Moves the selected cell by columnChange (+1 or -1). It wraps to the previous or next row
		/// at the ends of a row and skips zero-width columns. The row may change only once per
		/// call, which bounds the loop. E.g. moving right from the last cell of row 3 lands on the
		/// first selectable column of row 4.
		/// </summary>
		protected void SelectNextPrevCell(ListViewItem item, int columnChange)
		{
			Node node = (Node)item.Tag;
			int iColumn = selectedCellIndex;
			int iNode = item.Index;
			int iMinColumn = bSelectableButtonColumn ? 0 : 1;
			bool bAlreadyChangedLine = false;
			do
			{
				iColumn += columnChange;
				if (iColumn < iMinColumn)
				{
					// On the first row there is no previous row: the selection stays at the
					// minimum column, or nothing moves when that column is hidden.
					if (iNode == 0)
					{
						if (Columns[iMinColumn].Width <= 0)
							return;
						iColumn = iMinColumn;
					}
					else
					{
						if (bAlreadyChangedLine)
							return; // stop possible infinite loop
						bAlreadyChangedLine = true; // ditto
						item = Items[--iNode];
						node = (Node)item.Tag;
						iColumn = node.Cells.Count - 1;
					}
				}
				else if (iColumn >= node.Cells.Count)
				{
					// On the last row the selection stays on the last cell.
					if (iNode == Items.Count - 1)
					{
						iColumn = node.Cells.Count - 1;
						if (iColumn < Columns.Count && Columns[iColumn].Width <= 0)
							return;
					}
					else
					{
						if (bAlreadyChangedLine)
							return; // stop possible infinite loop
						bAlreadyChangedLine = true; // ditto
						if (columnChange < 0)
						{
							if (iNode > 0)
								iNode--;
						}
						else
							iNode++;
						item = Items[iNode];
						node = (Node)item.Tag;
						iColumn = iMinColumn;
					}
				}
				if (iColumn >= Columns.Count)
				{
					Bug();
					return;
				}
			}
			while (Columns[iColumn].Width <= 0); // skip zero width columns
			// When the row does not change, the cell is scrolled into view and the row repainted.
			// Otherwise selection and focus move to the new row.
			selectedCellIndex = iColumn;
			if (iColumn >= node.Cells.Count)
				return;
			if (iNode == FocusedItem.Index)
			{
				EnsureCellVisible(node.Cells[iColumn]);
				Invalidate(FocusedItem.Bounds);
				return;
			}
			FocusedItem.Selected = false;
			item.Selected = true;
			item.Focused = true;
			EnsureVisible(item.Index);
			EnsureCellVisible(node.Cells[iColumn]);
		}
		/// <summary>
		/// Typing on a selected cell opens its editor with the typed character as the start text.
		/// The cell's ValidateMethod may first reject the character or replace it. Backspace, or
		/// Space on a combo box cell, opens the editor empty. A cell without an editor reports an
		/// error. Return and Ctrl or Alt combinations are ignored.
		/// </summary>
		void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			if (IsEditing())
				return;
			if (e.KeyChar == 13) // handled in ProcessCmdKey
				return;
			if ((ModifierKeys & (Keys.Control | Keys.Alt)) != 0)
				return;
			ListViewItem item = FocusedItem;
			if (item == null)
				return;
			int i = SelectedCellIndex;
			if (i < 0)
				return;
			Node node = (Node)item.Tag;
			Node.Cell cell = node.Cells[i];
			if (cell.Editor == Editor.None)
			{
				StatusBarMessage("Error: Field is not editable", true);
				e.Handled = true;
				return;
			}
			if (e.KeyChar == 8
				|| (e.KeyChar == ' ' && cell.Editor == Editor.ComboBox))
			{
				BeginEditing("", -1);
				e.Handled = true;
				return;
			}
			char c = e.KeyChar;
			if (cell.ValidateMethod != null)
			{
				object o = c;
				string s = cell.ValidateMethod(ref o, node.Tag, cell.Index, false);
				if (s != null)
				{
					if (s.Length > 0)
						StatusBarMessage(s, true);
					else
						System.Media.SystemSounds.Hand.Play();
					e.Handled = true;
					return;
				}
				c = (char)o;
			}
			BeginEditing(c.ToString(), -1);
			e.Handled = true;
		}
		/// <summary>
		/// Recursively expands the tree from the first root node, with the wait cursor on and
		/// drawing suspended, then scrolls the previously focused row back into view.
		/// </summary>
		public void ExpandAll()
		{
			if (nodes == null || nodes.Count == 0)
				return;
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			BeginUpdate();
			ListViewItem focusedItem = FocusedItem;
			ExpandNode(nodes[0]);
			if (focusedItem != null)
				EnsureVisible(focusedItem.Index);
			EndUpdate();
			Cursor = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// Keeps the first root expanded and collapses each of its direct children; collapse() also
		/// folds the deeper expanded descendants as it removes their rows.
		/// </summary>
		public void CollapseAll()
		{
			if (nodes == null || nodes.Count == 0)
				return;
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			BeginUpdate();
			Node root = Nodes[0];
			root.Expanded = true;
			if (root.ChildNodes != null)
			{
				for (int i = 0; i < root.ChildNodes.Count; i++)
				{
					Node node = root.ChildNodes[i];
					if (node.Expanded)
						node.Expanded = false;
				}
			}
			EndUpdate();
			Cursor = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// Called from the Node.Expanded setter before the flag changes. It inserts a row for each
		/// direct child right below the node, each with one sub-item per column. A node whose
		/// parent is not expanded has no row to insert under, so that case reports Bug().
		/// </summary>
		public void expand(Node node)
		{
			if (node.ChildNodes == null || node.ChildNodes.Count == 0)
				return;
			if (node.ParentNode != null && !node.ParentNode.Expanded)
			{
				Bug();
				return;
			}
			BeginUpdate();
			int iIndex = node.Item.Index + 1;
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				Node n = node.ChildNodes[i];
				n.Item = Items.Insert(iIndex + i, "");
				n.Item.Tag = n;
				for (int j = 1; j < Columns.Count; j++)
					n.Item.SubItems.Add("");
			}
			// If the insertion left no row selected, the focused row is selected again.
			if (SelectedItems.Count == 0 && FocusedItem != null)
				FocusedItem.Selected = true;
			EndUpdate();
		}
		/// <summary>
		/// Removes the rows of the direct children and sets each child's Item to null. Each
		/// expanded child is collapsed first, so its own rows go before it does.
		/// </summary>
		public void collapse(Node node)
		{
			if (node.ChildNodes == null)
				return;
			BeginUpdate();
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				Node n = node.ChildNodes[i];
				// Collapse child nodes that are removed before they are added!
				if (n.ChildNodes != null && n.Expanded)
					n.Expanded = false;
				Items.Remove(n.Item);
				n.Item = null;
			}
			if (SelectedItems.Count == 0 && FocusedItem != null)
				FocusedItem.Selected = true;
			EndUpdate();
		}
		/// <summary>
		/// Expands the node and, recursively, every expandable descendant.
		/// </summary>
		public void ExpandNode(Node node)
		{
			if (node.Expandable)
			{
				node.Expanded = true;
				for (int i = 0; i < node.ChildNodes.Count; i++)
				{
					Node node2 = node.ChildNodes[i];
					if (node2.Expandable)
						ExpandNode(node2);
				}
			}
		}
		/// <summary>
		/// Expands everything and selects every node's row. Node.Selected also moves focus, so the
		/// previously focused node is selected again at the end to take focus back.
		/// </summary>
		public void SelectAll()
		{
			BeginUpdate();
			Node n = FocusedNode;
			ExpandAll();
			for (int i = 0; i < Nodes.Count; i++)
			{
				selectNodes(Nodes[i]);
			}
			n.Selected = true;
			EndUpdate();
		}
		protected void selectNodes(Node node)
		{
			node.Selected = true;
			if (node.ChildNodes != null)
			{
				for (int i = 0; i < node.ChildNodes.Count; i++)
					selectNodes(node.ChildNodes[i]);
			}
		}
		/// <summary>
		/// Deselects each selected row through its node. It stops with Bug() at a row that has no
		/// Node.
		/// </summary>
		public void ClearSelectedNodes()
		{
			foreach (ListViewItem item in SelectedItems)
			{
				Node node = item.Tag as Node;
				if (node == null)
				{
					Bug();
					return;
				}
				node.Selected = false;
			}
			SelectedItems.Clear();
		}
		public delegate bool IterateCellsCallbackDelegate(Node.Cell cell);
		protected IterateCellsCallbackDelegate IterateCellsCallbackHandler;
		/// <summary>
		/// Walks the tree depth-first from the first root node and calls the callback for every
		/// cell, cell 0 included, of each node with more than one cell. Collapsed nodes are
		/// included. It stops and returns false as soon as the callback returns false, and returns
		/// false when there are no nodes.
		/// </summary>
		public bool IterateCells(IterateCellsCallbackDelegate iterateCellsCallbackHandler)
		{
			bool b = false;
			if (nodes != null && nodes.Count > 0)
			{
				// The callback is kept in a field for the recursive helper and cleared once the
				// walk ends.
				IterateCellsCallbackHandler = iterateCellsCallbackHandler;
				b = iterateCells(nodes[0]);
			}
			IterateCellsCallbackHandler = null;
			return b;
		}
		protected bool iterateCells(Node node)
		{
			if (node.Cells != null && node.Cells.Count > 1)
			{
				for (int i = 0; i < node.Cells.Count; i++)
				{
					if (!IterateCellsCallbackHandler(node.Cells[i]))
						return false;
				}
			}
			if (node.ChildNodes != null)
			{
				for (int i = 0; i < node.ChildNodes.Count; i++)
				{
					if (!iterateCells(node.ChildNodes[i]))
						return false;
				}
			}
			return true;
		}
		public delegate bool IterateNodesCallbackDelegate(Node node);
		protected IterateNodesCallbackDelegate IterateNodesCallbackHandler;
		/// <summary>
		/// Pre-order walk, each node before its children, starting at the first root node.
		/// Collapsed nodes are included. It returns false as soon as the callback does, and true
		/// for an empty tree.
		/// </summary>
		public bool IterateNodes(IterateNodesCallbackDelegate iterateNodesCallbackHandler)
		{
			bool b = true;
			if (nodes != null && nodes.Count > 0)
			{
				IterateNodesCallbackHandler = iterateNodesCallbackHandler;
				b = iterateNodes(nodes[0]);
			}
			IterateNodesCallbackHandler = null;
			return b;
		}
		protected bool iterateNodes(Node node)
		{
			if (!IterateNodesCallbackHandler(node))
				return false;
			if (node.ChildNodes != null)
			{
				for (int i = 0; i < node.ChildNodes.Count; i++)
				{
					if (!iterateNodes(node.ChildNodes[i]))
						return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the next cell in tree order. That is the next cell of the same node, else cell 1
		/// of the first child. Otherwise the walk climbs parents past last children and takes cell
		/// 1 of the next sibling. Collapsed nodes are included. It returns null when the climb
		/// reaches a node without a parent.
		/// </summary>
		public Node.Cell GetNextCell(Node.Cell cell)
		{
			Node n1 = cell.OwnerNode;
			if (cell.Index < n1.Cells.Count - 1)
				return n1.Cells[cell.Index + 1];
			if (n1.ChildNodes != null && n1.ChildNodes.Count > 0)
			{
				n1 = n1.ChildNodes[0];
				if (n1.Cells != null && n1.Cells.Count > 1)
					return n1.Cells[1];
			}
			Node n2;
			Node n3;
			do
			{
				for (n2 = null; (n2 = n1.ParentNode) != null; n1 = n2)
				{
					if (!n1.LastChild)
						break;
				}
				if (n2 == null)
					return null;
				n3 = null;
				NodeCollection nodes = n2.ChildNodes;
				for (int i = 0; i < nodes.Count; i++)
				{
					if (n1 == nodes[i])
					{
						if (n1.LastChild || i == nodes.Count - 1)
						{
							// "Can't happen"
							Bug();
							return null;
						}
						n3 = nodes[i + 1];
						break;
					}
				}
				if (n3 == null)
				{
					// "Can't happen"
					Bug();
					return null;
				}
			}
			while (n3.Cells != null && n3.Cells.Count <= 1);
			return n3.Cells[1];
		}

		// InPlaceEditor stuff

		protected void InitializeInPlaceEditors()
		{
			edTextBox = new EdTextBox();
			edTextBox.Width = 200;
			edTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			edTextBox.ForeColor = Color.Black;
			edTextBox.AllowDrop = true;
			edTextBox.Visible = false;
			edTextBox.Font = textFont;
			// Handles key press.
			edTextBox.KeyPress += new KeyPressEventHandler(OnTextBoxKeyPress);
			Controls.Add(edTextBox);
			// LostFocus event handling.
			edTextBox.LostFocus += new EventHandler(OnEditControlLostFocus);
			//
			edComboBox = new ComboBox();
			edComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			edComboBox.FlatStyle = FlatStyle.Standard;
			edComboBox.Visible = false;
			edComboBox.Font = textFont;
			Controls.Add(edComboBox);
			// LostFocus event handling.
			edComboBox.LostFocus += new EventHandler(OnEditControlLostFocus);
		}
		/// <summary>
		/// Delete is handled here: it removes the selection, or the single character after the
		/// caret, and keeps the caret in place. At the end of the text it does nothing. Ctrl+Z only
		/// beeps. Returning true keeps the key from reaching the list.
		/// </summary>
		protected bool OnTextBoxProcessCmdKey(Keys keyData)
		{
			if (keyData == Keys.Delete)
			{
				int i = edTextBox.SelectionStart;
				if (i < edTextBox.Text.Length)
				{
					int j = edTextBox.SelectionLength;
					if (j < 1)
						j = 1;
					edTextBox.Text = edTextBox.Text.Remove(i, j);
					edTextBox.SelectionStart = i;
				}
				return true;
			}
			if (keyData == (Keys.Control | Keys.Z))
			{
				System.Media.SystemSounds.Beep.Play();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Passes each printable character to ValidateMethod with bModified false, and a non-null
		/// result rejects it. A replacement value from the validator is not used here.
		/// </summary>
		protected void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			StatusBarMessage(null, false);
			if (char.IsControl(e.KeyChar)) // includes backspace
				return;

			if (edCell.ValidateMethod != null)
			{
				object o = e.KeyChar;
				string s = edCell.ValidateMethod(ref o, edNode.Tag, edCell.Index, false);
				if (s != null)
				{
					if (s.Length > 0)
						StatusBarMessage(s, true);
					else
						System.Media.SystemSounds.Hand.Play();
					e.Handled = true;
					return;
				}
			}
		}
		/// <summary>
		/// Space, Ctrl+Space and Ctrl+Return open or close the drop-down instead of reaching the
		/// list.
		/// </summary>
		protected bool OnComboBoxProcessCmdKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Space:
				case Keys.Control | Keys.Return:
				case Keys.Space | Keys.Control:
					edComboBox.DroppedDown = !edComboBox.DroppedDown;
					return true;
			}
			return false;
		}
		/// <summary>
		/// Starts editing the focused cell and text field of the focused item.
		/// sText, if not null, replaces the display text. mouseX is the position of 
		/// the mouse relative to the ListView is the edit is called by a mouse event.
		/// mouseX is used to position the caret in the text field.
		/// </summary>
		public void BeginEditing(string sText, int mouseX)
		{
			// Called while an edit is already open, or with no focused row, it reports Bug() and
			// does nothing.
			if (IsEditing() || FocusedItem == null)
			{
				Bug();
				return;
			}
			Node node = (Node)FocusedItem.Tag;
			int iCellIndex = SelectedCellIndex;
			if (iCellIndex < 0)
				return;
			Node.Cell cell = node.Cells[iCellIndex];
			// Check that the text field is visible and scroll if required.
			if (!IsCellVisible(cell))
				EnsureCellVisible(cell);
			// The rectangle is measured after any scrolling, so it matches the cell's current
			// position; it is made one pixel narrower.
			Rectangle rect = GetEditRectangle();
			rect.Width -= 1;
			Graphics g = edTextBox.CreateGraphics();
			g.PageUnit = GraphicsUnit.Pixel;
			SizeF size;
			switch (cell.Editor)
			{
				case Editor.TextBox:
					edTextBox.Text = (sText != null) ? sText : cell.Text;
					edTextBox.Font = textFont;
					size = g.MeasureString(edTextBox.Text, edTextBox.Font);
					// With ResizeEditFieldsToFitText set, the text box is widened to the full text
					// width, even past the cell.
					if (bResizeEditFieldsToFitText && rect.Width < (int)size.Width)
						rect.Width = (int)size.Width;
					// The caret goes to the end by default. With a mouse position inside the text
					// width, it goes to the character under the pointer; outside column 1 or in
					// list mode the position is first moved 4 pixels left.
					int iSelectionStart = edTextBox.Text.Length;
					if (mouseX >= 0)
					{
						if (iCellIndex != 1 || ListMode)
							mouseX -= 4;
						Point p = new Point(mouseX - rect.X, 0);
						if ((int)size.Width > p.X)
							iSelectionStart = Math.Max(0, edTextBox.GetCharIndexFromPosition(p)); // Mono gives -1 left of the text
					}
					edTextBox.Select(iSelectionStart, 0);
					edControl = edTextBox;
					break;
				case Editor.ComboBox:
					edComboBox.Font = textFont;
					rect.Y -= 1;
					int iw = 0;
					edComboBox.Items.Clear();
					// ComboBoxText is a semicolon-separated list of items, e.g. "Low;Medium;High"
					// gives three. The box is widened to the widest item plus 18 pixels and is at
					// least 45 pixels wide.
					if (string.IsNullOrEmpty(cell.ComboBoxText))
					{
						edComboBox.Items.Add("<Missing ComboBoxText>");
					}
					else
					{
						string[] text = cell.ComboBoxText.Split(';');
						foreach (string t in text)
						{
							edComboBox.Items.Add(t);
							size = g.MeasureString(t, edComboBox.Font);
							if ((int)size.Width > iw)
								iw = (int)size.Width;
						}
					}
					if (bResizeEditFieldsToFitText)
					{
						iw += 18;
						if (iw > rect.Width)
							rect.Width = iw;
					}
					if (rect.Width < 45)
						rect.Width = 45;
					int iSel = 0;
					// Typed text selects the first item that starts with it; otherwise the item
					// that exactly matches the cell's text is selected. With no match, item 0 is
					// selected.
					if (!string.IsNullOrEmpty(sText) && sText != " ")
						iSel = edComboBox.FindString(sText);
					else
						iSel = edComboBox.FindStringExact(cell.Text);
					if (iSel < 0)
						iSel = 0;
					edComboBox.SelectedIndex = iSel;
					edControl = edComboBox;
					break;
				// A cell with Editor.None opens nothing.
				default:
					return;
			}
			g.Dispose();
			// Records which row, node and cell are being edited, for EndEditing and the keystroke
			// checks.
			edItem = FocusedItem;
			edNode = node;
			edCell = cell;
			// Position the text box over the text, show it and give it the focus.
			edControl.Bounds = rect;
			edControl.Enabled = true;
			edControl.Visible = true;
			edControl.BringToFront();
			// Mono keeps the list's own item area above every child added to the list; its window
			// layer raises the editor over it there.
			Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
			if (xplatUI != null)
				xplatUI.GetMethod("SetZOrder", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { edControl.Handle, IntPtr.Zero, true, false });
			// Focus moves to the editor, and a combo box opens its list straight away.
			edControl.Focus();
			if (cell.Editor == Editor.ComboBox)
				edComboBox.DroppedDown = true;
		}
		/// <summary>
		/// Returns Editor.None for a node without cells or an index outside its cells.
		/// </summary>
		protected Editor GetCellEditType(Node node, int columnIndex)
		{
			if (node.Cells == null || columnIndex < 0 || columnIndex >= node.Cells.Count)
				return Editor.None;
			return node.Cells[columnIndex].Editor;
		}
		/// <summary>
		/// Accepts or rejects the edit (sets the text field empty and invisible.
		/// </summary>
		public bool EndEditing(bool bAcceptChanges)
		{
			// Returns true when nothing is being edited. bEndingEditing also returns true on
			// re-entry, for example from the editor's LostFocus handler, which can fire while the
			// editor is being hidden.
			if (edControl == null)
				return true;
			if (bEndingEditing)
				return true;
			bEndingEditing = true;
			bool bRet = true;
			// On accept, the view and node are marked modified when the text differs.
			// ValidateMethod is then called, told through bModified whether the text changed, and
			// may rewrite the value. A non-null result, or an exception whose message is used,
			// keeps the editor open and returns false. An accepted validation clears the node's
			// Modified flag.
			if (bAcceptChanges)
			{
				bool bChanged = false;
				string sOld = edCell.Text;
				string sNew = edControl.Text;
				if (sOld != sNew)
				{
					Modified = true;
					edNode.Modified = true;
					bChanged = true;
				}
				if (edCell.ValidateMethod != null)
				{
					object o = sNew;
					string s;
					try
					{
						s = edCell.ValidateMethod(ref o, edNode.Tag, edCell.Index, bChanged);
					}
					catch (Exception ex)
					{
						s = ex.Message;
					}
					sNew = (string)o;
					if (s != null)
					{
						bRet = false;
						if (s.Length > 0)
							StatusBarMessage(s, true);
						else
							System.Media.SystemSounds.Hand.Play();
						bEndingEditing = false;
						return false;
					}
					else
					{
						edNode.Modified = false;
					}
				}
				edCell.Text = sNew;
			}
			// Closing hides and empties the editor, repaints the row and gives focus back to the
			// list. On cancel the cell keeps its old text.
			edControl.Enabled = false;
			edControl.Visible = false;
			edControl.Text = "";
			Invalidate(edItem.Bounds);
			edControl = null;
			edItem = null;
			Focus();
			bEndingEditing = false;
			return bRet;
		}
		[Browsable(false)]
		public bool Editing
		{
			get { return edControl != null; }
		}
		public bool IsEditing()
		{
			return edControl != null;
		}
		/// <summary>
		/// Reports Bug() and returns false for an index past the node's cells.
		/// </summary>
		protected bool IsEditableItem(ListViewItem item, int cellIndex)
		{
			Node node = (Node)item.Tag;
			if (cellIndex >= node.Cells.Count)
			{
				Bug();
				return false;
			}
			return node.Cells[cellIndex].Editor != Editor.None;
		}
		/// <summary>
		/// Losing focus accepts the edit. bEndedEditing records whether an edit was open, so the
		/// next click does not clear a validation message it produced.
		/// </summary>
		void OnEditControlLostFocus(object sender, EventArgs e)
		{
			bool bWasEditing = IsEditing();
			EndEditing(true);
			bEndedEditing = bWasEditing;
		}
		/// <summary>
		/// Returns true if the top of the item lies within the client area
		/// </summary>
		public bool IsItemVisible(ListViewItem item)
		{
			// Only the top edge of the row is tested, at x 0, so a row cut off at the bottom still
			// counts as visible.
			Rectangle r = ClientRectangle;
			return r.Contains(0, item.Bounds.Y);
		}
		/// <summary>
		/// Returns true if the cell's edit area lies fully within the client area
		/// </summary>
		public bool IsCellVisible(Node.Cell cell)
		{
			// True only when the whole edit area lies inside the client area.
			Rectangle r = ClientRectangle;
			Rectangle r2 = GetEditRectangle(cell.OwnerNode, cell.Index);
			return r.Contains(r2);
		}
		/// <summary>
		/// Returns null when not editing. For the text box it returns only the selected text; for
		/// the combo box it returns the chosen item.
		/// </summary>
		public string GetEditText()
		{
			if (edControl == null)
				return null;
			if (edCell.Editor == Editor.TextBox)
				return edTextBox.SelectedText;
			return edControl.Text;
		}
		/// <summary>
		/// In the text box the text is pasted over the selection. In the combo box an exact match
		/// is selected. Returns false when nothing was set.
		/// </summary>
		public bool SetEditText(string sText)
		{
			if (edControl != null)
			{
				if (edCell.Editor == Editor.TextBox)
				{
					edTextBox.Paste(sText);
					return true;
				}
				else if (edCell.Editor == Editor.ComboBox)
				{
					int i = edComboBox.FindStringExact(sText);
					if (i >= 0)
					{
						edComboBox.SelectedIndex = i;
						return true;
					}
				}
			}
			return false;
		}
		public Control GetEditControl()
		{
			return edControl;
		}
		//
		public void EnsureCellVisible(Node.Cell cell)
		{
			// Expands the ancestors and scrolls the row into view, then scrolls horizontally one
			// page at a time, measuring the cell again after each page. Columns 0 and 1 scroll
			// left until their left edge is at 0 or more. Other cells scroll left until no more
			// than half of the cell is cut off on the left, and any cell scrolls right until its
			// left edge is inside the view.
			if (cell == null)
				return;
			EnsureNodeVisible(cell.OwnerNode);
			Rectangle rCell = GetEditRectangle(cell.OwnerNode, cell.Index);
			Rectangle rListView = ClientRectangle;
			if (rListView.Contains(rCell))
				return;
			// A zero-width cell or list gives nothing to scroll towards.
			if (rCell.Width == 0 || rListView.Width == 0)
				return;
			if (cell.Index < 2 && rCell.X < 0)
			{
				// move right
				do
				{
					SendMessage(Handle, WM_HSCROLL, (IntPtr)SB_PAGELEFT, IntPtr.Zero);
					rCell = GetEditRectangle(cell.OwnerNode, cell.Index);
				}
				while (rCell.X < 0);
				return;
			}
			if (rCell.X < -rCell.Width / 2)
			{
				// move right
				do
				{
					SendMessage(Handle, WM_HSCROLL, (IntPtr)SB_PAGELEFT, IntPtr.Zero);
					rCell = GetEditRectangle(cell.OwnerNode, cell.Index);
				}
				while (rCell.X < -rCell.Width / 2);
				return;
			}
			if (rCell.X > rListView.X + rListView.Width)
			{
				// move left
				do
				{
					SendMessage(Handle, WM_HSCROLL, (IntPtr)SB_PAGERIGHT, IntPtr.Zero);
					rCell = GetEditRectangle(cell.OwnerNode, cell.Index);
				}
				while (rCell.X > rListView.X + rListView.Width);
				return;
			}
		}
		/// <summary>
		/// Collects the ancestors upward, then expands them from the root down, because expand()
		/// reports Bug() for a node whose parent is not expanded. The row is then scrolled into
		/// view only when its top edge is hidden.
		/// </summary>
		public void EnsureNodeVisible(Node node)
		{
			List<Node> parents = new List<Node>(node.NestingLevel);
			for (Node parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				parents.Add(parent);
			// Expand from the root down
			for (int i = parents.Count - 1; i >= 0; i--)
			{
				Node parent = parents[i];
				if (parent.Expandable)
					parent.Expanded = true;
			}
			ListViewItem item = node.Item;
			if (item != null && item.Index >= 0 && item.ListView != null && !IsItemVisible(item))
				EnsureVisible(item.Index);
		}

		/// <summary>
		/// State of the open edit. IsEditing and Editing test edControl, which BeginEditing sets to
		/// edTextBox or edComboBox and EndEditing sets back to null.
		/// </summary>
		protected ListViewItem edItem;
		protected EdTextBox edTextBox;
		protected ComboBox edComboBox;
		protected Control edControl;
		protected Node edNode;
		protected Node.Cell edCell;
		/// <summary>
		/// Editor text box; it adds no members beyond TextBox.
		/// </summary>
		protected class EdTextBox : TextBox
		{
			public EdTextBox()
				: base()
			{
			}
		}
		//
		protected bool bEndingEditing = false;
		//
		protected bool bEndedEditing = false;
		//
		protected ToolTip toolTip;
		/// <summary>
		/// Sub-item the tooltip was last shown for; ShowToolTip does nothing while the pointer
		/// stays on it.
		/// </summary>
		protected ListViewItem.ListViewSubItem toolTipSubItem;
		/// <summary>
		/// Called from ShowToolTip to size the tooltip text
		/// </summary>
		protected Graphics toolTipGraphics = null;
		//
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the focus marker that DrawButton draws in column 0 of the focused row.
		/// </summary>
		private ImageList imageList1;

		/// <summary>
		/// Shows the trimmed cell text below the cell when it does not fit. That is when the text
		/// would end more than 4 pixels past the client area, when it is over 7 pixels wider than
		/// the edit area, or when the cell starts more than 5 pixels left of the view, in which
		/// case the tip is placed at x 3. E.g. in a cell well inside the view, text 120 pixels wide
		/// in a 100-pixel area shows; 105 does not.
		/// </summary>
		private void ShowToolTip(ListViewHitTestInfo info)
		{
			if (!bShowToolTips)
				return;
			if (toolTipSubItem == info.SubItem)
				return;
			Node node = info.Item.Tag as Node;
			if (node == null)
			{
				HideTooltip();
				return;
			}
			int iSubItemIndex = info.Item.SubItems.IndexOf(info.SubItem);
			if (iSubItemIndex < 0 || iSubItemIndex >= node.Cells.Count)
			{
				HideTooltip();
				return;
			}
			Node.Cell cell = node.Cells[iSubItemIndex];
			if (string.IsNullOrEmpty(cell.Text))
			{
				HideTooltip();
				return;
			}
			string s = cell.Text.Trim();
			if (toolTipGraphics == null)
				toolTipGraphics = this.CreateGraphics();
			// Text is measured with the cell's font or the control's Font; the node's font is not
			// consulted here.
			Font ft = cell.Font != null ? cell.Font : this.Font;
			SizeF size = toolTipGraphics.MeasureString(s, ft);
			int textWidth = (int)size.Width;
			Rectangle rect = GetEditRectangle(node, iSubItemIndex);
			bool show = rect.X + textWidth > ClientRectangle.Width + 4 || textWidth > rect.Width + 7;
			// Catch tooltip at first visible character
			if (rect.X + 5 < 0)
			{
				show = true;
				rect.X = 0;
			}
			if (!show)
			{
				HideTooltip();
				return;
			}
			if (toolTip == null)
				toolTip = new ToolTip();
			toolTipSubItem = info.SubItem;
			int x = rect.X + 3;
			int y = rect.Y + rect.Height + 4;
			// The second call is required when the ToolTip is already showing
			toolTip.Show(s, this, x, y);
			toolTip.Show(s, this, x, y);
		}
		/// <summary>
		/// HideTooltip also forgets the current sub-item, so the tooltip can reappear over the same
		/// cell. HideTooltipKeepSubItem only hides it, so a scroll does not make the tooltip pop up again
		/// over the same cell.
		/// </summary>
		private void HideTooltip()
		{
			if (toolTip != null)
				toolTip.Hide(this);
			toolTipSubItem = null;
		}
		private void HideTooltipKeepSubItem()
		{
			if (toolTip != null)
				toolTip.Hide(this);
		}

		/// <summary>
		/// Saves the column widths before disposing the tooltip and components, provided more than
		/// column 0 exists. The IsDisposed check stops a second Dispose call from saving again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (Columns != null && Columns.Count > 1)
					SaveColumnWidths();
				if (toolTip != null)
					toolTip.Dispose();
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}
		}
		/// <summary>
		/// Loads imageList1 and attaches every mouse, key, draw and column handler of this class to
		/// the control's events. The constructor runs it first, then sets ShowItemToolTips back to
		/// false and chooses its own fonts.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeListView));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.Images.AddStrip((System.Drawing.Image)(resources.GetObject("imageList1.ImageStrip")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Icon1.ico");
			// 
			// TreeListView
			// 
			this.AllowDrop = true;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.ShowItemToolTips = true;
			this.View = System.Windows.Forms.View.Details;
			this.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.OnColumnReordered);
			this.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.OnColumnWidthChanged);
			this.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.OnColumnWidthChanging);
			this.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.OnDrawColumnHeader);
			this.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.OnDrawItem);
			this.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.OnDrawSubItem);
			this.DoubleClick += new System.EventHandler(this.OnDoubleClick);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Data for one tree row. Cells are indexed by column: cell 0 belongs to the button column
		/// and cell 1 holds the node's text, so the Text, ImageIndex, brush, font and editor
		/// shortcuts all read cell 1. Item is the node's ListView row while it is visible and null
		/// otherwise.
		/// </summary>
		public class Node
		{
			public object Tag;
			protected CellCollection cells;
			public string Text
			{
				get { return cells[1].Text; }
				set { cells[1].Text = value; }
			}
			public int ImageIndex
			{
				get { return cells[1].ImageIndex; }
				set { cells[1].ImageIndex = value; }
			}
			public Brush BackBrush
			{
				get { return cells[1].BackBrush; }
				set { cells[1].BackBrush = value; }
			}
			public Brush ForeBrush
			{
				get { return cells[1].ForeBrush; }
				set { cells[1].ForeBrush = value; }
			}
			public Font Font
			{
				get { return cells[1].Font; }
				set { cells[1].Font = value; }
			}
			public Editor Editor
			{
				get { return cells[1].Editor; }
				set { cells[1].Editor = value; }
			}
			public string ComboBoxText
			{
				get { return cells[1].ComboBoxText; }
				set { cells[1].ComboBoxText = value; }
			}
			public Node.Cell.ValidateDelegate ValidateMethod
			{
				get { return cells[1].ValidateMethod; }
				set { cells[1].ValidateMethod = value; }
			}
			/// <summary>
			/// Creates cell 0 empty and cell 1 with the text. OwnerView is still null here, so the
			/// per-column limit in CellCollection.Add does not apply yet.
			/// </summary>
			public Node(string text)
			{
				cells = new CellCollection(this);
				cells.Add("");
				cells.Add(text);
			}
			public CellCollection Cells
			{
				get { return cells; }
			}
			//
			protected bool expanded;
			/// <summary>
			/// Raised only when the expanded flag actually changes.
			/// </summary>
			public event EventHandler OnExpandCollapse;
			/// <summary>
			/// Inserts or removes the child rows through the owner view before updating the flag.
			/// Without an OwnerView only the flag changes.
			/// </summary>
			public bool Expanded
			{
				get { return expanded; }
				set
				{
					if (OwnerView != null)
					{
						if (value)
						{
							if (!expanded)
								OwnerView.expand(this);
						}
						else
						{
							if (expanded)
								OwnerView.collapse(this);
						}
					}
					if (expanded != value)
					{
						expanded = value;
						if (OnExpandCollapse != null)
							OnExpandCollapse.Invoke(this, new EventArgs());
					}
				}
			}
			//
			public class Cell
			{
				public object Tag;
				/// <summary>
				/// Position in the owner's cell list, assigned by CellCollection.Add; it is also
				/// the column the cell is drawn in.
				/// </summary>
				public int Index;
				public Node OwnerNode;
				protected string text = "";
				/// <summary>
				/// -1 means no image; any other value indexes the view's CellImageList.
				/// </summary>
				protected int imageIndex = -1;
				protected Brush backBrush;
				protected Brush foreBrush;
				protected Font font;
				protected Editor editor = Editor.None;
				protected string comboBoxText;
				protected bool editing;
				public ValidateDelegate ValidateMethod;
				public ButtBox ButtBox;
				public Cell(string text)
				{
					this.text = text;
				}
				public string Text
				{
					get { return text; }
					set
					{
						text = value;
						Invalidate();
					}
				}
				public int ImageIndex
				{
					get { return imageIndex; }
					set
					{
						imageIndex = value;
						Invalidate();
					}
				}
				public Brush BackBrush
				{
					get { return backBrush; }
					set
					{
						backBrush = value;
						Invalidate();
					}
				}
				public Brush ForeBrush
				{
					get { return foreBrush; }
					set
					{
						foreBrush = value;
						Invalidate();
					}
				}
				public Font Font
				{
					get { return font; }
					set
					{
						font = value;
						Invalidate();
					}
				}
				public Editor Editor
				{
					get { return editor; }
					set
					{
						editor = value;
					}
				}
				public string ComboBoxText
				{
					get { return comboBoxText; }
					set
					{
						comboBoxText = value;
					}
				}
				public bool Editing
				{
					get { return editing; }
				}
				/// <summary>
				/// Repaints only this cell's sub-item, or the whole row for the node's last cell,
				/// which spans the rest of the row. Does nothing while the node has no row in a
				/// list.
				/// </summary>
				public void Invalidate()
				{
					ListViewItem item = OwnerNode.Item;
					if (item == null || item.ListView == null)
						return;
					if (Index >= OwnerNode.Cells.Count - 1)
					{
						item.ListView.Invalidate(item.Bounds);
						return;
					}
					if (Index < item.SubItems.Count)
						item.ListView.Invalidate(item.SubItems[Index].Bounds);
				}
				/// <summary>
				/// The getter compares this cell with the view's FocusedCell. The setter moves
				/// focus to this cell's row and makes it the selected column, without changing the
				/// selection. The row is read after EnsureCellVisible, because expanding the
				/// ancestors there is what creates it.
				/// </summary>
				public bool Focused
				{
					get
					{
						return OwnerNode.OwnerView.FocusedCell.Equals(this);
					}
					set
					{
						TreeListView view = OwnerNode.OwnerView;
						if (view.FocusedItem != null)
							view.FocusedItem.Focused = false;
						view.EnsureCellVisible(this);
						ListViewItem item = OwnerNode.Item;
						if (item != null)
						{
							view.FocusedItem = item;
							item.Focused = true;
							view.selectedCellIndex = Index;
							if (item.ListView != null)
								item.ListView.Invalidate(item.SubItems[Index].Bounds);
						}
					}
				}
				/// <summary>
				/// Returns null to accept. A non-empty string is shown as a status-bar error and an
				/// empty string plays a beep. Value is a char for keystrokes and a string when an
				/// edit ends, and it may be replaced through the ref.
				/// </summary>
				public delegate string ValidateDelegate(ref object Value, object Tag, int Index, bool bModified);
			}
			/// <summary>
			/// A check box or button drawn inside a cell. For a button, Checked doubles as the
			/// pressed state. Left puts it at the start of the cell, ShowAlways draws a button on
			/// every row rather than only on the focused cell, and FillCell makes it cover the
			/// whole cell.
			/// </summary>
			public class ButtBox
			{
				public enum ButtBoxType
				{
					None, Button, CheckBox
				}
				public ButtBoxType Type;
				/// <summary>
				/// Uses the same return convention as ValidateDelegate: null for success, a
				/// non-empty message for an error, an empty string for a beep.
				/// </summary>
				public delegate string PressedDelegate(ref object Value, object Tag, int Index);
				public PressedDelegate PressedMethod;
				public bool Checked;
				public bool Enabled = true;
				public bool Left;
				public bool ShowAlways;
				public bool FillCell;
				public ButtBox()
				{
					Type = ButtBoxType.None;
				}
			}
			/// <summary>
			/// Gives each added cell its Index and OwnerNode. Adding by text returns null once a
			/// node that belongs to a view has one cell per column. The indexer returns null past
			/// the end instead of throwing.
			/// </summary>
			public class CellCollection
			{
				protected Node ownerNode;
				protected List<Cell> list;
				public int Count
				{
					get { return list.Count; }
				}
				public CellCollection(Node ownerNode)
				{
					this.ownerNode = ownerNode;
					list = new List<Cell>();
				}
				public Cell Add(Cell cell)
				{
					cell.Index = list.Count;
					cell.OwnerNode = ownerNode;
					list.Add(cell);
					return cell;
				}
				public Cell Add(string text)
				{
					if (ownerNode.OwnerView != null)
						if (list.Count == ownerNode.OwnerView.Columns.Count)
							return null;
					return Add(new Cell(text));
				}
				public Cell Add(int imageIndex)
				{
					Cell cell = Add("");
					cell.ImageIndex = imageIndex;
					return cell;
				}
				public Cell this[int index]
				{
					get
					{
						if (index >= Count)
							return null;
						return list[index];
					}
				}
			}
			/// <summary>
			/// Set by NodeCollection when the node is added. Item stays null while any ancestor is
			/// collapsed.
			/// </summary>
			public TreeListView OwnerView;
			public ListViewItem Item;
			public Node ParentNode;
			private NodeCollection childNodes;
			public int NestingLevel;
			public bool Modified;
			/// <summary>
			/// Kept true on the last node of each collection; DrawTree and GetNextCell rely on it.
			/// </summary>
			public bool LastChild;
			public bool Expandable;
			//
			public NodeCollection ChildNodes
			{
				get { return childNodes; }
			}
			/// <summary>
			/// Marks the node expandable and creates its child collection on first use.
			/// </summary>
			public Node AddChildNode(Node node)
			{
				Expandable = true;
				if (childNodes == null)
					childNodes = new NodeCollection(OwnerView, this);
				return childNodes.Add(node);
			}
			public Node AddChildNode(string sText)
			{
				Expandable = true;
				if (childNodes == null)
				{
					childNodes = new NodeCollection(OwnerView, this);
					// The first child goes in through Insert at index 0, which takes the append
					// path; later children go through Add.
					return childNodes.Insert(0, new Node(sText));
				}
				return childNodes.Add(new Node(sText));
			}
			/// <summary>
			/// Setting it also sets or clears the row's focus; without a row nothing happens.
			/// </summary>
			public bool Selected
			{
				get
				{
					return Item != null && Item.Selected;
				}
				set
				{
					if (Item != null)
					{
						Item.Selected = value;
						Item.Focused = value;
					}
				}
			}
			/// <summary>
			/// Collection of nodes can be moved between view, so set sub-collections and nodes.
			/// </summary>
			public void SetOwnerView_NestingLevel(TreeListView ownerView)
			{
				// Nothing is done when the view is unchanged, so NestingLevel is recomputed only
				// on first assignment or a move. Root nodes keep their current level.
				if (OwnerView != ownerView)
				{
					OwnerView = ownerView;
					if (ParentNode != null)
						NestingLevel = ParentNode.NestingLevel + 1;
					if (childNodes != null)
						childNodes.SetOwnerView(ownerView);
				}
			}
		}
		/// <summary>
		/// Child list of one parent, or of no parent for the root collection. It keeps LastChild on
		/// its last node and creates a ListView row for a node only while that node is visible.
		/// </summary>
		public class NodeCollection
		{
			protected Node parentNode;
			protected TreeListView ownerView;
			protected List<Node> list;
			public NodeCollection(TreeListView ownerView, Node parentNode)
			{
				this.parentNode = parentNode;
				SetOwnerView(ownerView);
			}
			/// <summary>
			/// Used when a tree is rehomed to a new ListView
			/// </summary>
			public void SetOwnerView(TreeListView ownerView)
			{
				// Passes the new view down through every node and its children.
				if (this.ownerView != ownerView)
				{
					this.ownerView = ownerView;
					if (list != null)
					{
						foreach (Node node in list)
						{
							node.SetOwnerView_NestingLevel(ownerView);
						}
					}
				}
			}
			public Node Add(Node node)
			{
				if (list == null)
					list = new List<Node>();
				// The first Add on a view restores the saved column widths, so the columns must
				// already exist by then.
				if (ownerView != null && !ownerView.columnWidthsRestored)
				{
					ownerView.columnWidthsRestored = true;
					ownerView.RestoreColumnWidths();
				}
				node.ParentNode = parentNode;
				node.SetOwnerView_NestingLevel(ownerView);
				// The new node becomes the last child and the previous last child loses that mark.
				node.LastChild = true;
				if (list.Count > 0)
					list[list.Count - 1].LastChild = false;
				list.Add(node);
				// A row is created only when the node is visible. A child goes after the deepest
				// visible descendant of its previous sibling, or directly after the parent; a
				// root node goes at the end of the ListView.
				if (parentNode == null || parentNode.Expanded)
				{
					int iIndex = ownerView.Items.Count;
					if (parentNode != null)
					{
						Node predecessor = list.Count > 1 ? list[list.Count - 2] : parentNode;
						while (predecessor.Expanded && predecessor.ChildNodes != null && predecessor.ChildNodes.Count > 0)
							predecessor = predecessor.ChildNodes[predecessor.ChildNodes.Count - 1];
						// A predecessor without a row means this branch is not displayed, so the
						// node is kept without a row.
						if (predecessor.Item == null)
							return node;
						iIndex = predecessor.Item.Index + 1;
					}
					node.Item = ownerView.Items.Insert(iIndex, "");
					node.Item.Tag = node;
					for (int i = 1; i < ownerView.Columns.Count; i++)
						node.Item.SubItems.Add("");
				}
				return node;
			}
			public Node Add(string text)
			{
				return Add(new Node(text));
			}
			public Node Insert(int index, string sText)
			{
				return Insert(index, new Node(sText));
			}
			/// <summary>
			/// Appending uses the same row placement as Add. Inserting before an existing sibling
			/// puts the new row at that sibling's row index, pushing it down. LastChild changes
			/// only when appending.
			/// </summary>
			public Node Insert(int index, Node node)
			{
				if (list == null)
					list = new List<Node>();
				if (index > list.Count)
					return null;
				if (parentNode == null)
					return node;
				node.ParentNode = parentNode;
				node.SetOwnerView_NestingLevel(ownerView);
				int iIndex = -1;
				if (index == list.Count)
				{
					node.LastChild = true;
					if (list.Count > 0)
						list[list.Count - 1].LastChild = false;
					if (parentNode.Expanded)
					{
						Node predecessor = index > 0 ? list[index - 1] : parentNode;
						while (predecessor.Expanded && predecessor.ChildNodes != null && predecessor.ChildNodes.Count > 0)
							predecessor = predecessor.ChildNodes[predecessor.ChildNodes.Count - 1];
						if (predecessor.Item == null)
							return node;
						iIndex = predecessor.Item.Index + 1;
					}
				}
				else
				{
					ListViewItem item = list[index].Item;
					if (item != null)
						iIndex = item.Index;
				}
				list.Insert(index, node);
				if (!parentNode.Expanded)
					return node;
				// A row is created only for an index from 0 up to the current item count.
				if (iIndex < 0 || iIndex >= ownerView.Items.Count + 1)
					return node;
				node.Item = ownerView.Items.Insert(iIndex, "");
				node.Item.Tag = node;
				for (int i = 1; i < ownerView.Columns.Count; i++)
					node.Item.SubItems.Add("");
				return node;
			}
			/// <summary>
			/// Removes the node's row, then its descendants one by one, then the node itself; the
			/// new last node gets LastChild. Returns false when the node is not in this collection.
			/// </summary>
			public bool Remove(Node node)
			{
				if (list == null || !list.Contains(node))
					return false;
				if (node.Item != null)
					ownerView.Items.Remove(node.Item);
				if (node.ChildNodes != null)
				{
					while (node.ChildNodes.Count > 0)
						node.ChildNodes.Remove(node.ChildNodes[0]);
				}
				list.Remove(node);
				if (list.Count > 0)
					list[list.Count - 1].LastChild = true;
				return true;
			}
			/// <summary>
			/// Same as Remove, by position; returns false for an index past the end.
			/// </summary>
			public bool RemoveAt(int index)
			{
				if (list == null || index >= list.Count)
					return false;
				Node node = list[index];
				if (node.Item != null)
					ownerView.Items.Remove(node.Item);
				if (node.ChildNodes != null)
				{
					while (node.ChildNodes.Count > 0)
						node.ChildNodes.Remove(node.ChildNodes[0]);
				}
				list.RemoveAt(index);
				if (list.Count > 0)
					list[list.Count - 1].LastChild = true;
				return true;
			}
			// Not to be used after items may have sub collections!
			public Node this[int index]
			{
				get
				{
					if (index < 0 || index >= list.Count)
						return null;
					return list[index];
				}
			}
			public int Count
			{
				get
				{
					if (list == null)
						return 0;
					return list.Count;
				}
			}
			/// <summary>
			/// Removes the rows and descendants of every node inside one BeginUpdate and EndUpdate
			/// block, then empties the list. Returns false only when nothing was ever added.
			/// </summary>
			public bool RemoveAll()
			{
				if (list == null)
					return false;
				ownerView.BeginUpdate();
				for (int i = 0; i < list.Count; i++)
				{
					Node node = list[i];
					if (node.Item != null)
						ownerView.Items.Remove(node.Item);
					if (node.ChildNodes != null)
					{
						while (node.ChildNodes.Count > 0)
							node.ChildNodes.Remove(node.ChildNodes[0]);
					}
				}
				list.Clear();
				ownerView.EndUpdate();
				return true;
			}
			/// <summary>
			/// Empties only the list; any rows already in the view stay where they are.
			/// </summary>
			public void Clear()
			{
				if (list != null)
					list.Clear();
			}
		}
		/// <summary>
		/// The host receives a null message when the status bar should be cleared, and bError true
		/// for error text.
		/// </summary>
		public delegate void StatusBarMessageDelegate(string sMessage, bool bError);
		public delegate void BugHandlerDelegate(string sMessage);
		/// <summary>
		/// Kind of in-place editor a cell opens; None makes the cell read-only to typing and
		/// clicks.
		/// </summary>
		public enum Editor
		{
			None, TextBox, ComboBox
		}
		/// <summary>
		/// Layout of the Win32 header that WM_NOTIFY's lParam points to; WndProc reads only code.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct NMHDR
		{
			public IntPtr hwndFrom;
			public int idFrom;
			public int code;
		}
	}
}
