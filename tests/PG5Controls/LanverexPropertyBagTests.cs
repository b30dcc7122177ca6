/*
 * Puts a PropertyTable in a PropertyGrid and checks that the converter and editor named by type on
 * each PropertySpec call back to the table. GetStringHandler gives the standard values and
 * ModalEditorHandler gives the edited value. A set through the descriptor stores the value and
 * raises SetValue.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ElveRo.PG5.LanverexPropertyBag;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class LanverexPropertyBagTests
    {
        private static ITypeDescriptorContext Row(PropertyGrid grid, string label)
        {
            // Climbs to the root and searches only the items under its categories, so a property
            // outside a category, or a missing label, gives null.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            foreach (GridItem category in root.GridItems)
                foreach (GridItem item in category.GridItems)
                    if (item.Label == label)
                        return (ITypeDescriptorContext)item;
            return null;
        }

        [Fact]
        public void PropertyTable_InAGrid_TakesItsTextsAndEditingFromTheHost()
        {
            PropertyTable table = new PropertyTable("Motor");
            PropertySpec mode = new PropertySpec("Mode", typeof(string)) { Category = "Drive", ConverterTypeName = typeof(PropertyBagStandardValuesConverter).AssemblyQualifiedName };
            PropertySpec speed = new PropertySpec("Speed", typeof(string)) { Category = "Drive", EditorTypeName = typeof(PropertyBagModalEditor).AssemblyQualifiedName, StandardValues = new[] { "Slow", "Fast" } };
            table.Properties.Add(mode);
            table.Properties.Add(speed);
            table["Mode"] = "Off";
            // One semicolon-separated string becomes three standard values.
            table.GetStringHandler = (context, value) => "Off;On;Auto";
            // The edit appends !, so Slow comes back as Slow!.
            table.ModalEditorHandler = (context, provider, value) => value + "!";
            string changed = null;
            table.SetValue += (sender, e) => changed = e.Property.Name + "=" + e.Value;

            using (Form form = new Form())
            {
                PropertyGrid grid = new PropertyGrid();
                form.Controls.Add(grid);
                form.Show();
                PropertyBagUtils.InitPropertyGrid(grid);
                grid.SelectedObject = table;

                ITypeDescriptorContext modeRow = Row(grid, "Mode");
                TypeConverter converter = modeRow.PropertyDescriptor.Converter;
                Assert.Equal(new object[] { "Off", "On", "Auto" }, converter.GetStandardValues(modeRow).Cast<object>());
                // Exclusive means the standard values are the only allowed ones.
                Assert.True(converter.GetStandardValuesExclusive(modeRow));
                Assert.Equal("Off", modeRow.PropertyDescriptor.GetValue(table));

                modeRow.PropertyDescriptor.SetValue(table, "Auto");
                Assert.Equal("Auto", table["Mode"]);
                Assert.Equal("Mode=Auto", changed);

                ITypeDescriptorContext speedRow = Row(grid, "Speed");
                // StandardValues set on the spec reach the descriptor unchanged.
                Assert.Equal(new[] { "Slow", "Fast" }, ((PropertyBag.PropertySpecDescriptor)speedRow.PropertyDescriptor).StandardValues);
                // No service provider is passed, because the handler uses only the value.
                object edited = ((System.Drawing.Design.UITypeEditor)speedRow.PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(speedRow, null, "Slow");
                Assert.Equal("Slow!", edited);
            }
        }
    }
}
