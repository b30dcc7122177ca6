/*
 * Parses the property-list XML shared with the grid tests and checks that each entry comes back as
 * its typed definition, looked up by name.
 */
using System.Xml;
using ElveRo.PG5.PropertyHandling;
using Xunit;

namespace Tests.PG5Controls
{
    public class PropertyListTests
    {
        [Fact]
        public void Parse_BuildsTheTypedListFromThePropertyListXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(XmlPropertyGridTests.PropertyList);

            PropertyList list = PropertyList.Parse(doc.DocumentElement);

            Assert.Equal(8, list.Count);
            PropertyDefInt count = (PropertyDefInt)list["count"];
            Assert.Equal("general", count.Category);
            // The integer entry carries its value, its default and its range together: 3 within 0
            // to 10, with a default of 1.
            Assert.Equal(new[] { 3, 1, 0, 10 }, new[] { count.Value, count.DefaultValue, count.Min, count.Max });
            Assert.Equal("0", ((PropertyDefStringList)list["mode"]).Value);
            Assert.Equal(new uint[] { 1, 2 }, ((PropertyDefUintPair)list["pair"]).Value);
            Assert.Equal(8, ((PropertyDefText)list["label"]).MaxTextLength);
            Assert.IsType<PropertyDefIPAddress>(list["ip"]);
            Assert.IsType<PropertyDefPassword>(list["pwd"]);
            // An unknown name gives null rather than throwing.
            Assert.Null(list["missing"]);
        }
    }
}
