/*
 * Runs several library services end to end: the data block text builder, the settings store, file
 * serialization, the alarm text reader, the trace listeners, the password score and the assembly
 * attribute report.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using ElveRo.PG5;
using ElveRo.PG5.Alarming;
using ElveRo.PG5.DBBuilder;
using ElveRo.PG5.Diagnostics;
using ElveRo.PG5.Serialization;
using ElveRo.PG5.SettingsManagement;
using ElveRo.PG5.SymbolDefinitionBuilder;
using Xunit;

namespace Tests.PG5Core
{
    [Collection("DevTool device root")]
    public class LibraryJobsTests
    {
        [Fact]
        public void DBSourceBuilder_WritesIlAndXX7Text_AndAddsUpSizes()
        {
            // Cleared first so the expected text starts with this builder's declaration only; the
            // declaration is added twice but listed once.
            DBSourceBuilder.ResetILDeclaration();
            DBSourceBuilder db = new DBSourceBuilder(4000, false, "web config");
            db.AddILDeclaration("Cfg.Base", "EQU", "R", "100", 0, null, "Web");
            db.AddILDeclaration("Cfg.Base", "EQU", "R", "100", 0, null, "Web");
            db.AddByte(7, "mode");
            db.AddWord(513);
            db.AddInt(-2);
            db.AddDWord(70000, "timeout");
            db.AddString("ab");
            db.AddMedia(SymbolType.Register, 12);
            db.AddComment("end of header");

            string[] il = db.GetDb().Replace("\r\n", "\n").Split('\n');
            // -2 comes out as the 16-bit two's complement 0FFFEH, and each item's comment follows
            // a tab and a semicolon.
            Assert.Equal(new[] { "$ATTR TAGS=Web", "Cfg.Base EQU R 100", "", "; web config", "DB 4000",
                "7\t; mode", "513", "0FFFEH", "70000\t; timeout", "\"ab\"", "R 12", "; end of header", "EDB", "" }, il);
            // The sizes are byte 1, word 2, int 2, dword 4, the two-character string 3 and the
            // register 4, 16 bytes in all, and the comment adds nothing.
            Assert.Equal(1 + 2 + 2 + 4 + 3 + 4, db.Size);

            DBSourceBuilder seg = new DBSourceBuilder();
            seg.AddWord(10, "a");
            seg.AddTag("NextSlot");
            seg.AddInt(5);
            int slot = 0;
            string xx7 = seg.GetDbXX7("Slot{0} : {1} := {2};", ref slot, "STRUCT{0}", "END_STRUCT{0}");
            // The tag splits the block: the word before it goes into STRUCT0 with 10 written as
            // W#16#A, and the int after it goes into STRUCT1. In the format, the first slot takes
            // the running index, the second the type and the third the value. The Replace chain
            // only turns the line endings into CRLF.
            Assert.Equal("STRUCT0\r\nSlot0 : WORD := W#16#A;\r\nEND_STRUCT0\r\nSTRUCT1\r\nSlot1 : INT := 5;\r\nEND_STRUCT1\r\n", xx7.Replace("\r\n", "\n").Replace("\n", "\r\n"));
            // The index is passed by reference and is left at the last block used, 1.
            Assert.Equal(1, slot);
        }

        [Fact]
        public void SettingsManager_SeedsFromResource_AndEditsPersist()
        {
            string file = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), GetType().Assembly.GetName().Name + ".saiaopt");
            // Deleted first, so the first Init finds no stored file and the values read next come
            // from defaults that the test does not write.
            File.Delete(file);

            Assert.True(SettingsManager.Init(this, "Tests.PG5Core"));
            Assert.Equal("10", SettingsManager.Read("width"));
            Assert.Equal(new Size(640, 480), SettingsManager.ReadSize("size"));
            Assert.True(SettingsManager.Edit("width", "20"));
            Assert.True(SettingsManager.EditSize("size", new Size(800, 600)));
            Assert.True(SettingsManager.EditBool("maximized", true));

            Assert.True(SettingsManager.Init(this, "Tests.PG5Core", true));
            Assert.Equal("20", SettingsManager.Read("width"));
            Assert.Equal(new Size(800, 600), SettingsManager.ReadSize("size"));
            Assert.True(SettingsManager.ReadBool("maximized"));
            // The second Init, called with true, reads the edited values back, and the file under
            // the user's local data folder now exists.
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void Serializer_SoapRoundTrip_AndMissingFileGivesNull()
        {
            string file = Path.GetTempFileName();
            Hashtable settings = new Hashtable { { "margins", new Size(20, 30) }, { "title", "Device" } };

            Serializer.Serialize(file, settings);
            Hashtable back = (Hashtable)Serializer.Deserialize(file);

            Assert.Equal(new Size(20, 30), back["margins"]);
            Assert.Equal("Device", back["title"]);
            File.Delete(file);
            // Once the file is gone, Deserialize gives null instead of throwing.
            Assert.Null(Serializer.Deserialize(file));
        }

        [Fact]
        public void AlarmingReader_GivesWebTextKeys_AndKeepsAccentsOfAnsiFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "pg5core-" + Guid.NewGuid().ToString("N") + ".csv");
            // Written in code page 1252, so the ö reads back right only if the reader uses that
            // code page. The first line names list 1 Heating. The List_2 line has no list
            // definition and the second List_1 line has no text field, so neither of them yields
            // an entry.
            File.WriteAllText(file, "ListDefinition=1;Heating\r\nList_1;7;x;Pumpe gestört\r\nList_2;1;x;no list\r\nList_1;8;x\r\n", Encoding.GetEncoding(1252));

            var texts = new AlarmingReader(file).RetrieveAlarmTexts();

            Assert.Single(texts);
            Assert.Equal("Pumpe gestört", texts["A.Alarm.Heating.MyName_7"]);
            File.Delete(file);
            // A missing file gives an empty result.
            Assert.Empty(new AlarmingReader(file).RetrieveAlarmTexts());
        }

        [Fact]
        public void TraceListeners_WriteStampedLinesToTheirFiles()
        {
            string plain = Path.GetTempFileName(), stacked = Path.GetTempFileName();
            var listeners = new TraceListener[] { new STextListener(plain), new SExTextListener(stacked) };
            Trace.Listeners.AddRange(listeners);
            try
            {
                Trace.WriteLine("converted");
            }
            finally
            {
                foreach (TraceListener listener in listeners)
                {
                    Trace.Listeners.Remove(listener);
                    // The listeners are removed even on failure, so no later trace writes reach
                    // these files, and they are closed before the files are read.
                    listener.Close();
                }
            }

            string plainText = File.ReadAllText(plain), stackedText = File.ReadAllText(stacked);
            // The plain file also holds a Starting... line that the test never writes, and each
            // line is stamped with a date and time.
            Assert.Matches(@"\d\d/\d\d/\d\d \d\d:\d\d:\d\d : Starting\.\.\.", plainText);
            Assert.Matches(@"\d\d/\d\d/\d\d \d\d:\d\d:\d\d : converted", plainText);
            // The second listener adds a number in brackets and the calling method's class and
            // name.
            Assert.Matches(@"\d\d/\d\d/\d\d \d\d:\d\d:\d\d \[\d+\] LibraryJobsTests\.TraceListeners_WriteStampedLinesToTheirFiles : converted", stackedText);
        }

        [Fact]
        public void PasswordEval_OrdersWeakGoodAndStrong()
        {
            int weak = ElveRo.PG5.PasswordEval.PasswordEval.Eval("password");
            // Lowercased at run time, so the password scored is aabc1d.e12.
            int good = ElveRo.PG5.PasswordEval.PasswordEval.Eval("aAbC1D.E12".ToLowerInvariant());
            int strong = ElveRo.PG5.PasswordEval.PasswordEval.Eval("k3#pl9!zq2mw");

            Assert.True(weak < 40, weak.ToString());
            Assert.True(good >= 40 && good < strong, good + " " + strong);
            Assert.Equal(0, ElveRo.PG5.PasswordEval.PasswordEval.Eval(""));
        }

        [Fact]
        public void AssemblyAttributes_ReportComesOutWithTheLibrarysAttributes()
        {
            string report = AssemblyAttributes.ToString(typeof(LanverexLib));

            Assert.Contains("Title                \t: Talbenor", report);
            Assert.Contains("Version              \t: ", report);
            Assert.Contains("SecurityRuleSet      \t: ", report);
            // Title takes an object, and an instance of another library type gives the same title
            // as the type used above.
            Assert.Equal("Talbenor", AssemblyAttributes.Title(new DBSourceBuilder()));
        }
    }
}
