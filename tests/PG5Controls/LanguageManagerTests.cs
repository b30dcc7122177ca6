/*
 * Writes a dictionary file with a section for one form and a Messages section, then loads it into
 * LanguageManager. It checks the form, control and context-menu texts, message lookups by @key and
 * by form and control, and a localized message box. The message box is modal, so a DialogDriver
 * step captures its text and caption from inside its loop and answers OK.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElveRo.PG5.LanguageManagement;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class LanguageManagerTests
    {
        // A dictionary named by the caller is read from the program folder (Application.StartupPath), which under the
        // test host is the SDK's: the file is written to the temp folder and named relative to the program folder.
        private static string FromStartupPath(string file)
        {
            // The trailing slash makes MakeRelativeUri treat the startup path as a folder, e.g.
            // /a/b and /tmp/f give ../../tmp/f; unescaping turns %20 back into spaces.
            return Uri.UnescapeDataString(new Uri(Application.StartupPath + "/").MakeRelativeUri(new Uri(file)).ToString());
        }

        [Fact]
        public void FormAndContextMenuTranslatedFromDictionary_MessagesAndMessageBoxLocalized()
        {
            string file = Path.Combine(Path.GetTempPath(), "LanguageManagerTests.saiatext");
            // Keys are a control or form Name plus .en; PumpForm_CM_0 names context menu item 0.
            File.WriteAllText(file, "[PumpForm]\nPumpForm.en=Pump station\nbuttonStart.en=Start pump\nPumpForm_CM_0.en=&Stop all\n" +
                "[Messages]\nTankFull.en=Tank {0} is full.\nPumpTitle.en=Pump\n");
            LanguageManager languageManager = new LanguageManager(FromStartupPath(file));

            using (Form form = new Form { Name = "PumpForm", Text = "Form1" })
            {
                Button start = new Button { Name = "buttonStart", Text = "button1" };
                Label level = new Label { Name = "labelLevel", Text = "Level" };
                form.Controls.AddRange(new Control[] { start, level });
                ContextMenu menu = new ContextMenu(new[] { new MenuItem("menuItem1"), new MenuItem("-"), new MenuItem("menuItem3") });
                form.Show();

                languageManager.SetControlLanguage(form, menu);
                // The label and menu item 2 have no entry, so they keep their text.
                Assert.Equal(new[] { "Pump station", "Start pump", "Level" }, new Control[] { form, start, level }.Select(c => c.Text));
                Assert.Equal(new[] { "&Stop all", "-", "menuItem3" }, menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));

                Assert.Equal("Pump", languageManager.GetMessage("@PumpTitle"));
                // A key with no entry comes back as given; a lookup by form and control returns
                // the control name.
                Assert.Equal("@PumpStop", languageManager.GetMessage("@PumpStop"));
                // "@B." messages come from the base dictionary shipped beside the library.
                Assert.Equal("No printer is installed.", languageManager.GetMessage("@B.NoPrinter"));
                Assert.Equal("Start pump", languageManager.GetMessage("PumpForm", "buttonStart"));
                Assert.Equal("labelLevel", languageManager.GetMessage("PumpForm", "labelLevel"));

                string text = null, caption = null;
                using (new DialogDriver(() =>
                {
                    Form box = DialogDriver.Open<Form>();
                    if (box == null || box.GetType().Name != "MessageBoxForm")
                        return false;
                    // Mono's message box keeps its text in a field of its own.
                    text = DialogDriver.Field<string>(box, "msgbox_text");
                    caption = box.Text;
                    return DialogDriver.Answer("OK");
                }))
                {
                    // T1 fills the {0} of TankFull; the caption comes from the PumpTitle key.
                    languageManager.Show(form, "@TankFull", "T1", "@PumpTitle", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Assert.Equal("Tank T1 is full.", text);
                Assert.Equal("Pump", caption);
            }
            File.Delete(file);
        }
    }
}
