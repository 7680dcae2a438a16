using System.Collections.Generic;
using Xunit;

namespace LorreRex.Tests
{
    public class RuleTests
    {
        [Fact]
        public void AmountsCarryTheirSignInTheLastCharacter()
        {
            Assert.Equal("0000012C", ComFunction.EncodeAmount(8, 123));
            Assert.Equal("0000012L", ComFunction.EncodeAmount(8, -123));
            // Zero ends in a plain 0, not {, and a plain last digit decodes as positive.
            Assert.Equal("00000000", ComFunction.EncodeAmount(8, 0));
            Assert.Equal(123, ComFunction.DecodeAmount("0000012C"));
            Assert.Equal(-123, ComFunction.DecodeAmount("0000012L"));
            Assert.Equal(123, ComFunction.DecodeAmount("00000123"));
            Assert.Equal(-4560, ComFunction.DecodeAmount(ComFunction.EncodeAmount(9, -4560)));
        }

        [Fact]
        public void DetailListingsCountOnePersonEachAndOtherRecordsTheWholeBatch()
        {
            WarnErrorOutput detail = new WarnErrorOutput { recordType = ConstValues.WEDetail, recordIdentifier = "2" };
            WarnErrorOutput other = new WarnErrorOutput { recordType = ConstValues.WEDetail, recordIdentifier = "3" };
            WarnErrorOutput trailer = new WarnErrorOutput { recordType = ConstValues.WETrailer };

            Assert.Equal(2, WelviNor.GetWarnErrorPersonCount(new List<WarnErrorOutput> { detail, other }, 5));
            // A trailer entry counts the whole batch of 5 rather than one person.
            Assert.Equal(5, WelviNor.GetWarnErrorPersonCount(new List<WarnErrorOutput> { detail, trailer }, 5));
            Assert.Equal(0, WelviNor.GetWarnErrorPersonCount(new List<WarnErrorOutput>(), 5));
        }

        [Fact]
        public void TrailersSumTheRecordsAtTheirPositions()
        {
            IRASFile ir8a = new IRASFile(ConstValues.CurIR8A);
            ir8a.ConstructIRASTrailer(ConstValues.CurIR8A, JobTests.IR8A("S1234567D", "00000300{"), 1);
            // The IRASFile keeps the running count and total across calls, so only the second
            // call's trailer holds both records.
            string trailer = ir8a.ConstructIRASTrailer(ConstValues.CurIR8A, JobTests.IR8A("S7654321E", "00000450{"), 2);

            Assert.Equal(1200, trailer.Length);
            Assert.Equal("2     ", trailer.Substring(1, 6));
            // Positions 20-31: 3000 + 4500 = 7500, written as 750 with { for the last 0.
            Assert.Equal("00000000750{", trailer.Substring(19, 12));

            string a8bTrailer = new IRASFile(ConstValues.A8B).ConstructIRASTrailer(ConstValues.A8B, JobTests.A8B("S1234567D"), 1);

            Assert.Equal(9300, a8bTrailer.Length);
            // Positions 358-371 hold the one record's 0000000070{ from 9105, that is 700.
            Assert.Equal("0000000000070{", a8bTrailer.Substring(357, 14));
        }
    }
}
