using System;
using ElveRo.PG5;
using Xunit;

namespace Tests.PG5Core
{
    public class VersionExTests
    {
        [Fact]
        public void Parse_MissingPartsCountAsZero_AndOrderIsNumeric()
        {
            VersionEx v115 = VersionEx.Parse("1.15", '.');
            Assert.True(v115 == new VersionEx(1, 15, 0, 0));
            Assert.Equal(v115.GetHashCode(), new VersionEx(1, 15, 0, 0).GetHashCode());
            // Compared as text, "1.9" would come after "1.15"; compared as numbers, part two is 9
            // < 15.
            Assert.True(VersionEx.Parse("1.9.99", '.') < v115);
            Assert.True(v115 <= VersionEx.Parse("1.15.0.1", '.'));
            Assert.True(VersionEx.MaxVersion > VersionEx.Parse("99.99.99.99", '.'));
            Assert.True(new VersionEx() == VersionEx.Parse("0", '.'));
            Assert.False(v115 != (VersionEx)v115.Clone());
        }

        [Fact]
        public void ToStringWithComma_FeedsTheGeneratedScriptConstructor()
        {
            VersionEx v = VersionEx.Parse("1.24.67", '.');
            Assert.Equal("1,24,67", v.ToString(','));
            Assert.Equal("1.24.67", v.ToString());
            Assert.Throws<FormatException>(() => VersionEx.Parse("1.x", '.'));
        }
    }
}
