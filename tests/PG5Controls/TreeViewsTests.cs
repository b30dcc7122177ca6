/*
 * Exercises the tree list view on shown forms: expanding and collapsing rows, in-place editing
 * with validation, column widths kept under the control's name, and key handling on a hidden first
 * column. It also checks a checkbox tree whose checks spread down a subtree.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElveRo.PG5;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class TreeViewsTests
    {
        /// <summary>
        /// Both halves of the width test call this with the same name, so the second list finds the
        /// widths the first one left.
        /// </summary>
        private static TreeListView NewList(Form form, string name)
        {
            TreeListView list = new TreeListView { Name = name };
            list.Columns.Add("", 20);
            list.Columns.Add("Name", 100);
            list.Columns.Add("Value", 80);
            form.Controls.Add(list);
            return list;
        }

        /// <summary>
        /// Dark pixels on the screen where the control is, after the pending paints.
        /// </summary>
        private static int DarkPixelsOnScreen(Control control)
        {
            // Ten rounds of message pumping with 20 ms sleeps, about 200 ms in all, let queued
            // paints reach the screen before it is read. The count comes from the real screen, so
            // anything overlapping the control would change it.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Rectangle area = control.RectangleToScreen(control.ClientRectangle);
            using (Bitmap bitmap = new Bitmap(area.Width, area.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
                // A pixel counts as dark when its brightness is under 0.3 on the 0 to 1 scale.
                return Enumerable.Range(0, area.Width).Sum(x => Enumerable.Range(0, area.Height).Count(y => bitmap.GetPixel(x, y).GetBrightness() < 0.3f));
            }
        }

        [Fact]
        public void TreeListView_ExpandsCollapsesEditsAndKeepsColumnWidths()
        {
            // A new name each run: the widths kept under it are this run's.
            string name = "PartsList" + System.Guid.NewGuid().ToString("N");
            using (Form form = new Form())
            {
                TreeListView list = NewList(form, name);
                form.Show();
                TreeListView.Node motor = list.Nodes.Add("Motor");
                motor.Cells.Add("3");
                motor.AddChildNode("Speed").Cells.Add("50");
                motor.AddChildNode("Load").Cells.Add("7");
                // Children stay out of Items until their parent is expanded, so only Motor shows.
                Assert.Single(list.Items);

                list.ExpandAll();
                // Rows list the parent first, then its children in insertion order, and each row's
                // Tag holds its node.
                Assert.Equal(new[] { "Motor", "Speed", "Load" }, new[] { 0, 1, 2 }.Select(i => ((TreeListView.Node)list.Items[i].Tag).Text));
                motor.Expanded = false;
                Assert.Single(list.Items);

                string status = null;
                list.StatusBarMessageMethod = (message, error) => status = message;
                motor.Editor = TreeListView.Editor.TextBox;
                motor.ValidateMethod = (ref object value, object tag, int index, bool modified) => (string)value == "" ? "Name missing" : null;
                list.Items[0].Focused = true;
                // With row 0 focused, BeginEditing opens the node's text box editor on that row.
                list.BeginEditing(null, 0);
                list.GetEditControl().Text = "";
                int emptyEditor = DarkPixelsOnScreen(list.GetEditControl());
                list.GetEditControl().Text = "Pump";
                // The same editor is measured empty and then filled, and it must show more dark
                // pixels when filled, so the text is painted and not only stored.
                Assert.True(DarkPixelsOnScreen(list.GetEditControl()) > emptyEditor, "the typed text shows");
                Assert.True(list.EndEditing(true));
                Assert.Equal("Pump", motor.Text);
                list.BeginEditing("", -1);
                // Starting from empty text, the commit fails. The validator's message goes to the
                // status callback, the node keeps Pump, and the editor stays open until
                // EndEditing(false) drops it.
                Assert.False(list.EndEditing(true));
                Assert.Equal("Name missing", status);
                Assert.Equal("Pump", motor.Text);
                Assert.True(list.Editing);
                list.EndEditing(false);

                // Changed just before the form is disposed; the second form must get 140 back.
                list.Columns[2].Width = 140;
            }
            using (Form form = new Form())
            {
                TreeListView list = NewList(form, name);
                form.Show();
                list.Nodes.Add("Motor");
                Assert.Equal(140, list.Columns[2].Width);
            }
        }

        private class KeyedList : TreeListView
        {
            /// <summary>
            /// OnKeyDown is protected; this opens it to the test.
            /// </summary>
            public void Press(Keys key) { OnKeyDown(this, new KeyEventArgs(key)); }
        }

        [Fact]
        public void TreeListView_ChildRowsFollowTheirParentAndLeftStopsOnAHiddenFirstColumn()
        {
            using (Form form = new Form())
            {
                TreeListView list = NewList(form, "");
                form.Show();
                TreeListView.Node motor = list.Nodes.Add("Motor");
                list.Nodes.Add("Pump");
                motor.AddChildNode("Speed");
                motor.Expanded = true;
                motor.AddChildNode("Load");
                // Load is added after Motor was expanded, yet it lands under Motor, before the
                // sibling Pump.
                Assert.Equal(new[] { "Motor", "Speed", "Load", "Pump" },
                    list.Items.Cast<ListViewItem>().Select(item => ((TreeListView.Node)item.Tag).Text));
            }
            using (Form form = new Form())
            {
                KeyedList list = new KeyedList { NoButtonColumn = true, SelectableButtonColumn = true };
                list.Columns.Add("Name", 100);
                form.Controls.Add(list);
                form.Show();
                list.Nodes.Add("Motor");
                list.Items[0].Focused = true;
                list.Press(Keys.Left);
                // With the button column hidden but selectable, Left from the focused row leaves
                // the selected cell at index 1.
                Assert.Equal(1, list.SelectedCellIndex);
            }
        }

        [Fact]
        public void CheckboxTreeView_CheckingANodeChecksItsSubtree()
        {
            using (Form form = new Form())
            {
                CheckboxTreeView tree = new CheckboxTreeView();
                form.Controls.Add(tree);
                form.Show();
                TreeNode io = tree.Nodes.Add("IO");
                TreeNode slot = io.Nodes.Add("Slot 0");
                TreeNode channel = slot.Nodes.Add("Channel 1");

                io.Checked = true;
                // Checking the root checks every node below it, two levels deep.
                Assert.True(slot.Checked && channel.Checked);

                io.Checked = false;
                Assert.False(slot.Checked || channel.Checked);
                channel.Checked = true;
                // Checking a child whose ancestors are unchecked does not stick.
                Assert.False(channel.Checked);
            }
        }
    }
}
