/*
 * Runs the device configuration jobs end to end against the shipped templates and the sample files
 * under the test's Data folder. Most tests chain LoadTemplates, CreateDevice and ConvertSample,
 * and each step feeds the next: a template manager, then a device node, then a filled device.
 * DevTool.xDeviceRoot is a static that CreateDevice, UseDevice and some tests set, and every
 * DevTool property call afterwards reads that device. The PG5 directory settings are also
 * persistent and shared. That is why the class sits in the non-parallel collection and why Dispose
 * resets both settings it touches.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using ElveRo.PG5;
using ElveRo.PG5.DeviceConfigurationConversion;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.Messages;
using ElveRo.PG5.ObjectScript;
using ElveRo.PG5.SNetConfigReading;
using ElveRo.PG5.XMLTools;
using ElveRo.PG5.XmlTemplateManager;
using Xunit;

namespace Tests.PG5Config
{
    /// <summary>
    /// Device configuration jobs of 003 through the shipped templates (output folder Templates/) and
    /// their run-time scripts. The template index goes to a temporary file; the template folder is
    /// changed only by the error-path tests, through LanverexLib's settings.
    /// </summary>
    [Collection("DevTool device root")]
    public class PG5ConfigTests : IDisposable
    {
        /// <summary>
        /// Template object id in family.category.name form; the index test finds it as Family pcd,
        /// Category device, Object pcd3m5540 in pcd3.saiaxml.
        /// </summary>
        const string sDevice = "pcd.device.pcd3m5540";
        /// <summary>
        /// xUnit creates a new instance for each test, so the Guid in "N" form (32 hex digits, no
        /// dashes) gives every test its own folder.
        /// </summary>
        readonly string tempDir = Path.Combine(Path.GetTempPath(), "pg5config-" + Guid.NewGuid().ToString("N"));
        readonly string indexPath;

        public PG5ConfigTests()
        {
            Directory.CreateDirectory(tempDir);
            indexPath = Path.Combine(tempDir, "index.xml");
            // Set before any LoadIndex, so the index is built into this test's folder and not into
            // a shared one.
            SetDirectory("TemplateIndex", indexPath);
        }

        public void Dispose()
        {
            // Both keys are reset even by tests that never changed Templates, so a folder set by
            // an error-path test cannot outlive it; the folder is then deleted recursively.
            SetDirectory("TemplateIndex", "");
            SetDirectory("Templates", "");
            Directory.Delete(tempDir, true);
        }

        static void SetDirectory(string sKey, string sValue)
        {
            // Goes through LanverexLib's persistent settings under PG5/Directories, which other
            // test classes also read.
            LanverexLib.WriteSettingsString("PG5", "Directories", sKey, sValue);
        }

        static string Data(string sName, [CallerFilePath] string sSource = "")
        {
            // CallerFilePath is filled in at compile time with this source file's path.
            // Data("device.5hw") therefore resolves to tests/PG5Config/Data/device.5hw beside the
            // source, not beside the build output.
            return Path.Combine(Path.GetDirectoryName(sSource), "Data", sName);
        }

        static LanverexObjectManager LoadTemplates()
        {
            LanverexObjectManager om = new LanverexObjectManager();
            // Language "en" with versions 2.0/2.0; asserting here makes a failed index load fail
            // the test at its first step.
            Assert.True(om.LoadIndex("en", VersionEx.Parse("2.0", '.'), VersionEx.Parse("2.0", '.')));
            return om;
        }

        static XmlElement CreateDevice(LanverexObjectManager om)
        {
            XmlDocument doc = new XmlDocument();
            // The device node is created under a LanverexObjectData root, and the versions are
            // written on that root. The device is then made DevTool's current device, so the
            // "this" lookups in the tests address it.
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("LanverexObjectData"));
            XmlElement device = (XmlElement)om.CreateObjectNode(sDevice, root);
            om.SetLanverexObjectDataNodeVersions(sDevice, root);
            DevTool.xDeviceRoot = device;
            return device;
        }

        static XmlElement ConvertSample(LanverexObjectManager om)
        {
            XmlElement device = CreateDevice(om);
            // The .5hw comes first and the .scfg second; the second wins where both set a value,
            // as the ipnode assertion shows.
            Assert.True(om.ScriptIniToXmlConversion(IniStructure.ReadIni(Data("device.5hw")), IniStructure.ReadIni(Data("PCD.scfg")), device));
            return device;
        }

        [Fact]
        public void LoadIndex_BuildsTheIndexThenReusesIt_AndRebuildsForAnotherLanguage()
        {
            // The index file does not exist yet, so this first load has to build it.
            LoadTemplates();
            XmlDocument index = new XmlDocument();
            index.Load(indexPath);
            Assert.Equal("pcd3.saiaxml", index.SelectSingleNode("//Family[@name='pcd']/Category[@name='device']/Object[@name='pcd3m5540']/@path").Value);
            Assert.Equal("70", index.SelectSingleNode("//Category[@name='controller']/Object/PcdType").InnerText);

            // an index that is still valid is used as it is, so a mark in it stays
            index.DocumentElement.AppendChild(index.CreateComment("kept"));
            index.Save(indexPath);
            // Same language and versions, so the existing file is kept and the comment mark
            // survives.
            LoadTemplates();
            Assert.Contains("kept", File.ReadAllText(indexPath));

            // A different language makes the index stale, so it is rebuilt and the mark
            // disappears.
            Assert.True(new LanverexObjectManager().LoadIndex("de", VersionEx.Parse("2.0", '.'), VersionEx.Parse("2.0", '.')));
            Assert.DoesNotContain("kept", File.ReadAllText(indexPath));
        }

        [Fact]
        public void IniToXml_FillsTheDeviceFromThe5hwAndTheScfg()
        {
            ConvertSample(LoadTemplates());

            // The first two arguments name the slot category and slot; "this"/"this" is the
            // device's own slot, as UseDevice's "this" category shows.
            Assert.Equal("1234", DevTool.GetStringProperty("this", "this", "system", "systemid"));
            Assert.Equal("1.24.67", DevTool.GetStringProperty("this", "this", "system", "pcdfirmwareversion"));
            Assert.True(DevTool.GetBoolProperty("this", "this", "password", "passwordenabled"));
            Assert.Equal("12345678", DevTool.GetStringProperty("this", "this", "password", "password"));
            Assert.Equal(17, DevTool.GetIntProperty("this", "this", "sbus", "sbusstation"));
            Assert.Equal("192.168.10.20", DevTool.GetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress"));
            // PCD.scfg overrides the node of the .5hw
            Assert.Equal("6", DevTool.GetStringProperty("onboardcomms", "ethernet", "ethersbus", "ipnode"));
        }

        [Fact]
        public void XmlToIni_WritesTheSavedDeviceBackWithTheSameValues()
        {
            LanverexObjectManager om = LoadTemplates();
            string xmlPath = Path.Combine(tempDir, "device.xml");
            // Saved to disk so the reverse conversion reads the device back through
            // GetDeviceElement, as a real saved file would be.
            ConvertSample(om).OwnerDocument.Save(xmlPath);

            // The conversion writes into a copy of the original .5hw; only the ten keys below are
            // compared with the original.
            IniStructure ini = IniStructure.ReadIni(Data("device.5hw"));
            Assert.True(om.ScriptXmlToIniConversion(DevTool.GetDeviceElement(xmlPath), ini));
            string iniPath = Path.Combine(tempDir, "device.5hw");
            Assert.True(IniStructure.WriteIni(ini, iniPath));

            IniStructure original = IniStructure.ReadIni(Data("device.5hw"));
            IniStructure written = IniStructure.ReadIni(iniPath);
            foreach (string[] key in new[] { new[] { "Pcd", "PcdType" }, new[] { "Pcd", "SystemID" }, new[] { "Pcd", "SerialNumber" }, new[] { "Pcd", "Password" },
                                             new[] { "Pcd", "PasswordTimeout" }, new[] { "SbusPgu", "SbusUsed" }, new[] { "SbusPgu", "Station" },
                                             new[] { "IPModule", "IPAddress" }, new[] { "IPModule", "IPSubnetMask" }, new[] { "IPModule", "IPGateway" } })
                Assert.Equal(original.GetValue(key[0], key[1]), written.GetValue(key[0], key[1]));
            // the type did not change, so no rebuild is requested
            Assert.Null(written.GetValue("MediaAssignment", "BuildAllRequired"));
        }

        [Fact]
        public void InsertionAndValidation_ReportTheOverlapOfTwoModules()
        {
            LanverexObjectManager om = LoadTemplates();
            XmlElement device = CreateDevice(om);
            // A controller is refused in an onboard slot before any module is placed.
            Assert.False(om.IsAllowedInSlot(sDevice, "onboardslots.slot0", "onboardslots.slot0", "pcd.controller.pcd3m5540", device, null));
            foreach (string slot in new[] { "slot0", "slot1" })
            {
                Assert.True(om.IsAllowedInSlot(sDevice, "onboardslots." + slot, "onboardslots." + slot, "pcd.iomodule.pcd3e110", device, null));
                // The same I/O module goes into both slots; placing it is allowed, but the two
                // address ranges overlap.
                om.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd.iomodule.pcd3e110");
            }
            // slot0 is now occupied, so the same module no longer fits there.
            Assert.False(om.IsAllowedInSlot(sDevice, "onboardslots.slot0", "onboardslots.slot0", "pcd.iomodule.pcd3e110", device, null));

            MessageList messages = om.ScriptValidateDevice(device);
            // Exactly one error is reported for the overlapping pair, and it is attributed to slot
            // 0.
            MessageData error = Assert.Single(messages.Messages.Cast<MessageData>().Where(m => m.Level == MessageLevel.Error));
            Assert.Equal("ER_1101", error.MessageIDString);
            Assert.Equal("Slot 0 : PCD3.E110", error.Item);
            Assert.Equal("Input peripheral address ranges overlap", error.Description);
            // Validation also writes the computed 5V current into the device's power supply
            // properties.
            Assert.Equal("400", DevTool.GetStringProperty("this", "this", "powersupply", "currentused5v"));
        }

        [Fact]
        public void DevTool_ReadsAndSetsPropertiesOfADeviceFile()
        {
            string xmlPath = Path.Combine(tempDir, "device.xml");
            CreateDevice(LoadTemplates()).OwnerDocument.Save(xmlPath);

            DevTool.xDeviceRoot = DevTool.GetDeviceElement(xmlPath);
            Assert.Equal("pcd3m5540", DevTool.GetDeviceName());
            Assert.Equal(0, DevTool.GetIntProperty("this", "this", "sbus", "sbusstation"));
            Assert.True(DevTool.SetIntProperty("this", "this", "sbus", "sbusstation", 42));
            Assert.Equal(42, DevTool.GetIntProperty("this", "this", "sbus", "sbusstation"));
            // An unknown item is refused with false rather than being added.
            Assert.False(DevTool.SetStringProperty("this", "this", "sbus", "nosuchitem", "1"));
        }

        [Fact]
        public void SNetReader_ReadsTheNetworkInTheLegacyCodePage()
        {
            SNetConfigReader reader = new SNetConfigReader();
            Assert.True(reader.Read(Data("network.snet")));
            Assert.True(reader.ConfigValid);
            // The baud rate is read as the number 187500 from the network file.
            Assert.Equal(187500, reader.BusSettings.iBaudRate);
            Assert.Equal("Master", reader.Master.sName);
            // The u-umlaut only comes out right when the file is decoded in its legacy code page.
            Assert.Equal("Ventil R\u00fcckluft", Assert.Single(reader.SlaveList).sName);
            // Reading again replaces the slave list instead of appending to it, so it still holds
            // one slave.
            Assert.True(reader.Read(Data("network.snet")));
            Assert.Single(reader.SlaveList);
        }

        [Fact]
        public void UnreferencingAllObjectsOfATemplate_LetsItLoadAgain()
        {
            LanverexObjectManager om = LoadTemplates();
            Assert.NotNull(om.GetTemplateNode("pcd.iomodule.pcd3e110", null));
            Assert.NotNull(om.GetTemplateNode("pcd.onboard.ethernet", null));
            // Each template is unreferenced once; after that, asking for a node must load its
            // template again and not return null.
            om.UnreferenceObject("pcd.iomodule.pcd3e110");
            om.UnreferenceObject("pcd.onboard.ethernet");
            Assert.NotNull(om.GetTemplateNode("pcd.onboard.ethernet", null));
        }

        static void UseDevice(string slots, string slotCategory = "onboardcomms")
        {
            XmlDocument doc = new XmlDocument();
            // A minimal device holding only a SlotList category with the given slots, which is
            // enough for the IniToXmlTools setters below.
            doc.LoadXml("<Object name='pcd.device.x'><SlotList><Category name='" + slotCategory + "'>" + slots + "</Category></SlotList></Object>");
            DevTool.xDeviceRoot = doc.DocumentElement;
        }

        [Fact]
        public void IniToXml_ModemAloneGatewayOnTheSecondChannelAndRedundancyRole_AreConfigured()
        {
            const string timing = "<Category name='timingserialsbus'><Item name='mode'/><Item name='baudrateserialsbus'/><Item name='timeoutserialsbus'/><Item name='tsdelay'/><Item name='tndelay'/></Category>";
            UseDevice("<Slot name='rs232'><Object><PropertyList><Category name='modem'><Item name='enabledmodem'>0</Item><Item name='modemname'/><Item name='modeminit'/><Item name='modemreset'/></Category>" + timing + "</PropertyList></Object></Slot>");
            // The static iniConfig is set directly, with no file involved; ModemUsed=1 is expected
            // to switch enabledmodem from 0 to 1.
            IniToXmlTools.iniConfig = IniStructure.InterpretIni(new[] { "[SbusPgu]", "SerialUsed=0", "PguPorts=2,-1", "ModemUsed=1", "ModemName=GSM", "ModemInit=AT", "ModemReset=ATZ",
                "[SbusModem]", "ModemPorts=0,-1", "BaudRate=5", "Mode=0", "TsDelay=0", "TnDelay=0", "Timeout=0" });
            Assert.True(IniToXmlTools.SetSBUSPGUAndModem_PCD3M9x());
            Assert.Equal("1", DevTool.GetStringProperty("onboardcomms", "rs232", "modem", "enabledmodem"));

            UseDevice("<Slot name='socketB1'><Object name='pcd2.commsmodule.pcd2f520'><PropertyList><Category name='gatewayserialsbus2'><Item name='enabledgatewayserialsbus2'>0</Item></Category>" +
                "<Category name='timingserialsbus2'><Item name='breaklength2'/><Item name='mode2'/><Item name='baudrateserialsbus2'/><Item name='timeoutserialsbus2'/><Item name='tsdelay2'/><Item name='tndelay2'/></Category></PropertyList></Object></Slot>");
            // BaudRate=5 in the gateway section is expected to come out as 2400 on the
            // second-channel timing item.
            IniToXmlTools.iniConfig = IniStructure.InterpretIni(new[] { "[SbusGateway]", "GatewayUsed=1", "MasterPort=3", "BaudRate=5", "Mode=0", "TsDelay=0", "TnDelay=0", "Timeout=0", "BreakLength=4" });
            Assert.True(IniToXmlTools.SetSBusGateway_PCD2M170());
            Assert.Equal("2400", DevTool.GetStringProperty("onboardcomms", "socketB1", "timingserialsbus2", "baudrateserialsbus2"));

            UseDevice("<Slot name='this'><Object><PropertyList><Category name='redundancy'><Item name='redundancyenabled'>0</Item></Category></PropertyList></Object></Slot>", "this");
            IniToXmlTools.iniConfig = IniStructure.ReadIni(Data("device.5hw"));
            // The scfg value Enable=Secondary is expected to set the redundancy role to 2.
            IniToXmlTools.pcdConfig = IniStructure.InterpretIni(new[] { "[Redundancy]", "Enable=Secondary" });
            IniToXmlTools.SetM6880CPU1FromSCFG();
            Assert.Equal(2, DevTool.GetIntProperty("this", "this", "redundancy", "redundancyenabled"));
        }

        /// <summary>
        /// Loads the shipped templates with one script line changed, from a folder of this test.
        /// </summary>
        LanverexObjectManager LoadChangedTemplates(string sLine, string sChangedLine)
        {
            // The changed copy lives under tempDir, so Dispose removes it.
            string templates = Path.Combine(tempDir, "Templates");
            Directory.CreateDirectory(templates);
            string shipped = File.ReadAllText(Path.Combine(LanverexLib.GetLanverexObjectTemplateDirectory(), "pcd3.saiaxml"));
            // Guards the Replace: if the shipped template no longer holds the line, the test fails
            // here instead of loading unchanged templates.
            Assert.Contains(sLine, shipped);
            File.WriteAllText(Path.Combine(templates, "pcd3.saiaxml"), shipped.Replace(sLine, sChangedLine));
            // The setting is changed before LoadTemplates, so the fresh index is built from the
            // changed copy.
            SetDirectory("Templates", templates);
            return LoadTemplates();
        }

        [Fact]
        public void TemplateScriptThatDoesNotCompile_FailsTheConversion()
        {
            // Dropping the semicolon makes the template's script fail to compile.
            LanverexObjectManager om = LoadChangedTemplates("IniToXmlTools.SetSBus();", "IniToXmlTools.SetSBus()");
            Assert.False(om.ScriptIniToXmlConversion(IniStructure.ReadIni(Data("device.5hw")), null, CreateDevice(om)));
            // systemid keeps its template value "0", showing that nothing was written into the
            // device.
            Assert.Equal("0", DevTool.GetStringProperty("this", "this", "system", "systemid"));
            // a check reports the compiler's own error, also one whose text holds a brace
            Exception error = Assert.Throws<Exception>(() => new ObjectScriptManager().CheckScripts("int x = 1 {", "", "", ""));
            // The exception message carries the compiler's error text.
            Assert.Contains("Compilation error in", error.Message);
        }

        [Fact]
        public void ValidationScriptThatThrows_ReportsER_0001()
        {
            string sLine = "MessageList powerMessages = DevTool.CheckPowerConsumption(xDeviceRoot);";
            // The inserted line throws at run time while the script still compiles; the validation
            // reports this as the single message ER_0001.
            LanverexObjectManager om = LoadChangedTemplates(sLine, "if (xDeviceRoot != null) throw new System.InvalidOperationException();" + sLine);
            MessageData message = Assert.Single(om.ScriptValidateDevice(CreateDevice(om)).Messages.Cast<MessageData>());
            Assert.Equal("ER_0001", message.MessageIDString);
        }

        [Fact]
        public void MissingTemplateFolder_FailsLoadIndex()
        {
            // Points the template folder at a path that was never created.
            SetDirectory("Templates", Path.Combine(tempDir, "missing"));
            Assert.False(new LanverexObjectManager().LoadIndex("en", VersionEx.Parse("2.0", '.'), VersionEx.Parse("2.0", '.')));
        }

        [Fact]
        public void MalformedIniLine_RejectsTheWholeFile()
        {
            string path = Path.Combine(tempDir, "bad.5hw");
            // "Station 17" has no '=', so one bad line makes ReadIni return null for the whole
            // file instead of skipping that line.
            File.WriteAllText(path, File.ReadAllText(Data("device.5hw")).Replace("Station=17", "Station 17"));
            Assert.Null(IniStructure.ReadIni(path));
        }
    }
}
