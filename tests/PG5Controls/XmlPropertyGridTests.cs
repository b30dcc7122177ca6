/*
 * Tests the grid control by showing it on a form, loading the property list below into it and
 * editing rows the way a user would. xUnit builds a fresh instance per test, so each test gets its
 * own form, grid and document. The grid's PropertyValueChanged event swaps the shown element for
 * the one it reports, so Value always reads what the grid last wrote back. Rows are edited in
 * three ways: through the selected row's descriptor and converter (Type), through Mono's own row
 * SetValue reached by reflection (TypeInTheRow), or through real key events on the X server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ElveRo.PG5;
using ElveRo.PG5.Messages;
using ElveRo.PG5.XmlPropertyGrid;
using ElveRo.PG5.XmlTemplateManager;
using Xunit;

namespace Tests.PG5Controls
{
    // Mono's WinForms is not safe for controls made on several threads at once: the tests with controls run one by one.
    [Collection("WinForms")]
    public class XmlPropertyGridTests : IDisposable
    {
        /// <summary>
        /// One category with one item of each type the tests touch. Count's Value (3) differs from
        /// its Default (1), so undo and set-default both show a change. Its range of 0 to 10 makes
        /// 11 the first refused number. The newer item needs firmware 2.0 through minfwacc.
        /// </summary>
        internal const string PropertyList =
            "<PropertyList><Category name='general'><Desc>General</Desc>" +
            "<Item name='count' type='int'><Desc>Count</Desc><Default>1</Default><Value>3</Value><Range min='0' max='10'/></Item>" +
            "<Item name='size' type='uint'><Desc>Size</Desc><Default>0</Default><Value>5</Value><Range min='0' max='100'/></Item>" +
            "<Item name='label' type='text'><Desc>Label</Desc><Default>A</Default><Value>Motor</Value><Length min='1' max='8'/></Item>" +
            "<Item name='mode' type='stringlist'><Desc>Mode</Desc><Default>0</Default><Value>0</Value>" +
            "<StringList><StringItem value='0'>Off</StringItem><StringItem value='1'>On</StringItem></StringList></Item>" +
            "<Item name='ip' type='ipaddress'><Desc>IP</Desc><Default>192.168.0.1</Default><Value>192.168.0.1</Value></Item>" +
            "<Item name='pwd' type='" + XPG_Global.sTYPE_PASSWORD + "'><Desc>Password</Desc><Default>00000000</Default><Value>00000000</Value></Item>" +
            "<Item name='pair' type='uintpair'><Desc>Pair</Desc><Default>0,0</Default><Value>1,2</Value></Item>" +
            "<Item name='newer' type='int' minfwacc='2.0'><Desc>Newer</Desc><Default>0</Default><Value>4</Value></Item>" +
            "</Category></PropertyList>";

        private readonly Form form = new Form();
        private readonly XmlPropertyGrid grid = new XmlPropertyGrid();
        private readonly XmlDocument doc = new XmlDocument();
        /// <summary>
        /// Starts as the loaded root and is replaced by each PropertyValueChanged, so Value reads
        /// the element the grid reported last rather than the one first handed in.
        /// </summary>
        private XmlElement shown;

        public XmlPropertyGridTests()
        {
            form.Controls.Add(grid);
            form.Show();
            doc.LoadXml(PropertyList);
            shown = doc.DocumentElement;
            // The handler is attached before SetProperties, so no change event raised from then on
            // is missed.
            grid.PropertyValueChanged += (s, e) => shown = e.Properties;
            grid.SetProperties("Module", shown);
        }

        public void Dispose()
        {
            // Disposing the form also disposes the grid it holds.
            form.Dispose();
        }

        private string Value(string name)
        {
            // The XPath searches the whole element for the first Item with that name. When no item
            // matches, SelectSingleNode gives null and reading InnerText throws.
            return shown.SelectSingleNode("//Item[@name='" + name + "']/Value").InnerText;
        }

        // Selects the row as the user does, and types text into it.
        private PropertyDescriptor Select(string name)
        {
            grid.SelectPropertyGridItem(name);
            // The descriptor comes from whatever row SelectPropertyGridItem left selected, so the
            // name must match a shown row.
            PropertyDescriptor descriptor = grid.property_Grid.SelectedGridItem.PropertyDescriptor;
            descriptor.GetValue(grid.property_Grid.SelectedObject);
            return descriptor;
        }

        private void Type(string name, string text)
        {
            PropertyDescriptor descriptor = Select(name);
            // The text goes through the row's own converter and then SetValue. If either one
            // refuses it, the call throws, which the tests check with ThrowsAny.
            descriptor.SetValue(grid.property_Grid.SelectedObject, descriptor.Converter.ConvertFrom(text));
        }

        // Text typed into the selected row of Mono's grid: the row hands the string on as it is.
        private void TypeInTheRow(string name, string text)
        {
            Select(name);
            GridItem row = grid.property_Grid.SelectedGridItem;
            // The method is looked up on the row's runtime type by its signature (object, out
            // string), and the out slot is passed as null. Unlike Type, a refused text here does
            // not throw; the test then checks that the value is unchanged.
            row.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(row, new object[] { text, null });
        }

        private GridItem[] Rows()
        {
            // Pending messages are handled before the rows are read.
            Application.DoEvents();
            GridItem root = grid.property_Grid.SelectedGridItem;
            // Climbs from the selected row to the root, whichever row is selected.
            while (root.Parent != null)
                root = root.Parent;
            // Flattens exactly two levels, categories and then their children, so the result holds
            // item rows only.
            return root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).ToArray();
        }

        [Fact]
        public void Edit_IsWrittenIntoTheValue_OutOfRangeRefused_UndoRedo()
        {
            // A descriptor's Name is the item's Desc text, not its name attribute.
            Assert.Equal("Count", Select("count").Name);
            // 11 is one above the range's max of 10.
            Assert.ThrowsAny<Exception>(() => Type("count", "11"));

            Type("count", "7");
            Assert.Equal("7", Value("count"));
            Assert.True(grid.CanUndo);

            grid.Undo();
            // Undo goes back to the 3 from the XML's Value, and Redo applies the 7 again.
            Assert.Equal("3", Value("count"));
            grid.Redo();
            Assert.Equal("7", Value("count"));
        }

        [Fact]
        public void SameRowTypedTwiceWithReturn_TakesBothTimes()
        {
            // Keys pressed on the X server, with the pointer over the grid, reach the grid as the user's do.
            IntPtr display = XServer.Open();
            // The pointer rests centred, 5 pixels above the grid's bottom edge.
            XServer.MovePointer(display, grid.PointToScreen(new Point(grid.Width / 2, grid.Height - 5)));
            Select("count");
            Func<Control, IEnumerable<Control>> all = null;
            // The lambda calls itself, so the variable has to exist, as null, before the lambda is
            // assigned to it. It yields the control first and then all of its descendants, depth
            // first.
            all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
            TextBox editor = all(grid).OfType<TextBox>().First();
            string[] typed = { "7", "8" }, taken = new string[2];
            int edit = 0;
            // The tick has already incremented edit before the keys go out, so the first change
            // fills taken[0]. An edit that raises no event leaves a null in its slot, and the
            // final assert fails.
            grid.PropertyValueChanged += delegate { taken[edit - 1] = Value("count"); };
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                // After both values have been typed, closing the form ends Application.Run below.
                if (edit == typed.Length)
                {
                    timer.Stop();
                    form.Close();
                    return;
                }
                // As a click on the selected row does, the row's editor takes the keys.
                editor.Focus();
                // End, BackSpace, the digit, Return
                XServer.Press(display, 0xff57, 0xff08, typed[edit++][0], 0xff0d);
            };
            timer.Start();
            // Runs the form's message loop, so timer ticks and the X key events are handled on
            // this thread.
            Application.Run(form);
            // Each Return must commit its own value: 7 first, then 8 in the same row.
            Assert.Equal(typed, taken);
        }

        [Fact]
        public void TypedItems_AreWrittenInTheirXmlForm()
        {
            Type("mode", "On");
            Type("pair", "3,4");
            Type("ip", "10.0.0.2");
            Type("pwd", "ABC1");
            Type("label", "Pump");

            // The string list stores the chosen item's value attribute, so "On" is stored as "1".
            Assert.Equal("1", Value("mode"));
            // The pair is written back with a space after the comma.
            Assert.Equal("3, 4", Value("pair"));
            Assert.Equal("10.0.0.2", Value("ip"));
            // The password is stored as the PasswordToUInt32 result in eight hex digits.
            Assert.Equal(ElveRo.PG5.WelriLia.PasswordToUInt32("ABC1").ToString("X8"), Value("pwd"));
            Assert.Equal("Pump", Value("label"));
            // "TooLongText" has 11 characters, over the label's Length max of 8.
            Assert.ThrowsAny<Exception>(() => Type("label", "TooLongText"));
            // 300 does not fit in an IPv4 octet, which tops out at 255.
            Assert.ThrowsAny<Exception>(() => Type("ip", "300.1.1.1"));
            Assert.ThrowsAny<Exception>(() => Type("pwd", "abc"));
        }

        [Fact]
        public void TextTypedInMonosGrid_GoesThroughTheConverter()
        {
            TypeInTheRow("label", "TooLongText");
            TypeInTheRow("ip", "300.1.1.1");
            TypeInTheRow("pwd", "abc");
            // All three refused texts left the original values in place.
            Assert.Equal("Motor", Value("label"));
            Assert.Equal("192.168.0.1", Value("ip"));
            Assert.Equal("00000000", Value("pwd"));

            TypeInTheRow("ip", "010.0.0.2");
            // The leading zero is dropped, so "010" is stored as "10".
            Assert.Equal("10.0.0.2", Value("ip"));
        }

        [Fact]
        public void TemplateObjectsOfADevice_ShowTheirOwnRows()
        {
            LanverexObjectManager om = new LanverexObjectManager();
            // Loading the English index for version 2.0 must succeed before any objects can be
            // created.
            Assert.True(om.LoadIndex("en", VersionEx.Parse("2.0", '.'), VersionEx.Parse("2.0", '.')));
            XmlDocument deviceDoc = new XmlDocument();
            // The device node is created under a fresh root element of its own document.
            XmlElement device = (XmlElement)om.CreateObjectNode("pcd.device.pcd3m5540", deviceDoc.AppendChild(deviceDoc.CreateElement("LanverexObjectData")));

            grid.SetProperties("CPU", "this.this", (XmlElement)om.MergePropertiesAndData("pcd.controller.pcd3m5540", null), device, "");
            // Rows is read after SetProperties, so it sees the CPU object's rows.
            Assert.Equal("1.10.0.0", Rows().Single(row => row.Label == "maxfirmwareversion").Value);

            // a firmware version that the list lacks goes back to the default, and the rows follow the default
            XmlElement cpu = (XmlElement)om.MergePropertiesAndData("pcd.controller.pcd3m5540", null);
            cpu.SelectSingleNode("//Item[@name='firmwareversion']/Value").InnerText = "1.12.0.0";
            cpu.SelectSingleNode("//Category[@name='firmware']").InnerXml += "<Item name='newer' type='int' minfwacc='1.10'><Default>0</Default><Value>0</Value></Item>";
            grid.SetProperties("CPU", "this.this", cpu, device, "");
            // The test's expectation is that the default this version falls back to lies below the
            // added item's 1.10 minimum, so the row is shown read-only.
            Assert.True(Rows().Single(row => row.Label == "newer").PropertyDescriptor.IsReadOnly);

            grid.SetProperties("Ethernet", "onboardcomms.ethernet", (XmlElement)om.MergePropertiesAndData("pcd.onboard.ethernet", null), device, "");
            // Eleven item rows counted across all categories, one of them the IP address.
            Assert.Equal(11, Rows().Length);
            Assert.Contains(Rows(), row => row.Label == "ipaddress");
        }

        [Fact]
        public void SetDefault_FromTheContextMenu()
        {
            Type("count", "9");
            Select("count");

            // The first menu item puts the selected row back to its Default, so count goes from 9
            // to 1.
            grid.property_Grid.ContextMenu.MenuItems[0].PerformClick();

            Assert.Equal("1", Value("count"));
        }

        [Fact]
        public void ItemBeyondTheFirmware_IsReadOnlyWithTheReason()
        {
            PropertyDescriptor newer = Select("newer");

            Assert.True(newer.IsReadOnly);
            // The row shows the firmware requirement in place of its stored 4.
            Assert.Equal("Need Firmware >= V2.0", newer.GetValue(grid.property_Grid.SelectedObject));
            Assert.False(Select("count").IsReadOnly);
        }

        [Fact]
        public void ValidationScript_ReportsItsMessagesWhenTheGridIsLeft()
        {
            XmlElement script = doc.CreateElement("PropertyValidationScript");
            // Count is 3, so the script adds ER_0042 to its message list.
            script.InnerText = "if (PropTool.GetPropertyValueString(\"count\") == \"3\") messageList.AddMessage(\"ER_0042\", sItem, sItemLocation);";
            doc.DocumentElement.AppendChild(script);
            // the script's firmware lookup reads the device
            grid.SetProperties("Module", "", doc.DocumentElement, doc.CreateElement("Object"), "");
            MessageList reported = null;
            grid.ValidationErrorHandler += (s, e) => reported = e.Messages;

            // OnValidating is protected, so it is called through reflection, as leaving the grid
            // would raise it. If the handler never fires, reported stays null and the assert below
            // throws.
            typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new CancelEventArgs() });

            Assert.Equal("ER_0042", ((MessageData)reported.Messages[0]).MessageIDString);
        }

        [Fact]
        public void SplitterPosition_FollowsThePercentage()
        {
            grid.Width = 400;
            // 30 percent of 400 pixels is 120 pixels.
            grid.SplitterPositionPercentage = 30;

            // The percentage is read back from the pixel position, so a point either side of 30 is
            // allowed.
            Assert.InRange(grid.SplitterPositionPercentage, 29, 31);
        }

        [Fact]
        public void SingleRange_FractionalBoundUnderACommaCulture_IsKept()
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal mark, while the bound is written with a point.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                SingleRange range = new SingleRange();
                range.Min = "1.5";
                Assert.Equal(1.5f, range.GetMin());
            }
            finally
            {
                // The thread's culture is restored even when the assert fails, so later tests are
                // not affected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
