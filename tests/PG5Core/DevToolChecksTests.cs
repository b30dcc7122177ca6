/*
 * Checks device-level rules on small device trees built in memory. The rules are mapped peripheral
 * addresses inside an expansion module, symbol checks on repeated media mappings, the power
 * budget, and register range overlaps. Each builder call replaces the shared static device root,
 * so every check reads the tree built just before it.
 */
using System.Xml;
using ElveRo.PG5.Messages;
using ElveRo.PG5.XMLTools;
using Xunit;

namespace Tests.PG5Core
{
    // DevTool.xDeviceRoot is static: tests that set it share this collection so they do not run at the same time.
    [Collection("DevTool device root")]
    public class DevToolChecksTests
    {
        /// <summary>
        /// The device object holds a controller slot whose power supply has 600 available on the 5
        /// V item and 100 on the 24 V item, both with 0 used, and puts the given slots under the
        /// onboard category.
        /// </summary>
        private static XmlElement Device(string slots)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<LanverexObjectData><Object name='pcd.device.pcd3m5540'><SlotList>" +
                "<Category name='this'><Slot name='this'><Object name='pcd.controller.pcd3m5540'><PropertyList><Category name='powersupply'>" +
                "<Item name='currentavailable5v'>600</Item><Item name='currentavailable24v'>100</Item>" +
                "<Item name='currentused5v'>0</Item><Item name='currentused24v'>0</Item></Category></PropertyList></Object></Slot></Category>" +
                "<Category name='onboardslots'>" + slots + "</Category></SlotList></Object></LanverexObjectData>");
            // FirstChild is the device object, not the wrapper root, and it becomes the static
            // root the checks read.
            DevTool.xDeviceRoot = (XmlElement)doc.DocumentElement.FirstChild;
            return DevTool.xDeviceRoot;
        }

        private static string Module(string slot, string properties)
        {
            // Wraps the properties in a slot whose object is named after the slot, such as
            // pcd3.io.slot1 for slot1.
            return "<Slot name='" + slot + "'><Object name='pcd3.io." + slot + "'><PropertyList>" + properties + "</PropertyList></Object></Slot>";
        }

        [Fact]
        public void MediaMappings_NestedSlotsSameSymbolicBaseAndQuotedDescriptions()
        {
            XmlElement device = Device("<Slot name='slot3'><Object name='pcd3.expansionmodule.x'><SlotList><Category name='slots'>" +
                Module("slot0", "<Category name='mediamapping0'><Item name='directionmediamapping0'>peripheraltomedia</Item>" +
                "<Item name='enabledmediamapping0'>1</Item><Item name='rangeinputperipheral0'>4</Item>" +
                "<Item name='addressinputperipheral0'>99</Item></Category>") +
                "</Category></SlotList></Object></Slot>");
            DevTool.ResetInputPeripheralMemoryAddressRange(100);
            // The module sits two slot levels down, inside the expansion module, yet the reset
            // still reaches it and sets its address of 99 to 0.
            Assert.Equal("0", device.SelectSingleNode("//Item[@name='addressinputperipheral0']").InnerText);

            string mapping = "<Category name='mediamapping0'><Item name='enabledmediamapping0'>1</Item><Item name='typemedia0'>register</Item>" +
                "<Item name='basesymbols0'>Base</Item><Item name='addressmedia0'>R.Start</Item></Category>";
            Device(Module("slot0", mapping) + Module("slot1", mapping));
            // Two modules using the same base symbol and address must pass through the check
            // without throwing.
            Assert.Null(Record.Exception(() => DevTool.CheckMediaMappingSymbolNameAddress(new MessageList(), s => true, false)));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<PropertyList><Category name='io'><Desc>Operator's panel</Desc></Category></PropertyList>");
            PropTool.xPropertiesRoot = doc.DocumentElement;
            // The apostrophe in the description must not break the lookup by description.
            Assert.Equal("io", PropTool.GetCategoryNameFromDescription("Operator's panel"));
        }

        [Fact]
        public void CheckPowerConsumption_OverloadOfOneSupplyIsAnError()
        {
            XmlElement device = Device(
                Module("slot0", "<Category name='powerconsumption'><Item name='load5v'>300</Item><Item name='load24v'>40</Item></Category>") +
                Module("slot1", "<Category name='powerconsumption'><Item name='load5v'>200</Item><Item name='load24v'>80</Item></Category>"));

            MessageList messages = DevTool.CheckPowerConsumption(device);

            Assert.Equal("ER_1001", ((MessageData)messages.Messages[0]).MessageIDString);
            // Loads add up to 300 + 200 = 500 on 5 V and 40 + 80 = 120 on 24 V, and both totals
            // are written into the controller's used items. The 120 is over the 100 available on
            // 24 V, while 500 stays under 600.
            Assert.Equal("500", device.SelectSingleNode("//Item[@name='currentused5v']").InnerText);
            Assert.Equal("120", device.SelectSingleNode("//Item[@name='currentused24v']").InnerText);
        }

        private static string Mapping(int address, int count)
        {
            return "<Category name='mediamapping0'><Item name='enabledmediamapping0'>1</Item><Item name='typemedia0'>register</Item>" +
                "<Item name='addressmedia0'>" + address + "</Item><Item name='numbermedia0'>" + count + "</Item></Category>";
        }

        [Fact]
        public void RegisterMappingRangeOverlap_FindsTheClashingSlots()
        {
            string first, firstObject, second, secondObject;
            Device(Module("slot0", Mapping(100, 10)) + Module("slot1", Mapping(110, 5)));
            // Registers 100 to 109 and 110 to 114 touch but do not share a register.
            Assert.False(DevTool.RegisterMappingRangeOverlap(out first, out firstObject, out second, out secondObject));

            Device(Module("slot0", Mapping(100, 10)) + Module("slot1", Mapping(109, 5)));
            Assert.True(DevTool.RegisterMappingRangeOverlap(out first, out firstObject, out second, out secondObject));
            Assert.Equal("pcd3.io.slot1", firstObject);
            // Moving the second start to 109 makes both ranges use register 109; the pair reports
            // slot1's object first and slot0's second.
            Assert.Equal("pcd3.io.slot0", secondObject);
        }
    }
}
