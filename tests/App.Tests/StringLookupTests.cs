/*
 * Checks that both string lookup classes return a number-sign placeholder built only from the
 * requested id.
 */
using Xunit;

namespace App.Tests
{
    public class StringLookupTests
    {
        [Fact]
        public void EveryNameGivesThePlaceholderOfTheNumberAlone()
        {
            Assert.Equal("#69165", App.Export.Excel.StringLookup.Get(69165));
            Assert.Equal("#152432", ResourceStrings.StringLookup.GetString(152432));
        }
    }
}
