/*
 * Scripts the modem list dialog through DialogDriver: it adds entries, has two names rejected,
 * edits one, deletes one and saves. It then reads the modem file and opens ChooseModemDialog on
 * the saved entry. The constructor moves an existing user modem file aside under a GUID suffix.
 * Dispose deletes the test's file and moves the kept one back.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ElveRo.PG5;
using ElveRo.PG5.ModemDialogs;
using Xunit;

namespace Tests.PG5Controls
{
    [Collection("WinForms")]
    public class ModemDialogsTests : IDisposable
    {
        // The dialogs work on the user's modem file: one that is there is kept aside and put back.
        private readonly string modemFile = LanverexLib.GetPcdModemFilePath();
        private readonly string keptFile;

        public ModemDialogsTests()
        {
            // Format N gives 32 hex digits without hyphens.
            keptFile = modemFile + "." + Guid.NewGuid().ToString("N");
            if (File.Exists(modemFile))
                File.Move(modemFile, keptFile);
        }

        public void Dispose()
        {
            File.Delete(modemFile);
            if (File.Exists(keptFile))
                File.Move(keptFile, modemFile);
        }

        private static Func<bool> Fill(string name, string init, string reset)
        {
            // Returns false until an EditModemDialog is open, so the driver tries again on a later
            // idle.
            return () =>
            {
                EditModemDialog edit = DialogDriver.Open<EditModemDialog>();
                if (edit == null)
                    return false;
                edit.ModemName = name;
                edit.InitString = init;
                edit.ResetString = reset;
                return true;
            };
        }

        private static Func<bool> Focus(string name)
        {
            return () =>
            {
                ListView list = DialogDriver.Field<ListView>(DialogDriver.Open<ModemListDialog>(), "listView1");
                // Selects and focuses the named item and clears all the others.
                foreach (ListViewItem item in list.Items)
                    item.Focused = item.Selected = item.Text == name;
                return true;
            };
        }

        [Fact]
        public void ModemList_AddEditDeleteAndSave_ThenChooseFromTheSavedFile()
        {
            DialogResult result;
            // After the first entry is added, two names each bring a message box: one equal to the
            // first once trimmed, and one containing =. After OK, the same edit dialog stays open
            // and is filled again. Then the first entry is edited, the second is deleted with Yes,
            // and the list is saved with OK.
            using (new DialogDriver(
                () => DialogDriver.Click<ModemListDialog>("buttonNew"), Fill("Siemens", "ATZ", "ATH"), () => DialogDriver.Click<EditModemDialog>("buttonOK"),
                () => DialogDriver.Click<ModemListDialog>("buttonNew"), Fill(" Siemens ", "AT", "AT"), () => DialogDriver.Click<EditModemDialog>("buttonOK"),
                () => DialogDriver.Answer("OK"), Fill("Bad=Name", "AT", "AT"), () => DialogDriver.Click<EditModemDialog>("buttonOK"),
                () => DialogDriver.Answer("OK"), Fill("Hayes", "ATZ", "ATH"), () => DialogDriver.Click<EditModemDialog>("buttonOK"),
                Focus("Siemens"), () => DialogDriver.Click<ModemListDialog>("buttonEdit"), Fill("Siemens", "AT&F", "ATH0"), () => DialogDriver.Click<EditModemDialog>("buttonOK"),
                Focus("Hayes"), () => DialogDriver.Click<ModemListDialog>("buttonDelete"), () => DialogDriver.Answer("Yes"),
                () => DialogDriver.Click<ModemListDialog>("buttonOK")))
            using (ModemListDialog dialog = new ModemListDialog())
            {
                result = dialog.ShowDialog();
            }

            Assert.Equal(DialogResult.OK, result);
            ArrayList modems = LanverexLib.ReadPcdModemFile(modemFile);
            // Exactly one entry is left, and it holds the edited strings.
            LanverexLib.PcdModemData modem = (LanverexLib.PcdModemData)Assert.Single(modems);
            Assert.Equal(new[] { "Siemens", "AT&F", "ATH0" }, new[] { modem.ModemName, modem.PcdInit, modem.PcdReset });

            using (new DialogDriver(() => DialogDriver.Click<ChooseModemDialog>("buttonOK")))
            using (ChooseModemDialog choose = new ChooseModemDialog { ModemName = "Siemens" })
            {
                Assert.Equal(DialogResult.OK, choose.ShowDialog());
                Assert.Equal("Siemens", choose.ModemName);
            }
        }
    }
}
