/*
 * Checks the regular expressions built from semicolon-separated prefix lists: getRgxByIsPhoneNum
 * from the pre2 field, and getNumTagPattern from a given list.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace NumMagicCube.Tests
{
    public class PatternTests
    {
        [Fact]
        public void PhoneNumberPatternTakesThePre2Prefixes()
        {
            // Empty items between and after semicolons must be ignored; the refused inputs show
            // that the pattern is anchored at both ends and accepts digits only.
            DataMoudle.pre2 = "13;;15;";

            Regex rgx = DataMoudle.getRgxByIsPhoneNum();

            Assert.Matches(rgx, "13800138000");
            Assert.Matches(rgx, "15912345678");
            foreach (string refused in new[] { "14712345678", "1380013800a", "13", "a13800138000" })
                Assert.DoesNotMatch(rgx, refused);
        }

        [Fact]
        public void SegmentPatternKeepsDigitItemsAndIsClosed()
        {
            // Items that are not all digits, such as abc or 13x, are dropped, and the rest are
            // joined with a bar.
            Assert.Equal("^(134|135)[0-9]+", DataMoudle.getNumTagPattern("134;135"));
            Assert.Equal("^(134|135)[0-9]+", DataMoudle.getNumTagPattern("134;135;"));
            Assert.Equal("^(134|135)[0-9]+", DataMoudle.getNumTagPattern("134;135;abc"));
            Assert.Equal("^(134|135)[0-9]+", DataMoudle.getNumTagPattern("134;13x;135"));

            var rgx = new Regex(DataMoudle.getNumTagPattern("134;135;"));
            Assert.Matches(rgx, "13412345678");
            Assert.Matches(rgx, "13512345678");
            Assert.DoesNotMatch(rgx, "13612345678");
            Assert.DoesNotMatch(rgx, "134");
        }
    }
}
