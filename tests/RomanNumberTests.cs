using Fencing;
using Xunit;

namespace Tests
{
    public class RomanNumberTests
    {
        [Fact]
        public void TierNumbersShowAsRomanNumerals()
        {
            Assert.Equal("XIV", 14.ToRoman());
            Assert.Equal("MCMXCIX", 1999.ToRoman());
            Assert.Equal(string.Empty, 0.ToRoman());
        }
    }
}
