namespace Tests.EasyUpdate
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security;
    using System.Threading;
    using System.Windows.Forms;
    using global::EasyUpdate;
    using PcdStandIn;
    using Tests.PG5Controls;
    using Xunit;
    using MainForm = global::EasyUpdate.EasyUpdate;

    /// <summary>The EasyUpdate form worked as a user does: the options dialog, and a manual install in factory mode.</summary>
    [Collection("WinForms")]
    public class FormTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PcdServer pcd;

        public FormTests()
        {
            // Accepts only the factory FTP credentials that EasyUpdate sets.
            pcd = new PcdServer(Path.Combine(dir, "pcd")) { FtpUser = "root", FtpPassword = "<factory-ftp-password>" };
            pcd.Start(0);
        }

        public void Dispose()
        {
            // Run sets this static, and OptionsTests uses the same field.
            Options.zipPassword = null;
            pcd.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>Opens the form on a package as Main does (the package password as the user would type it), plays the steps, then closes it.</summary>
        private void Run(string password, string option, params Func<MainForm, bool>[] steps)
        {
            var package = Packages.Write(Path.Combine(dir, "p.saiaupd"), password: password);
            // Set before the form is created. The option is empty or -factory, and -port carries
            // pcd.Port rather than a fixed number.
            typeof(Program).GetProperty("ProgramParameters").SetValue(null, new ProgramParameters(new[] { package, option, "-ip", "127.0.0.1", "-port", pcd.Port.ToString() }));
            Options.zipPassword = new SecureString();
            // A null password gives an empty SecureString, not null.
            foreach (var c in password ?? string.Empty) Options.zipPassword.AppendChar(c);
            // The form marshals through the Windows Forms context, not the test runner's.
            SynchronizationContext.SetSynchronizationContext(null);
            // Each step is bound to this form. The appended last step closes it, which ends
            // Application.Run.
            using (var form = new MainForm())
            using (new DialogDriver(steps.Select(step => (Func<bool>)(() => step(form))).Concat(new Func<bool>[] { () => { form.Close(); return true; } }).ToArray()))
                Application.Run(form);
        }

        [Fact]
        public void CancelInTheOptionDialogKeepsTheOldValues()
        {
            Options options = null;
            // The first step calls the private link handler with a null sender and null arguments,
            // as a click would.
            Run(null, string.Empty,
                form => { typeof(MainForm).GetMethod("lblOptions_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, null }); return true; },
                form =>
                {
                    var dialog = DialogDriver.Open<OptionDialog>();
                    if (dialog == null) return false;
                    ((Options)DialogDriver.Field<PropertyGrid>(dialog, "propertyGrid").SelectedObject).Destination = "/M1:/OTHER";
                    DialogDriver.Field<Button>(dialog, "btnCancel").PerformClick();
                    return true;
                },
                form => { options = DialogDriver.Field<Options>(form, "m_options"); return true; });

            // Cancel must leave the form's m_options at the package value, not at /M1:/OTHER.
            Assert.Equal("/M1:/PCD_BACKUP", options.Destination);
        }

        [Fact]
        public void FactoryModeShowsTheFactoryBoxAndInstallsWithTheFactoryCredentials()
        {
            var factoryBox = false;
            Run("Pkg-Pw1", "-factory",
                form =>
                {
                    var box = DialogDriver.Field<CheckBox>(form, "chkFactoryReset");
                    factoryBox = box.Visible && box.Checked;
                    return DialogDriver.Click<MainForm>("btnInstall");
                },
                form => DialogDriver.Answer("Yes"),
                form => DialogDriver.Answer("OK"));

            Assert.True(factoryBox);
            // The server accepts only the factory credentials, so a match shows the program was
            // uploaded with them.
            Assert.Equal(Packages.Program, File.ReadAllBytes(Packages.Uploaded(Path.Combine(dir, "pcd"))));
        }

        [Fact]
        public void APackageTypedInAfterAnInstallIsLoadedAndRefusedWithoutAProgram()
        {
            // Same password, but the package holds no program.
            var empty = Packages.Write(Path.Combine(dir, "e.saiaupd"), withSprg: false, password: "Pkg-Pw1");
            string title = null;
            Run("Pkg-Pw1", "-factory",
                form => DialogDriver.Click<MainForm>("btnInstall"),
                form => DialogDriver.Answer("Yes"),
                form => DialogDriver.Answer("OK"),
                form => { DialogDriver.Field<TextBox>(form, "tbFileName").Text = empty; return true; },
                form => DialogDriver.Field<Button>(form, "btnInstall").Enabled && DialogDriver.Click<MainForm>("btnInstall"),
                form => DialogDriver.Answer("Yes"),
                form =>
                {
                    // This is the form open after the second Yes; its title stays null if none is
                    // open.
                    var box = DialogDriver.Open<Form>();
                    title = box?.Text;
                    return DialogDriver.Answer("OK");
                });

            Assert.Equal("Error processing file", title);
        }
    }
}
