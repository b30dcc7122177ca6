/*
 * A TreeView whose checkboxes are always on and which keeps check states consistent down the tree.
 * Checking or unchecking a node applies the same state to its whole subtree and colours it black
 * or gray. A node whose parent is unchecked cannot be toggled. Double-clicks on a checkbox are
 * swallowed, and a right-click selects the node under the cursor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5
{
  public class CheckboxTreeView : TreeView
  {
    /// <summary>
    /// These are the standard Win32 message codes for a left double-click and a right button press.
    /// </summary>
    private const int WM_LBUTTONDBLCLK = 0x0203;
    private const int WM_RBUTTONDOWN = 0x0204;
    /// <summary>
    /// This flag is set while CheckChildren propagates a state, so that the check events raised by
    /// its own changes are ignored.
    /// </summary>
    private bool bDisableCheck = false;
    private IContainer components = null;

    [Browsable(false)]
    public new bool CheckBoxes
    {
      get { return base.CheckBoxes; }
      set { base.CheckBoxes = value; }
    }

    public CheckboxTreeView()
    {
      InitializeComponent();
      CheckBoxes = true;
    }

    protected override void WndProc(ref Message m)
    {
      if (m.Msg == WM_LBUTTONDBLCLK)
      {
        // The Point(int) constructor splits LParam into x (low 16 bits) and y (high 16 bits), the
        // client coordinates of the click.
        var hittestinfo = HitTest(new Point((int)m.LParam));
        if (hittestinfo != null && hittestinfo.Location == TreeViewHitTestLocations.StateImage)
        {
          // Returning without calling base.WndProc means the base TreeView never sees a
          // double-click that lands on the checkbox image.
          m.Result = IntPtr.Zero;
          return;
        }
      }
      else if (m.Msg == WM_RBUTTONDOWN)
      {
        var hittestinfo = HitTest(new Point((int)m.LParam));
        if (hittestinfo != null)
        {
          // Node is null when the click hits empty space, so a right-click there clears the
          // selection. The selection is set before base.WndProc runs.
          SelectedNode = hittestinfo.Node;
        }
      }

      base.WndProc(ref m);
    }

    void OnAfterCheck(object sender, TreeViewEventArgs e)
    {
      if (!bDisableCheck)
      {
        CheckChildren(e.Node, e.Node.Checked);
      }
    }

    private void CheckChildren(TreeNode node, bool bChecked)
    {
      // Setting Checked on each descendant raises BeforeCheck and AfterCheck again. With the flag
      // set, OnAfterCheck does not start nested propagation, and OnBeforeCheck does not cancel a
      // child whose parent was just unchecked.
      bDisableCheck = true;

      // BeginUpdate and EndUpdate bracket the recursion, so the tree is redrawn once instead of
      // once per node.
      BeginUpdate();

      checkChildren(node, bChecked);

      EndUpdate();

      bDisableCheck = false;
    }

    private void checkChildren(TreeNode node, bool bChecked)
    {
      node.Checked = bChecked;
      // Unchecked nodes are drawn gray and checked nodes black; the node that started the change
      // is recoloured as well.
      node.ForeColor = (bChecked) ? Color.Black : Color.Gray;
      foreach (TreeNode childNode in node.Nodes)
      {
          checkChildren(childNode, bChecked);
      }
    }

    void OnBeforeCheck(object sender, TreeViewCancelEventArgs e)
    {
      // Example: if a parent is unchecked, a user click on its child is cancelled, so the child
      // stays unchecked. Top-level nodes have no parent and can always be toggled.
      if (!bDisableCheck &&
           e.Node.Parent != null &&
           !e.Node.Parent.Checked
         )
      {
        e.Cancel = true;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.CheckBoxes = true;
      this.FullRowSelect = true;
      this.LineColor = Color.Black;
      this.AfterCheck += new TreeViewEventHandler(this.OnAfterCheck);
      this.BeforeCheck += new TreeViewCancelEventHandler(this.OnBeforeCheck);
      this.ResumeLayout(false);
    }
  }
}
