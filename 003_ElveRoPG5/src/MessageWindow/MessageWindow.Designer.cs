#region Using directives

using System.Drawing;
using System.Xml.Serialization;
using System.Resources;
using System.Runtime.CompilerServices;

using System;
using System.Collections;
using System.Windows.Forms;

using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.Messages;
#endregion

namespace ElveRo.PG5.MessageWindow {
	/// <summary>
	/// Summary description for MessageWindow.
	/// </summary>
	[ToolboxBitmap(typeof(Bitmap))]
	public class MessageWindow : UserControl, ILanguage {
		public HelpManager HelpManager {
			set {
				helpManager = value;
			}
		}
		private System.Collections.ArrayList listViews = new System.Collections.ArrayList();
		public MessageWindow() {			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetLanguage();
			AddNewMessageList("Default_view");
		}
		#region Rising/Transmitting Events
		public event DelegateMessageSelected MWMessageSelected;
		#endregion
		#region Doubleclick
		private void listview_MsgWnd_DoubleClick(object sender, EventArgs e) {
			if ((MWMessageSelected != null) && (listview_MsgWnd.SelectedItems.Count != 0)) {
				MWMessageSelected(this, new MessageSelectionEventArgs((MessageData)listview_MsgWnd.SelectedItems[0].Tag));
			}
		}
		#endregion
		#region Enter
		private void listview_MsgWnd_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar != '\r') {
				return;
			}
			if ((MWMessageSelected != null) && (listview_MsgWnd.SelectedItems.Count != 0)) {
				MWMessageSelected(this, new MessageSelectionEventArgs((MessageData)listview_MsgWnd.SelectedItems[0].Tag));
			}
		}
		#endregion
		#region Help Requested
		private void MessageWindow_HelpRequested(object sender, HelpEventArgs hlpevent) {
			if (helpManager == null)
				return;
			helpManager.ShowTopic(this, "TPC_MessageWindow");
			hlpevent.Handled = true;
		}
		#endregion
		private void listview_MsgWnd_Layout(object sender, LayoutEventArgs e) {
			listview_MsgWnd.Columns[listview_MsgWnd.Columns.Count - 1].Width = -2;
		}
		
		
		#region SetClientMessageView
		public void SetClientMessageView(string sClientName) {
			bool found = false;
			foreach (ListView lstv in this.listViews) {
				if ((string)lstv.Tag == sClientName) {
					found = true;
					
					this.listview_MsgWnd.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.listview_MsgWnd_KeyPress);
					this.listview_MsgWnd.Layout -= new System.Windows.Forms.LayoutEventHandler(this.listview_MsgWnd_Layout);
					this.listview_MsgWnd.DoubleClick -= new System.EventHandler(this.listview_MsgWnd_DoubleClick);
					this.listview_MsgWnd.Visible = false;
					this.listview_MsgWnd = lstv;
					this.listview_MsgWnd.Visible = true;
					this.listview_MsgWnd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listview_MsgWnd_KeyPress);
					this.listview_MsgWnd.Layout += new System.Windows.Forms.LayoutEventHandler(this.listview_MsgWnd_Layout);
					this.listview_MsgWnd.DoubleClick += new System.EventHandler(this.listview_MsgWnd_DoubleClick);
				}
				else {
					lstv.Visible = false;
				}
			}
			if (!found) {
				this.AddNewMessageList(sClientName);
			}
		}
		#endregion
		#region RenameClient
		public bool RenameClient(string sOldClientName, string sNewClientName) {
			foreach (ListView lstv in this.listViews) {
				if ((string)lstv.Tag == sOldClientName) {
					lstv.Tag = sNewClientName;
					return true;
				}
			}
			System.Diagnostics.Trace.WriteLineIf(ElveRo.PG5.MessageWindow.MW_Global.MessageWindowSwitch.TraceInfo, string.Format("Info: Client name not found ('{0}').", sOldClientName));
			return false;
		}
		#endregion
		public bool RemoveClientMessageView(string sClientName) {
			foreach (ListView lstv in this.listViews) {
				if ((string)lstv.Tag == sClientName) {
					if (this.listview_MsgWnd == lstv) {
						// we're currently viewing this client
						// go back to default
						SetClientMessageView("Default_view");
					}
					this.listViews.Remove(lstv);
					
					return true;
				}
			}
			
			System.Diagnostics.Trace.WriteLineIf(ElveRo.PG5.MessageWindow.MW_Global.MessageWindowSwitch.TraceInfo, string.Format("Info: Client name not found ('{0}').", sClientName));
			return false;
		}
		
		#region Clear List
		public void ClearList() {
			if (listview_MsgWnd.Items.Count > 0)
				listview_MsgWnd.Items.Clear();
		}
		#endregion
		#region SetMessagesToList
		public void SetMessages(MessageList messages) {
			this.listview_MsgWnd.SuspendLayout();
			//delete older messages with same item
			foreach (MessageData md_toAdd in messages.Messages) {
				foreach (ListViewItem lvi in listview_MsgWnd.Items) {
					MessageData md = lvi.Tag as MessageData;
					if (md != null) {
						if (
							((md_toAdd.Context == MessageContext.ItemContext) &&
							(md.Context == MessageContext.ItemContext) &&
							(md_toAdd.Item == md.Item))
							||
							((md_toAdd.Context == MessageContext.IDContext) &&
							(md.Context == MessageContext.IDContext) &&
							(md_toAdd.MessageID == md.MessageID))

							||

							((md_toAdd.Context == MessageContext.IDAndItemContext) &&
							(md.Context == MessageContext.IDAndItemContext) &&
							(md_toAdd.Item == md.Item) &&
							(md_toAdd.MessageID == md.MessageID))
						) {
							lvi.Remove();
						}
					}
				}
			}
			this.AddMessage(messages);
			this.listview_MsgWnd.ResumeLayout(false);
		}
		#endregion
		private void AddNewMessageList(string sClientName) {
			ListView lstv = new System.Windows.Forms.ListView();
			lstv.Parent = this;
			lstv.Visible = true;
			lstv.BorderStyle = System.Windows.Forms.BorderStyle.None;
			lstv.Dock = System.Windows.Forms.DockStyle.Fill;
			lstv.FullRowSelect = true;
			lstv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lstv.LabelWrap = false;
			lstv.Location = new System.Drawing.Point(0, 0);
			lstv.MultiSelect = false;
			lstv.HideSelection = false;
			lstv.Name = "listview_MsgWnd";
			lstv.ShowItemToolTips = true;
			lstv.SmallImageList = imageList_MW;
			lstv.TabIndex = 0;
			lstv.View = View.Details;
			lstv.Tag = sClientName;

			if (this.languageManager == null)
				this.languageManager = new LanguageManager(this);

			lstv.Columns.Add("!", 20, HorizontalAlignment.Left);
			string sColText = this.languageManager.GetMessage("@Code");
			lstv.Columns.Add(sColText, 80, HorizontalAlignment.Left);
			sColText = this.languageManager.GetMessage("@Item");
			lstv.Columns.Add(sColText, 150, HorizontalAlignment.Left);
			sColText = this.languageManager.GetMessage("@Message");
			int iMsgWidth = this.Width-250;
			lstv.Columns.Add(sColText, iMsgWidth, HorizontalAlignment.Left);
			//for auto resizing added the message width parameter

			if (this.listview_MsgWnd != null) {
				this.listview_MsgWnd.Visible = false;
				this.listview_MsgWnd.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.listview_MsgWnd_KeyPress);
				this.listview_MsgWnd.Layout -= new System.Windows.Forms.LayoutEventHandler(this.listview_MsgWnd_Layout);
				this.listview_MsgWnd.DoubleClick -= new System.EventHandler(this.listview_MsgWnd_DoubleClick);
			}
			this.listview_MsgWnd = lstv;
			this.listview_MsgWnd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listview_MsgWnd_KeyPress);
			this.listview_MsgWnd.Layout += new System.Windows.Forms.LayoutEventHandler(this.listview_MsgWnd_Layout);
			this.listview_MsgWnd.DoubleClick += new System.EventHandler(this.listview_MsgWnd_DoubleClick);

			this.listViews.Add(lstv);
		}
		#region AddMessageToList
		private void AddMessage(MessageList messages) {
			foreach (MessageData message in messages.Messages) {
				if (message.Level != MessageLevel.NoError) {
					ListViewItem lvItem = new ListViewItem(string.Empty, (int)message.Level);
					lvItem.SubItems.Add(message.MessageIDString);
					lvItem.SubItems.Add(message.Item);
					lvItem.SubItems.Add(message.Description);

					lvItem.Tag = message;

					listview_MsgWnd.Items.Add(lvItem);
					listview_MsgWnd.GridLines = true;
				}
			}
		}
		#endregion
		#region Set Language
		public void SetLanguage() {
			if (this.languageManager == null)
				this.languageManager = new LanguageManager(this);
			string sText;
			//aby default this scales all controls to match the current language (All controls must be
			//named correctly as @ControlName to get current language from the dll
			//for automatic scaling
			this.languageManager.SetControlLanguage(this);
			foreach (ListView lv in listViews) {
				sText = this.languageManager.GetMessage("@Code");
				lv.Columns[1].Text = sText;
				sText = this.languageManager.GetMessage("@Item");
				lv.Columns[2].Text = sText;
				sText = this.languageManager.GetMessage("@Message");
				lv.Columns[3].Text = sText;
				lv.Items.Clear();
			}

		}
		#endregion
		#region Context menu
		private void OnGotoError(object sender, System.EventArgs e) {
			if ((MWMessageSelected != null) && (listview_MsgWnd.SelectedItems.Count != 0))
				MWMessageSelected(this, new MessageSelectionEventArgs((MessageData)listview_MsgWnd.SelectedItems[0].Tag));
		}
		private void OnClearAll(object sender, System.EventArgs e) {
			this.ClearList();
		}
		private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e) {
		}
		private void OnContextMenuOpened(object sender, System.EventArgs e) {
			bool bSelected = (this.listview_MsgWnd.Items.Count > 0);
			foreach (ToolStripMenuItem item in this.contextMenuStrip1.Items)
				item.Enabled = bSelected;
		}
		#endregion
		#region Dispose
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElveRo.PG5.MessageWindow.MessageWindow));
			this.imageList_MW = new System.Windows.Forms.ImageList(this.components);
			this.toolTip_MW = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.gotoErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearAlllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList_MW
			// 
			this.imageList_MW.Images.AddStrip((System.Drawing.Image)(resources.GetObject("imageList_MW.ImageStrip")));
			this.imageList_MW.TransparentColor = System.Drawing.Color.White;
			this.imageList_MW.Images.SetKeyName(0, "");
			this.imageList_MW.Images.SetKeyName(1, "");
			this.imageList_MW.Images.SetKeyName(2, "");
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gotoErrorToolStripMenuItem,
            this.clearAlllToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(163, 48);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
			this.contextMenuStrip1.Opened += new System.EventHandler(this.OnContextMenuOpened);
			// 
			// gotoErrorToolStripMenuItem
			// 
			this.gotoErrorToolStripMenuItem.Name = "gotoErrorToolStripMenuItem";
			this.gotoErrorToolStripMenuItem.ShortcutKeyDisplayString = "Enter";
			this.gotoErrorToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
			this.gotoErrorToolStripMenuItem.Text = "&Goto Error";
			this.gotoErrorToolStripMenuItem.Click += new System.EventHandler(this.OnGotoError);
			// 
			// clearAlllToolStripMenuItem
			// 
			this.clearAlllToolStripMenuItem.Name = "clearAlllToolStripMenuItem";
			this.clearAlllToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
			this.clearAlllToolStripMenuItem.Text = "&Clear All";
			this.clearAlllToolStripMenuItem.Click += new System.EventHandler(this.OnClearAll);
			// 
			// MessageWindow
			// 
			this.ContextMenuStrip = this.contextMenuStrip1;
			this.Name = "MessageWindow";
			this.Size = new System.Drawing.Size(160, 120);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MessageWindow_HelpRequested);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region fields
		private LanguageManager languageManager = null;
		private HelpManager helpManager = null;
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listview_MsgWnd;
		private System.Windows.Forms.ToolTip toolTip_MW;
		private System.Windows.Forms.ImageList imageList_MW;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem gotoErrorToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem clearAlllToolStripMenuItem;
		#endregion
		#region Delegates
		public delegate void DelegateMessageSelected(object sender, MessageSelectionEventArgs e);
	}
	
	public class MessageSelectionEventArgs: EventArgs {
		private MessageData message;

		public MessageSelectionEventArgs(MessageData message) {
			this.message = message;
		}

		public MessageData Message {
			get {
				return message;
			}
		}
	}
	
	#endregion
}
