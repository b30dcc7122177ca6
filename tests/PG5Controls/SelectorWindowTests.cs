/*
 * Fills a selector window with two categories of objects, then checks selection by name, the
 * description pane, highlighting and the double-click event, all on one shown form.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.SelectorWindow;
using ElveRo.PG5.XmlTemplateManager;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class SelectorWindowTests
    {
        private static LanverexObjectData Data(string name, string desc)
        {
            // Info is the description plus " info", so the pane for Pump reads "Pump", a newline,
            // then "Pump info".
            return new LanverexObjectData { Name = name, Desc = desc, Info = desc + " info" };
        }

        [Fact]
        public void Selector_ListsSelectsHighlightsAndReportsADoubleClick()
        {
            using (Form form = new Form())
            {
                SelectorWindow selector = new SelectorWindow();
                form.Controls.Add(selector);
                form.Show();
                selector.BeginUpdate();
                TreeNode drives = selector.AddCategory(Data("drives", "Drives"));
                selector.AddObject(drives, Data("motor", "Motor"));
                selector.AddObject(drives, Data("pump", "Pump"));
                selector.AddObject(selector.AddCategory(Data("sensors", "Sensors")), Data("probe", "Probe"));
                selector.EndUpdate();
                LanverexObjectData picked = null;
                selector.DoubleClickEvent += (sender, e) => picked = e.ObjectData;

                Assert.True(selector.SelectObject("pump"));
                // An unknown name returns false, and the earlier selection of pump stays in place.
                Assert.False(selector.SelectObject("valve"));
                Assert.Equal("pump", selector.GetSelectedObject().Name);
                Assert.Equal("Pump\nPump info", DialogDriver.Field<RichTextBox>(selector, "richTextBox1").Text);

                selector.HighlightObjects(new[] { "pump" });
                TreeView tree = DialogDriver.Field<TreeView>(selector, "treeView1");
                // Highlighting pump turns both pump and its parent category blue, while the other
                // object and the other category stay black.
                Assert.Equal(new[] { Color.Blue, Color.Black, Color.Blue, Color.Black },
                    new[] { drives.ForeColor, drives.Nodes[0].ForeColor, drives.Nodes[1].ForeColor, tree.Nodes[1].ForeColor });

                selector.SelectObject("probe");
                // OnDoubleClick is protected, so reflection raises it on the private tree; the
                // event then reports the object selected just before it, probe.
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { EventArgs.Empty });
                Assert.Equal("probe", picked.Name);
            }
        }
    }
}
