/*
 * Checks the utility converters by round trips: hex text and bytes, calendar dates, times of day
 * and timestamps to the engine's numeric forms, and decimals to a fixed-size BCD buffer. Each test
 * converts a value one way, asserts a pinned result where one is known, and converts back to the
 * starting value.
 */
using System;
using Garrovia.Rdm.Util;
using Xunit;

namespace Garrovia.Rdm.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void BinaryConverterTurnsBytesIntoHexAndBack()
        {
            byte[] bytes = { 0x0A, 0xFF, 0x00, 0x7C };
            // Output is upper-case hex with two characters per byte, while input is read without
            // regard to case; a negative sbyte prints as its two's-complement byte.
            Assert.Equal("0AFF007C", BinaryConverter.ConvertToString(bytes));
            Assert.Equal(bytes, BinaryConverter.ConvertFrom("0aff007C"));
            Assert.Equal("FF", BinaryConverter.ConvertToString((sbyte)-1));
        }

        [Fact]
        public void BinaryConverterRefusesOddLengthAndBadCharacters()
        {
            Assert.Throws<FormatException>(() => BinaryConverter.ConvertFrom("ABC"));
            Assert.Throws<FormatException>(() => BinaryConverter.ConvertFrom("0G"));
        }

        [Fact]
        public void DateTimeConverterRoundTripsDatesTimesAndTimestamps()
        {
            DateTime leapDay = new DateTime(2024, 2, 29);
            Assert.Equal(730120, DateTimeConverter.RDateFromDate(new DateTime(2000, 1, 1)));
            Assert.Equal(leapDay, DateTimeConverter.DateFromRDate(DateTimeConverter.RDateFromDate(leapDay)));
            // The day after the leap day is exactly one more, so the day numbering has no gap at
            // 29 February.
            Assert.Equal(DateTimeConverter.RDateFromDate(leapDay) + 1, DateTimeConverter.RDateFromDate(new DateTime(2024, 3, 1)));

            DateTime time = new DateTime(1, 1, 1, 12, 34, 56, 789);
            // The asserted count matches 12:34:56.789 in tenths of a millisecond: 45,296.789 s
            // times 10,000.
            Assert.Equal(452967890, DateTimeConverter.RTimeFromTime(time));
            Assert.Equal(time, DateTimeConverter.TimeFromRTime(DateTimeConverter.RTimeFromTime(time)));

            DateTime stamp = new DateTime(1999, 12, 31, 23, 59, 59, 999);
            TimestampVal ts = DateTimeConverter.RTimestampFromTimestamp(stamp);
            Assert.Equal(stamp, DateTimeConverter.TimestampFromRTimestamp(ts.Date, ts.Time));
        }

        [Theory]
        [InlineData("-12345.678")]
        [InlineData("0.05")]
        [InlineData("0")]
        public void DecimalConverterRoundTripsThroughBcd(string text)
        {
            decimal value = decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            byte[] bcd = DecimalConverter.DecimalToBcd(value);
            // Every value tested, zero included, yields a 37-byte buffer.
            Assert.Equal(37, bcd.Length);
            Assert.Equal(value, DecimalConverter.BcdToDecimal(bcd));
        }
    }
}
