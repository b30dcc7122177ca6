/*
 * Round-trips INI text through the two INI classes. It covers lookups, edits and writes on one
 * class, and value-change cancelling and section order on the other, plus the parser's rejection
 * of keys before any section.
 */
using System.IO;
using System.Text;
using ElveRo.PG5;
using ElveRo.PG5.IniHandler;
using Xunit;

namespace Tests.PG5Core
{
    public class IniFilesTests
    {
        [Fact]
        public void IniStructure_ReadModifyWrite_KeepsOrderAndValues()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "; device\r\n[Pcd]\r\nSystemID=1234\r\nPassword=00000000\r\n[SbusPgu]\r\nStation=17\r\n");

            IniStructure ini = IniStructure.ReadIni(file);
            // Lookups ignore case in both category and key names.
            Assert.Equal("1234", ini.GetValue("pcd", "systemid"));
            Assert.Null(ini.GetValue("Pcd", "Missing"));
            Assert.Null(ini.GetValue("Missing", "SystemID"));
            // AddValue refuses a key that is already there and ModifyValue one that is not; the
            // ModifyValue call with true below creates both a new category and its key.
            Assert.False(ini.AddValue("Pcd", "SystemID", "1"));
            Assert.False(ini.ModifyValue("Pcd", "New", "x"));
            Assert.True(ini.ModifyValue("Pcd", "Password", "12345678"));
            Assert.True(ini.ModifyValue("DevConfSettings", "devConf_Sbus_Station", "17", true));
            Assert.True(ini.RenameKey("SbusPgu", "Station", "SbusStation"));
            Assert.True(ini.DeleteValue("Pcd", "SystemID"));
            Assert.True(IniStructure.WriteIni(ini, file));

            IniStructure back = IniStructure.ReadIni(file);
            // The created category is appended after the existing ones, and the deleted key is
            // gone from Pcd.
            Assert.Equal(new[] { "Pcd", "SbusPgu", "DevConfSettings" }, back.GetCategories());
            Assert.Equal(new[] { "Password" }, back.GetKeys("Pcd"));
            Assert.Equal("12345678", back.GetValue("Pcd", "Password"));
            Assert.Equal("17", back.GetValue("SbusPgu", "SbusStation"));
            // Indexed access here is category 2, DevConfSettings, and its key 0.
            Assert.Equal("17", back.GetValue(2, 0));
            File.Delete(file);
        }

        [Fact]
        public void IniStructure_SpacesAroundEquals_AreTrimmed_IniFileExValue_AsksAboutTheChangedPart()
        {
            Assert.Equal("1234", IniStructure.InterpretIni(new[] { "[Pcd]", "SystemID = 1234" }).GetValue("Pcd", "SystemID"));

            IniFileEx.Value value = new IniFileEx.Value("1", "c");
            value.OnValueChanging += (sender, e) => e.Cancel = true;
            Assert.False(value.SetValue("2", "c"));
            // Cancelling in the changing handler makes SetValue return false and keeps the old
            // text.
            Assert.Equal("1", value.Text);
        }

        [Fact]
        public void IniStructure_KeyBeforeAnyCategory_RejectsTheFile()
        {
            // A key before the first section makes the whole parse return null.
            Assert.Null(IniStructure.InterpretIni(new[] { "SystemID=1", "[Pcd]" }));
        }

        [Fact]
        public void IniFileEx_LoadAndSave_RoundTrip()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "[Project]\r\nName=Demo\r\n[Files]\r\nFile0=a.blk\r\n");

            IniFileEx ini = IniFileEx.Load(new FileInfo(file), Encoding.Default);
            // The section and key indexers ignore case.
            Assert.Equal("Demo", ini["project"]["name"].GetValue().Text);
            ini["Files"].Add("File1", "b.blk");
            ini.Add("Target").Add("Address", "192.168.0.1");
            // The file is saved as ASCII but loaded with the default encoding; the text here is
            // plain ASCII, so both read it the same way.
            ini.Save(new FileInfo(file), Encoding.ASCII);

            IniFileEx back = IniFileEx.Load(new FileInfo(file), Encoding.Default);
            // Saving keeps the section order, with the added section last.
            Assert.Equal(new[] { "Project", "Files", "Target" }, back.Keys);
            Assert.Equal("a.blk", back["Files"]["File0"].GetValue().Text);
            Assert.Equal("b.blk", back["Files"]["File1"].GetValue().Text);
            Assert.Equal("192.168.0.1", back["Target"]["Address"].GetValue().Text);
            File.Delete(file);
        }
    }
}
