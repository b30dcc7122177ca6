/*
 * A two-level selector control: root nodes are categories added by AddCategory, their children are
 * objects added by AddObject, and every node carries its LanverexObjectData in Tag. Selecting any
 * node shows its text in bold plus its Info in the read-only pane below the tree. Double-click or
 * Enter on an object raises DoubleClickEvent, dragging an object starts a copy drag of its data,
 * and Copy puts it on the clipboard; category nodes take part in none of these. Hosts refill the
 * tree between BeginUpdate and EndUpdate and can recolor objects by name with HighlightObjects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using ElveRo.PG5.XmlTemplateManager;
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.LanguageManagement;


namespace ElveRo.PG5.SelectorWindow
{
	#region SelectorWindow for DestTP

	/// <summary>
	/// Tree of categories and objects with an information pane.
	/// </summary>
	public class SelectorWindow : System.Windows.Forms.UserControl, ILanguage
	{	
		#region private fields

		/// <summary>
		/// Bold variant of the info pane's font, used for the title line in showInfo.
		/// </summary>
		private Font largeFont; 
		private Font currentFont; 
		private LanguageManager languageManager = null;

		protected bool beginUpdate = false;
		private HelpManager helpManager = null;
		#endregion

		#region public delegates and events

		/// <summary>
		/// Raised only for object nodes, by double-click or by the Enter key, with the node's Tag
		/// as the event data.
		/// </summary>
		public delegate void SelectorDoubleClickEvent(object sender, SelectorEventArgs e);
        public event SelectorDoubleClickEvent DoubleClickEvent;

        public delegate void SelectorHelpRequest_Event(object sender, HelpEventArgs hlpevent);
        public event SelectorHelpRequest_Event SelectorHelpRequestEvent;
        #endregion

        #region Component designer fields

		private System.ComponentModel.Container components = null;
        private RichTextBox richTextBox1;
        private Splitter splitter1;
        private TreeView treeView1;
        private ContextMenu contextMenu1;
        private MenuItem contextMenuCopy;
        private MenuItem menuItem1;
        private MenuItem menuItemCollapse;
        private MenuItem menuItemExpand;

        #endregion

        #region public constructors
        public SelectorWindow()
		{
			// SetLanguage runs after InitializeComponent because it needs contextMenu1 to exist.
			InitializeComponent();
            SetLanguage();

			// Save current richTextBox font and create a larger font
			currentFont = richTextBox1.SelectionFont;
			// Same family and size as the pane's starting font, differing only in being bold.
			largeFont = new Font(currentFont.FontFamily, currentFont.Size, FontStyle.Bold);
		} 
        #endregion



		#region private drawing methodes

		private void splitter1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws a dark line along the splitter's top row and another three pixels above its
			// bottom edge; with the designer height of 7 these land on rows 0 and 4.
			e.Graphics.DrawLine(SystemPens.ControlDark, 
				0, 0, splitter1.ClientRectangle.Width, 0);

			int nOffset =  splitter1.ClientRectangle.Height-3;

			e.Graphics.DrawLine(SystemPens.ControlDark, 
				0, nOffset, splitter1.ClientRectangle.Width, nOffset);
		}

		private void SelectorWindow_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The border sits inside the 5-pixel padding: for the designer size 248x240 the
			// rectangle starts at (4,4) and is 239x231, so its edges fall on x 4 and 243, one
			// pixel outside the docked children that span x 5 to 242.
			Rectangle rect = this.ClientRectangle;
			rect.Offset(4,4);
			rect.Width-=9;
			rect.Height-=9;
			e.Graphics.DrawRectangle(SystemPens.ControlDark, rect);
		}
        
		private void SelectorWindow_Resize(object sender, System.EventArgs e)
		{
			// The border depends on the client size, so the whole control is repainted after every
			// resize.
			this.Invalidate();
		}

		#endregion



		#region private treeview/selectorWindow events

		private void treeView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A right click selects the node under the cursor, so the context menu and Copy act on
			// that node rather than on the previous selection.
			TreeNode oNode = treeView1.GetNodeAt(e.X, e.Y);
			if (e.Button == MouseButtons.Right && oNode != null)
				treeView1.SelectedNode = oNode;
		}

		private void treeView1_DoubleClick(object sender, EventArgs e)
		{
			// Get the selected node
			TreeNode selectedTreeNode = treeView1.SelectedNode;
			
			// Exit if selected node doesn't exist or is parent node
			if (selectedTreeNode == null || selectedTreeNode.Parent == null)
				return;

			// Focus returns to this control after subscribers run, and only when there is a
			// subscriber.
			if (DoubleClickEvent != null)
			{
				DoubleClickEvent(this, new SelectorEventArgs((LanverexObjectData)selectedTreeNode.Tag));
				this.Focus();
			}

			return;
		}

		/// <summary>
		/// Only object nodes can be dragged; the drag payload is the node's Tag, offered with a
		/// copy effect.
		/// </summary>
		private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode oNode = (TreeNode)e.Item;
			if (oNode == null || oNode.Parent == null)
				return;
			this.DoDragDrop(oNode.Tag, DragDropEffects.Copy);
		}

		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			showInfo(e.Node);
		}

		#endregion

		#region private showInfo methodes

		/// <summary>
		/// Runs for any selected node, category or object, so every node's Tag must be a
		/// LanverexObjectData or the cast at the end throws.
		/// </summary>
		private void showInfo(TreeNode treeNode) 
		{
			richTextBox1.Text = "";
			
			richTextBox1.SelectionIndent = 5;

			// Format (bold) the Title
			Font previousFont = richTextBox1.SelectionFont;
			// SelectionFont set at the end of the cleared text applies to the following
			// AppendText, which gives the bold title line.
			richTextBox1.SelectionFont= largeFont;
			richTextBox1.AppendText(treeNode.Text);
			richTextBox1.AppendText("\n");

			// Reset the richTextBox font
			richTextBox1.SelectionFont = previousFont;
			richTextBox1.AppendText(((LanverexObjectData)treeNode.Tag).Info);
			
		} 

		#endregion



		#region public methodes for updating SelectorWindow content

		/// <summary>
		/// Clears both tree and info pane and suspends tree redrawing until EndUpdate, so callers
		/// refill the whole tree between the two calls.
		/// </summary>
		public void BeginUpdate() 
		{
			treeView1.BeginUpdate();
			this.Clear();
			this.beginUpdate = true;
		}

		public void EndUpdate() 
		{
			this.beginUpdate = false;
			treeView1.EndUpdate();
			// After a refill the first category is selected, which through AfterSelect fills the
			// info pane; an empty tree leaves the pane blank.
			if (treeView1.Nodes != null && treeView1.Nodes.Count > 0)
			{
				treeView1.SelectedNode = treeView1.Nodes[0];
				treeView1.SelectedNode.EnsureVisible();
			}
		}

		public TreeNode AddCategory(LanverexObjectData objectData) 
		{
			// Name becomes the node key that GetCategory and SelectObject search by; Desc is the
			// text shown in the tree.
			TreeNode treeNode = treeView1.Nodes.Add(objectData.Name, objectData.Desc);
			int keyId = treeView1.Nodes.IndexOfKey(objectData.Name);
			treeNode.Tag = (LanverexObjectData)objectData;
			return treeNode;
		} 

		public void AddObject(TreeNode categoryNode, LanverexObjectData objectData) 
		{
			TreeNode treeNode = categoryNode.Nodes.Add(objectData.Name, objectData.Desc);
			treeNode.Tag = (LanverexObjectData)objectData;
		} 

		public void Clear() 
		{
			richTextBox1.Clear();
			treeView1.Nodes.Clear();
		}

		public TreeNode GetCategory(LanverexObjectData objectData)
		{
			// With duplicate names the first matching root is returned; null means no category has
			// that name.
			if (treeView1.Nodes.IndexOfKey(objectData.Name) < 0) return null;
			return treeView1.Nodes[objectData.Name];
		}

		public bool SelectObject(string sObjectName)
		{
			// Searches only the objects one level below each category, in category order, and
			// selects the first match; treeView1.Select then moves focus to the tree.
			foreach (TreeNode oReviewNode in treeView1.Nodes)
			{
				int nObjectIndex = oReviewNode.Nodes.IndexOfKey(sObjectName);
				if (nObjectIndex >= 0)
				{
					treeView1.SelectedNode = oReviewNode.Nodes[nObjectIndex];
					treeView1.Select();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets a selected object. If there is no current selection, it returns null.
		/// </summary>
		/// <returns>LanverexObjectData or null, if there is no current selection</returns>
		public LanverexObjectData GetSelectedObject()
		{
			TreeNode selectedTreeNode = treeView1.SelectedNode;
            if ((selectedTreeNode == null) || (selectedTreeNode.Parent == null))
				return null;
			if (selectedTreeNode.Tag is LanverexObjectData)
				return selectedTreeNode.Tag as LanverexObjectData;
			else
				return null;
		}

		public void HighlightObjects(string[] sObjectList)
		{
			// A null list or an empty tree leaves the colors unchanged, while an empty array
			// resets every node to black.
			if (sObjectList == null || treeView1.Nodes.Count == 0)
				return;

			if (sObjectList == null || sObjectList.Length == 0)
			{
				this.ResetHighlight();
				return;
			}

			// Each object turns blue when its Tag Name is in the list, otherwise black, and a
			// category is blue if any of its objects matched. Example: list {"A"} with category X
			// holding A and B gives A blue, B black and X blue, while category Y holding only C
			// turns black. Categories without objects keep their previous color.
			System.Collections.Generic.List<string> sObjectNames = new System.Collections.Generic.List<string>(sObjectList);
			bool bFound;

			foreach (TreeNode oReviewNode in treeView1.Nodes)
			{
				if (oReviewNode.Nodes.Count > 0)
				{
					bFound = false;
					foreach (TreeNode oNode in oReviewNode.Nodes)
					{
						if ((oNode.Tag is LanverexObjectData) && sObjectNames.Contains(((LanverexObjectData)oNode.Tag).Name))
						{
							oNode.ForeColor = Color.Blue;
							bFound = true;
						}
						else
							oNode.ForeColor = Color.Black;
					}
					oReviewNode.ForeColor = (bFound ? Color.Blue : Color.Black);
				}
			}

			if (this.ActiveControl == null)
				treeView1.SelectedNode = null;
		}
		
		private void ResetHighlight()
		{
			foreach (TreeNode oReviewNode in treeView1.Nodes)
			{
				oReviewNode.ForeColor = Color.Black;
				if (oReviewNode.Nodes.Count > 0)
					foreach (TreeNode oNode in oReviewNode.Nodes)
						oNode.ForeColor = Color.Black;
			}
		}

		#endregion

		#region private methodes

		private void treeView1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter behaves like a double-click; the handler does not read its arguments, so nulls
			// are passed.
			if (e.KeyChar != '\r')
				return;
			treeView1_DoubleClick(null, null);
		}

		private void Selector_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Without a HelpManager the request goes to SelectorHelpRequestEvent subscribers, and
			// Handled is left as they set it.
			if (helpManager == null)
			{
				if (SelectorHelpRequestEvent != null) 
					SelectorHelpRequestEvent(this, hlpevent);
				return;
			}

			helpManager.ShowTopic(this, SL_Global.sHELPTOPIC);	
			hlpevent.Handled = true;
		}

		/// <summary>
		/// Public so a host's Edit menu can reuse it; the context menu's Copy item with its Ctrl+C
		/// shortcut is also wired here.
		/// </summary>
		public void EditCopy_Click(object sender, System.EventArgs e)
		{
			if (this.bAllowCopy == false)
				return;
		
			// Get the selected treeview node
			TreeNode selectedTreeNode = treeView1.SelectedNode;
			if ((selectedTreeNode == null) || (selectedTreeNode.Parent == null))
				return;

			// The false argument means the data is not left on the clipboard after the application
			// exits.
			Clipboard.SetDataObject((LanverexObjectData)selectedTreeNode.Tag, false);
		}

		public bool EditCopy_Enabled()
		{
			TreeNode selectedTreeNode = treeView1.SelectedNode;
			if ((selectedTreeNode == null) || (selectedTreeNode.Parent == null))
				return false;

			return true;
		}

		public void CollapseExpand_Enabled(out bool bCollapseEnabled, out bool bExpandEnabled)
		{
			bCollapseEnabled = false;
			bExpandEnabled = false;
			// With no categories both flags stay false, so the context menu disables Collapse All
			// and Expand All.
			if (treeView1.Nodes.Count == 0)
				return;

			bool allNodesCollapsed = true;
			bool allNodesExpanded = true;
			// Only root nodes are examined. Example: root A expanded and root B collapsed make
			// both flags true, while all roots expanded give collapse true and expand false.
			for (int iNode = 0; iNode < treeView1.Nodes.Count; iNode++)
			{
				if (treeView1.Nodes[iNode].IsExpanded)
					allNodesCollapsed = false;
				else
					allNodesExpanded = false;
			}
			bCollapseEnabled = !allNodesCollapsed;
			bExpandEnabled = !allNodesExpanded;
		}

		public void menuItemCollapse_Click(object sender, System.EventArgs e)
		{
			for (int iNode = 0; iNode < treeView1.Nodes.Count; iNode++)
				CollapseTree(treeView1.Nodes[iNode]);
		}

		public void menuItemExpand_Click(object sender, System.EventArgs e)
		{
			// Each root is selected before ExpandAll, so AfterSelect refreshes the info pane for
			// each one in turn, and the first root ends up selected.
			treeView1.BeginUpdate();
			for (int nodeIdx = 0; nodeIdx < treeView1.Nodes.Count; nodeIdx++)
			{
				treeView1.SelectedNode = treeView1.Nodes[nodeIdx];
				treeView1.SelectedNode.ExpandAll();
			}
			treeView1.EndUpdate();
			treeView1.SelectedNode = treeView1.Nodes[0];
		}

		/// <summary>
		/// Collapses a node, then walks its children from last to first. Each child that has
		/// children is toggled, and the recursive call collapses it if that toggle opened it, so
		/// such a child ends up collapsed whether it started open or closed.
		/// </summary>
		private void CollapseTree(TreeNode parentNode)
		{
			if (parentNode.IsExpanded)
				parentNode.Toggle();
			for (int iLoop = parentNode.Nodes.Count - 1; iLoop >= 0; iLoop--)
			{
				if (parentNode.Nodes[iLoop].Nodes.Count > 0)
				{
					parentNode.Nodes[iLoop].Toggle();
					CollapseTree(parentNode.Nodes[iLoop]);
				}
			}
		}

		#endregion

		#region public properties

		private bool bAllowCopy = true;
		public bool AllowCopy
		{
			get { return bAllowCopy; }
			set { bAllowCopy = value; }
		}

		/// <summary>
		/// Write-only; once set, F1 opens sHELPTOPIC through it instead of raising
		/// SelectorHelpRequestEvent.
		/// </summary>
		public HelpManager HelpManager
		{
			set { helpManager = value; }
		}

		/// <summary>
		/// The LanguageManager is created once and reused, so this can be called again to reapply
		/// texts to the control and its context menu.
		/// </summary>
		public void SetLanguage()
		{
			if (languageManager == null) 
				languageManager = new LanguageManager(this);
			languageManager.SetControlLanguage(this, contextMenu1);
		}

		#endregion



		#region private context menu methodes

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			// Items 0 and 1 are Copy and its separator, hidden together when copying is not
			// allowed; Copy is enabled only on an object node.
			contextMenu1.MenuItems[0].Visible = bAllowCopy;
			contextMenu1.MenuItems[1].Visible = bAllowCopy;

			TreeNode selectedTreeNode = treeView1.SelectedNode;
			bool enabled = (selectedTreeNode != null) && (selectedTreeNode.Parent != null);
			contextMenu1.MenuItems[0].Enabled = enabled;

			bool bCollapseEnabled;
			bool bExpandEnabled;
			// The first out value is the collapse state, which lands in bExpandEnabled and goes to
			// item 2, Collapse All, so each item still gets its own state whatever the variable
			// names suggest.
			this.CollapseExpand_Enabled(out bExpandEnabled, out bCollapseEnabled);
			contextMenu1.MenuItems[2].Enabled = bExpandEnabled;
			contextMenu1.MenuItems[3].Enabled = bCollapseEnabled;
		}

		#endregion



		#region component designer code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.contextMenuCopy = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemCollapse = new System.Windows.Forms.MenuItem();
            this.menuItemExpand = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.richTextBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox1.Location = new System.Drawing.Point(5, 171);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Horizontal;
            this.richTextBox1.Size = new System.Drawing.Size(238, 64);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.TabStop = false;
            this.richTextBox1.Text = "";
            this.richTextBox1.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Selector_HelpRequested);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(5, 164);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(238, 7);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            this.splitter1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitter1_Paint);
            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.ContextMenu = this.contextMenu1;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(5, 5);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(238, 159);
            this.treeView1.TabIndex = 2;
            this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeView1_KeyPress);
            this.treeView1.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Selector_HelpRequested);
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.contextMenuCopy,
            this.menuItem1,
            this.menuItemCollapse,
            this.menuItemExpand});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // contextMenuCopy
            // 
            this.contextMenuCopy.Index = 0;
            this.contextMenuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.contextMenuCopy.Text = "&Copy";
            this.contextMenuCopy.Click += new System.EventHandler(this.EditCopy_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.Text = "-";
            // 
            // menuItemCollapse
            // 
            this.menuItemCollapse.Index = 2;
            this.menuItemCollapse.Text = "C&ollapse All";
            this.menuItemCollapse.Click += new System.EventHandler(this.menuItemCollapse_Click);
            // 
            // menuItemExpand
            // 
            this.menuItemExpand.Index = 3;
            this.menuItemExpand.Text = "&Expand All";
            this.menuItemExpand.Click += new System.EventHandler(this.menuItemExpand_Click);
            // 
            // SelectorWindow
            // 
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.richTextBox1);
            this.Name = "SelectorWindow";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(248, 240);
            this.Resize += new System.EventHandler(this.SelectorWindow_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SelectorWindow_Paint);
            this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
    
	#endregion


    #region SelectorEventArgs
    /// <summary>
    /// Event argument for double-clicking on the selector window.
    /// </summary>
    public class SelectorEventArgs : EventArgs
    {
        /// <summary>
        /// Data of the object node that was activated, taken from its Tag.
        /// </summary>
        protected LanverexObjectData objectData;
        public SelectorEventArgs(LanverexObjectData objectData)
        {
            this.objectData = objectData;
        }
        public LanverexObjectData ObjectData
        {
            get { return this.objectData; }
        }
    } 
    #endregion
}
