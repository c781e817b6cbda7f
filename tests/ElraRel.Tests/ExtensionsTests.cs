namespace ElraRel.Tests
{
    using Xunit;

    public class ExtensionsTests
    {
        [Theory]
        [InlineData("abcdef", 1, 4, "bcd")]   // start/end pair, not start/length
        [InlineData("abcdef", 3, 3, "")]      // equal indexes
        [InlineData("abcdef", 2, 10, "cdef")] // end past the end is cut to the length
        [InlineData("abc", 5, 6, "")]         // start past the end
        [InlineData("abcdef", -2, 3, "abc")]  // negative start counts from 0
        [InlineData("abcdef", 2, -1, "")]     // negative end
        public void SubstringE_TakesTheSpanBetweenTwoIndexes(string text, int start, int end, string expected)
        {
            Assert.Equal(expected, text.SubstringE(start, end));
        }

        [Fact]
        public void Substr_GivesEmptyWhenTheSpanRunsPastTheEnd()
        {
            Assert.Equal("bc", "abc".Substr(1, 2));
            Assert.Equal("", "abc".Substr(1, 5));
        }

        [Fact]
        public void IndexOfE_ClampsAStartOutsideTheString()
        {
            Assert.Equal(0, "abcabc".IndexOfE("a", -3));
            Assert.Equal(-1, "abc".IndexOfE("a", 10));
        }
    }
}
