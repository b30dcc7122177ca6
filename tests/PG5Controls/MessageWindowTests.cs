/*
 * Feeds MessageLists to a MessageWindow in a shown form and reads the visible ListView back as
 * image index, ID and item. It checks that a later list replaces the earlier messages for each
 * item and that each client view keeps its own rows. It also checks that a double-click raises
 * MWMessageSelected only when a row is selected.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.Messages;
using ElveRo.PG5.MessageWindow;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class MessageWindowTests
    {
        private static ListView Shown(MessageWindow window)
        {
            // Single fails the test unless exactly one ListView is visible.
            return window.Controls.OfType<ListView>().Single(list => list.Visible);
        }

        private static string[] Rows(MessageWindow window)
        {
            return Shown(window).Items.Cast<ListViewItem>().Select(item => item.ImageIndex + " " + item.SubItems[1].Text + " " + item.SubItems[2].Text).ToArray();
        }

        [Fact]
        public void Messages_ListedPerClient_NewerReplaceOlder_SelectionRaisesTheEvent()
        {
            using (Form form = new Form())
            {
                MessageWindow window = new MessageWindow();
                form.Controls.Add(window);
                form.Show();
                MessageData selected = null;
                window.MWMessageSelected += (sender, e) => selected = e.Message;

                window.SetClientMessageView("Build");
                MessageList build = new MessageList();
                build.AddMessage("ER_0012", "Motor", null, "Address out of range", MessageContext.ItemContext);
                build.AddMessage("WR_0003", "Pump", null, "Unused", MessageContext.ItemContext);
                build.AddMessage("NT_0001", "Probe", null, "Renamed", MessageContext.ItemContext);
                window.SetMessages(build);
                // The image index follows the ID prefix: ER gives 0, WR gives 1 and NT gives 2.
                Assert.Equal(new[] { "0 ER_0012 Motor", "1 WR_0003 Pump", "2 NT_0001 Probe" }, Rows(window));

                MessageList again = new MessageList();
                again.AddMessage("OK_0001", "Motor", null, MessageContext.ItemContext);
                again.AddMessage("WR_0004", "Pump", null, MessageContext.ItemContext);
                window.SetMessages(again);
                // Motor's OK message clears its error without adding a row, and WR_0004 replaces
                // Pump's warning. Probe's note is untouched and now comes first.
                Assert.Equal(new[] { "2 NT_0001 Probe", "1 WR_0004 Pump" }, Rows(window));

                window.SetClientMessageView("Download");
                Assert.Empty(Rows(window));
                window.SetClientMessageView("Build");
                // Switching back shows the Build rows again.
                Assert.Equal(2, Rows(window).Length);

                // OnDoubleClick is protected, so it is invoked by reflection to act as a user's
                // double-click.
                MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
                doubleClick.Invoke(Shown(window), new object[] { EventArgs.Empty });
                Assert.Null(selected);
                Shown(window).Items[1].Selected = true;
                doubleClick.Invoke(Shown(window), new object[] { EventArgs.Empty });
                Assert.Equal("WR_0004", selected.MessageIDString);
            }
        }
    }
}
