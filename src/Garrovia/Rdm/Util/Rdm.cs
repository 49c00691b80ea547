using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Garrovia.Rdm.Util {
    /// <summary>
    /// Converts byte arrays to and from their string equivalents.
    /// </summary>
    public static class BinaryConverter {
        /// <summary>
        /// Minimum base used when converting binary data.
        /// </summary>
        private static int MIN_RADIX = 2;

        /// <summary>
        /// Maximum base used when converting binary data.
        /// </summary>
        private static int MAX_RADIX = 36;

        /// <summary>
        /// Character set used for converting binary data.
        /// </summary>
        private static char[] HEXES = "0123456789ABCDEF".ToCharArray();

        /// <summary>
        /// Convert a signed byte value to its hexadecimal string equivalent.
        /// </summary>
        /// <param name="data">Signed byte value to convert.</param>
        /// <returns>String containing converted value.</returns>
        public static string ConvertToString(sbyte data) {
            StringBuilder sb = new StringBuilder();
            // The byte cast keeps the bit pattern, so -1 gives "FF".
            sb.Append(HEXES[((byte)data >> 4) & 0x0F]).Append(HEXES[((byte)data) & 0x0F]);
            return sb.ToString();
        }

        /// <summary>
        /// Convert raw bytes into a string of values. The values
        /// are converted in hex format.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes to convert.</param>
        /// <returns>String containing converted value.</returns>
        public static string ConvertToString(byte[] barr) {
            // Two upper-case digits per byte, high nibble first; an empty array gives an empty
            // string. Example: {0x0A, 0xFF} gives "0AFF".
            StringBuilder sb = new StringBuilder();
            foreach (byte b in barr) {
                sb.Append(HEXES[(b >> 4) & 0x0F]).Append(HEXES[b & 0x0F]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Convert binary data to a boolean value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>True or false: the value stored.</returns>
        public static bool ConvertToBoolean(byte[] barr) {
            // BitConverter reads in the machine's own byte order, not network order, and throws
            // ArgumentException when the array is too short for the type.
            return BitConverter.ToBoolean(barr, 0);
        }

        /// <summary>
        /// Convert binary data to a signed byte value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>Signed byte: the value stored.</returns>
        public static sbyte ConvertToSByte(byte[] barr) {
            if (barr == null || barr.Length < 1) {
                throw new ArgumentException("Insuffucient space");
            }

            return (sbyte) barr[0];
        }

        /// <summary>
        /// Convert binary data to a signed 16-bit value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>Signed 16-bit value: the value stored.</returns>
        public static short ConvertToInt16(byte[] barr) {
            return BitConverter.ToInt16(barr, 0);
        }

        /// <summary>
        /// Convert binary data to a signed 32-bit value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>Signed 32-bit value: the value stored.</returns>
        public static int ConvertToInt32(byte[] barr) {
            return BitConverter.ToInt32(barr, 0);
        }

        /// <summary>
        /// Convert binary data to a signed 64-bit value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>Signed 64-bit value: the value stored.</returns>
        public static long ConvertToInt64(byte[] barr) {
            return BitConverter.ToInt64(barr, 0);
        }

        /// <summary>
        /// Convert binary data to a single precision floating point value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>Single precision floating point value: the value stored.</returns>
        public static float ConvertToSingle(byte[] barr) {
            return BitConverter.ToSingle(barr, 0);
        }

        /// <summary>
        /// Convert binary data to a double precision floating point value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>Double precision floating point value: the value stored.</returns>
        public static double ConvertToDouble(byte[] barr) {
            return BitConverter.ToDouble(barr, 0);
        }

        /// <summary>
        /// Convert binary data to a RDM time stamp value.
        /// </summary>
        /// <param name="barr">Byte array containing raw bytes.</param>
        /// <returns>RDM time stamp value: the value stored.</returns>
        public static TimestampVal ConvertToTimestamp(byte[] barr) {
            // Bytes 0-3 hold the date and bytes 4-7 the time, each in machine byte order, so at
            // least 8 bytes are needed.
            return new TimestampVal {
                Date = BitConverter.ToInt32(barr, 0),
                Time = BitConverter.ToInt32(barr, 4)
            };
        }

        /// <summary>
        /// Convert a distinct character to its numeric equivalent.
        /// </summary>
        /// <param name="data">Character data to convert.</param>
        /// <param name="radix">Numeric base to use, i.e. 16 for hexadecimal</param>
        /// <returns>Number: the converted value.</returns>
        public static int Digit(char data, int radix) {
            // Returns -1 instead of throwing for a radix outside 2-36, a character that is neither
            // digit nor letter, or a value not below radix. Example: in radix 16, 'f' and 'F' give
            // 15 and 'g' gives -1.
            if (radix < MIN_RADIX || radix > MAX_RADIX) {
                return -1;
            }

            int val;
            if (Char.IsDigit(data)) {
                val = data - '0';
                return val < radix ? val : -1; // '0' - '9'
            } else if (Char.IsLetter(data)) {
                // Letters count from 10 in either case, so 'z' gives 35.
                val = 10 + (Char.ToLower(data, System.Globalization.CultureInfo.InvariantCulture) - 'a');
                return val < radix ? val : -1; // 'a' - 'z'
            }

            return -1; // unknown character
        }

        /// <summary>
        /// Convert a string containing binary data, i.e. hexadecimal, to raw bytes.
        /// </summary>
        /// <param name="data">String containing binary data.</param>
        /// <returns>Byte array containing raw bytes.</returns>
        public static byte[] ConvertFrom(string data) {
            // A null string throws NullReferenceException here.
            return ConvertFrom(data.ToCharArray());
        }

        /// <summary>
        /// Convert an array containing binary data, i.e. hexadecimal, to raw bytes.
        /// </summary>
        /// <param name="carr">Character array containing binary data.</param>
        /// <returns>Byte array containing raw bytes.</returns>
        public static byte[] ConvertFrom(char[] carr) {
            // Two characters per byte, high nibble first, in either case. Empty input yields an
            // empty array; whitespace, separators or a "0x" prefix throw FormatException. Example:
            // "0aFF" gives {0x0A, 0xFF}.
            int digit;
            byte first = 0;
            bool firstNibble = true;
            MemoryStream ms = new MemoryStream();

            foreach (char c in carr) {
                if ((digit = Digit(c, 16)) == -1) {
                    throw new FormatException("Invalid binary array: invalid hexadecimal character '" + c + "'");
                }

                if (firstNibble) {
                    first = (byte) (digit << 4);
                } else {
                    ms.WriteByte((byte) (first | digit));
                }
                firstNibble = !firstNibble;
            }

            // A dangling high nibble is never written, so an odd length is rejected rather than
            // padded.
            if (!firstNibble) {
                throw new FormatException("Invalid binary array: odd number of characters");
            }

            byte[] barr = new byte[ms.Length];
            ms.Seek(0, SeekOrigin.Begin);
            ms.Read(barr, 0, barr.Length);
            return barr;
        }
    }

    /// <summary>
    /// Converts binary representations of dates and times to other formats.
    /// </summary>
    public static class DateTimeConverter {
        /// <summary>
        /// Convert a month, day, and year combination to a numeric representation.
        /// </summary>
        /// <param name="month">Month between 1-12.</param>
        /// <param name="day">Day between 1-31.</param>
        /// <param name="year">Year, i.e. 2012.</param>
        /// <returns>Number: the converted date.</returns>
        private static int toDate(int month, int day, int year) {
            // Returns a day count in the proleptic Gregorian calendar, with 1 January of year 1 as
            // day 1. Example: 1 January 2000 gives 1999*365 + 499 - 19 + 4 + 1 = 730120.
            // DaysInMonth throws ArgumentOutOfRangeException for a year outside 1-9999.
            int date = day;

            for (int i = 1; i < month; ++i) {
                date += DateTime.DaysInMonth(year, i);
            }
            // The leap-day terms count only the years before this one; the year's own February is
            // already in the month loop.
            --year;
            date += year * 365;
            date += (year / 4);
            date -= (year / 100);
            date += (year / 400);

            return date;
        }

        /// <summary>
        /// Convert a numeric date to its .NET date equivalent.
        /// </summary>
        /// <param name="date">Date to convert.</param>
        /// <returns>DateTime: the converted date.</returns>
        private static DateTime setDate(int date) {
            // This is a starting estimate. The loop walks forward to the first year whose 1
            // January comes after date, then steps back one. A date below 1 ends at year 0, where
            // DaysInMonth throws ArgumentOutOfRangeException.
            int year = date / 366 + 1;
            while (date >= toDate(1, 1, year)) {
                ++year;
            }
            --year;

            int month = 1;
            while (date > toDate(month, DateTime.DaysInMonth(year, month), year)) {
                ++month;
            }

            int day = date - toDate(month, 1, year) + 1;

            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Convert a numeric time to its .NET time equivalent.
        /// </summary>
        /// <param name="time">Time to convert.</param>
        /// <returns>DateTime: the converted time.</returns>
        private static DateTime setTime(int time) {
            // time counts ten-thousandths of a second since midnight, 36,000,000 to the hour.
            // Adding 5 rounds to the nearest millisecond, because the last division drops one
            // digit. Example: 452967895 gives 12:34:56.790.
            time += 5;

            int hour = time / 36000000;
            int minute = (time % 36000000) / 600000;
            int second = (time % 600000) / 10000;
            int millisecond = (time % 10000) / 10;

            // The date part is fixed at 1 January of year 1; callers use only the time fields.
            return new DateTime(1, 1, 1, hour, minute, second, millisecond);
        }

        /// <summary>
        /// Convert a .NET date object to a numeric equivalent.
        /// </summary>
        /// <param name="date">Date to convert.</param>
        /// <returns>Number: The converted date.</returns>
        private static int getDate(DateTime date) {
            return toDate(date.Month, date.Day, date.Year);
        }

        /// <summary>
        /// Convert a .NET time object to a numeric equivalent.
        /// </summary>
        /// <param name="time">Date to convert.</param>
        /// <returns>Number: The converted time.</returns>
        private static int getTime(DateTime time) {
            // The inverse of setTime. The date part and sub-millisecond ticks are dropped.
            // Example: 12:34:56.789 is 45296789 milliseconds, times 10 gives 452967890.
            return ((((time.Hour * 60) + time.Minute) * 60 + time.Second) * 1000 + time.Millisecond) * 10;
        }

        /// <summary>
        /// Convert a binary date to a .NET date.
        /// </summary>
        /// <param name="date">Date to convert.</param>
        /// <returns>DateTime: The converted value.</returns>
        public static DateTime DateFromRDate(int date) {
            return setDate(date);
        }

        /// <summary>
        /// Convert a binary time to a .NET time.
        /// </summary>
        /// <param name="time">Date to convert.</param>
        /// <returns>DateTime: The converted value.</returns>
        public static DateTime TimeFromRTime(int time) {
            return setTime(time);
        }

        /// <summary>
        /// Convert a numeric (binary) date and time to a .NET date and time.
        /// </summary>
        /// <param name="date">Date to convert.</param>
        /// <param name="time">Time to convert.</param>
        /// <returns>DateTime: The converted value.</returns>
        public static DateTime TimestampFromRTimestamp(int date, int time) {
            DateTime dt = setDate(date);
            DateTime tm = setTime(time);
            // Date and time are decoded separately and rejoined, so the year-1 date from setTime
            // never reaches the result.
            return new DateTime(dt.Year, dt.Month, dt.Day, tm.Hour, tm.Minute, tm.Second, tm.Millisecond);
        }

        /// <summary>
        /// Convert a .NET date to a binary (numeric) date.
        /// </summary>
        /// <param name="date">Date to convert.</param>
        /// <returns>Number: The converted value.</returns>
        public static int RDateFromDate(DateTime date) {
            return getDate(date);
        }

        /// <summary>
        /// Convert a .NET time to a binary (numeric) time.
        /// </summary>
        /// <param name="time">Time to convert.</param>
        /// <returns>Number: The converted value.</returns>
        public static int RTimeFromTime(DateTime time) {
            return getTime(time);
        }

        /// <summary>
        /// Convert a .NET date and time to its binary (numeric) equivalent.
        /// </summary>
        /// <param name="timestamp">Date/time to convert.</param>
        /// <returns>TimestampVal: The converted timestamp.</returns>
        public static TimestampVal RTimestampFromTimestamp(DateTime timestamp) {
            return new TimestampVal {
                Date = getDate(timestamp),
                Time = getTime(timestamp)
            };
        }
    }

    /// <summary>
    /// Converts binary-coded decimal (BCD) representations of floating point values.
    /// </summary>
    public static class DecimalConverter {
        /// <summary>
        /// A sequence of binary-coded decimals (BCDs) that represents a 36-digit unscaled value.
        /// </summary>
        /// <param name="bcd">Binary-coded decimal to apply the digits to.</param>
        /// <param name="digit">Additional digits needed for BCD conversion.</param>
        /// <returns>Byte array containing the converted value.</returns>
        public static byte[] ApplyLargeDigit(byte[] bcd, uint digit) {
            // Digits sit one per byte in bytes 5-36, with index 36 as the ones place; the loop
            // never touches the header bytes 0-4. The decimal digits of digit are added from the
            // ones place up, with carry, and the array is changed in place. Example: on an
            // all-zero array, digit 15 leaves 1 in byte 35 and 5 in byte 36.
            uint rem = 0;
            uint carry = 0;

            for (int i = 36; i > 4; --i) {
                ulong temp = (((ulong) bcd[i]) << 32) | rem;
                rem = (uint) (temp / 10);
                if (digit > 0 || carry > 0) {
                    temp = (digit % 10) + (temp % 10) + carry;
                    carry = (uint) (temp / 10);
                    digit /= 10;
                }
                bcd[i] = (byte) (temp % 10);
            }

            return bcd;
        }

        /// <summary>
        /// A sequence of three unsigned 32-bit numbers that together represent a 96-bit unscaled value. 
        /// </summary>
        /// <param name="dec">Array of unsigned 32-bit integers containing the initial value.</param>
        /// <param name="digit">Additional digits needed for BCD conversion.</param>
        /// <returns>Array of unsigned 32-bit integers containing the converted value.</returns>
        public static uint[] ApplySmallDigit(uint[] dec, byte digit) {
            // Multiplies the 96-bit value by 10 and adds digit. dec[2] is the least significant
            // word and dec[0] the most, and the array is changed in place. Example: {0, 0, 12}
            // with digit 3 becomes {0, 0, 123}.
            uint rem = 0;
            uint carry = digit;

            for (int i = 2; i >= 0; --i) {
                ulong temp = (((ulong) dec[i]) * 10) + rem;
                rem = (uint) (temp >> 32);
                if (carry > 0) {
                    temp = (temp & 0xffffffff) + carry;
                    carry = (uint) (temp >> 32);
                }
                dec[i] = (uint) (temp & 0xffffffff);
            }
            // Anything left over means the result no longer fits in 96 bits, the size of the
            // System.Decimal mantissa.
            if (rem > 0 || carry > 0) {
                throw new OverflowException();
            }

            return dec;
        }

        /// <summary>
        /// Normalize a binary-coded decimal.
        /// </summary>
        /// <param name="bcd">Byte array containing raw bytes.</param>
        /// <returns>Byte array containing the normalized value.</returns>
        public static byte[] Normalize(byte[] bcd) {
            // Shifts the digits so the first non-zero one lands in byte 5 and zero-fills the freed
            // tail. Example: 1.5m arrives with 30 zero digits before 1 and 5; afterwards bytes 5-6
            // hold 1 and 5, and bytes 0 and 1 drop from 32 and 31 to 2 and 1.
            int i = 0;
            int j;

            for (j = 5; j < bcd.Length; ++j) {
                if (bcd[j] != 0) {
                    break;
                }
                ++i;
            }

            for (j = 5; j < bcd.Length - i; ++j) {
                bcd[j] = bcd[j + i];
            }

            for (; j < bcd.Length; ++j) {
                bcd[j] = 0;
            }

            // Byte subtraction wraps. For 0.05m, byte 1 goes from 30 to 255 once 31 zeros are
            // stripped, and BcdToDecimal recovers scale 2 through the same wrap: (byte)(1 - 255)
            // is 2.
            bcd[0] -= (byte) i;
            bcd[1] -= (byte) i;

            return bcd;
        }

        /// <summary>
        /// Convert a decimal number to its binary-coded decimal (BCD) equivalent.
        /// </summary>
        /// <param name="data">Decimal value to convert.</param>
        /// <returns>Binary-coded decimal: The converted value.</returns>
        public static byte[] DecimalToBcd(decimal data) {
            // The 37-byte form: byte 0 holds the digit count, byte 3 the sign (0xff negative, 0x01
            // otherwise), and bytes 5-36 one decimal digit each, most significant first. Byte 0
            // minus byte 1, truncated to a byte, is the scale. Bytes 2 and 4 are neither set here
            // nor read by BcdToDecimal.
            int[] dec = decimal.GetBits(data);
            byte[] bcd = new byte[37];
            bool hasValue = false;

            // Words go in high first. Leading zero words are skipped; once one word is non-zero,
            // every lower word is applied, zero or not.
            for (int i = 2; i >= 0; --i) {
                if (dec[i] != 0 || hasValue) {
                    bcd = ApplyLargeDigit(bcd, (uint) dec[i]);
                    hasValue = true;
                }
            }

            // Bytes 0 and 1 must be set before Normalize, which lowers both by the number of
            // leading zero digits it strips and so keeps their difference, the scale.
            if (hasValue) {
                bcd[0] = 32;
                bcd[1] = (byte) (32 - ((dec[3] >> 16) & 0xff));
                // GetBits puts the sign in bit 31 of the flags word and the scale in bits 16-23.
                bcd[3] = (dec[3] & 0x80000000) != 0 ? (byte) 0xff : (byte) 0x01;
                bcd = Normalize(bcd);
            } else {
                // Zero leaves byte 0 at 0, which BcdToDecimal reads as zero; a negative zero loses
                // its sign.
                bcd[3] = 0x01;
            }

            return bcd;
        }

        /// <summary>
        /// Convert a binary-coded decimal (BCD) to its decimal equivalent.
        /// </summary>
        /// <param name="data">Binary-coded decimal: The value to convert.</param>
        /// <returns>Decimal: The converted value.</returns>
        public static decimal BcdToDecimal(byte[] data) {
            // data must hold at least len + 5 bytes; ReadDecimal always passes 37. A zero length
            // returns zero without reading the sign or scale.
            byte len = data[0];

            if (len == 0) {
                return decimal.Zero;
            }

            uint[] dec = new uint[3];
            bool hasValue = false;
            // Digits are fed most significant first, and each one multiplies the running value by
            // 10. Leading zeros are skipped.
            for (int i = 1; i <= len; ++i) {
                if (data[i + 4] != 0 || hasValue) {
                    dec = ApplySmallDigit(dec, data[i + 4]);
                    hasValue = true;
                }
            }

            // dec[2] is the low word, so the order reverses here. The decimal constructor throws
            // ArgumentOutOfRangeException for a scale above 28.
            return new decimal((int) dec[2],
                (int) dec[1],
                (int) dec[0],
                data[3] == 0xff,
                (byte) (len - data[1]));
        }
    }

    /// <summary>
    /// Reads primitive data types as binary values in network byte order (most significant byte first).
    /// </summary>
    internal class NetworkOrderBinaryReader : BinaryReader {
        /// <summary>
        /// Initializes a new instance of the NetworkOrderBinaryReader class based on the specified stream and using UTF-8 encoding.
        /// </summary>
        /// <param name="stream">The input Stream.</param>
        public NetworkOrderBinaryReader(Stream stream) : base(stream) {
        }

        /// <summary>
        /// Read a 2-byte signed integer from the current stream, 
        /// and advances the current position of the stream by two bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public override short ReadInt16() {
            // BinaryReader assembles the bytes little-endian, and NetworkToHostOrder reverses them
            // when the host is little-endian.
            return IPAddress.NetworkToHostOrder(base.ReadInt16());
        }

        /// <summary>
        /// Read a 4-byte signed integer from the current stream, 
        /// and advances the current position of the stream by four bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public override int ReadInt32() {
            return IPAddress.NetworkToHostOrder(base.ReadInt32());
        }

        /// <summary>
        /// Read a 8-byte signed integer from the current stream, 
        /// and advances the current position of the stream by eight bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public override long ReadInt64() {
            return IPAddress.NetworkToHostOrder(base.ReadInt64());
        }

        /// <summary>
        /// Transpose an array of bytes from least significant byte first to 
        /// most significant byte first.
        /// </summary>
        private static byte[] transpose(byte[] barr) {
            // Reverses the array in place and returns the same instance.
            int len = barr.Length;
            for (int i = 0; i < len / 2; i++) {
                byte temp = barr[i];
                barr[i] = barr[len - i - 1];
                barr[len - i - 1] = temp;
            }
            return barr;
        }

        /// <summary>
        /// Read a single-precision floating-point value from the current stream,
        /// and advances the current position of the stream by four bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public override float ReadSingle() {
            // ReadBytes goes on reading until the four bytes are in or the stream ends; a stream
            // that ends first throws EndOfStreamException.
            byte[] barr = ReadBytes(4);
            if (barr.Length != 4) {
                throw new EndOfStreamException();
            }

            // The wire bytes are reversed before BitConverter decodes them.
            return BitConverter.ToSingle(transpose(barr), 0);
        }

        /// <summary>
        /// Read a double-precision floating-point value from the current stream,
        /// and advances the current position of the stream by eight bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public override double ReadDouble() {
            byte[] barr = ReadBytes(8);
            if (barr.Length != 8) {
                throw new EndOfStreamException();
            }

            return BitConverter.ToDouble(transpose(barr), 0);
        }
    }

    /// <summary>
    /// Writes primitive data types as binary values in network byte order (most significant byte first).
    /// </summary>
    internal class NetworkOrderBinaryWriter : BinaryWriter {
        /// <summary>
        /// Initializes a new instance of the NetworkOrderBinaryWriter
        /// class based on the specified stream and using UTF-8 encoding.
        /// </summary>
        /// <param name="stream">The input Stream.</param>
        public NetworkOrderBinaryWriter(Stream stream) : base(stream) {
        }

        /// <summary>
        /// Write a 2-byte signed integer to the current stream,
        /// and advances the stream position by two bytes.
        /// Write in network byte order (most significant byte first).
        /// </summary>
        /// <param name="val"></param>
        public override void Write(short val) {
            // HostToNetworkOrder reverses the value on a little-endian host, and BinaryWriter then
            // writes it little-endian.
            base.Write(IPAddress.HostToNetworkOrder(val));
        }

        /// <summary>
        /// Write a 4-byte signed integer to the current stream,
        /// and advances the stream position by four bytes.
        /// Write in network byte order (most significant byte first).
        /// </summary>
        /// <param name="val"></param>
        public override void Write(int val) {
            base.Write(IPAddress.HostToNetworkOrder(val));
        }

        /// <summary>
        /// Write a 8-byte signed integer to the current stream,
        /// and advances the stream position by eight bytes.
        /// Write in network byte order (most significant byte first).
        /// </summary>
        /// <param name="val"></param>
        public override void Write(long val) {
            base.Write(IPAddress.HostToNetworkOrder(val));
        }

        /// <summary>
        /// Transpose an array of bytes from least significant byte first to 
        /// most significant byte first.
        /// </summary>
        private static byte[] transpose(byte[] barr) {
            int len = barr.Length;
            for (int i = 0; i < len / 2; i++) {
                byte temp = barr[i];
                barr[i] = barr[len - i - 1];
                barr[len - i - 1] = temp;
            }
            return barr;
        }

        /// <summary>
        /// Write a single-precision floating-point value to the current stream,
        /// and advances the stream position by four bytes.
        /// Write in network byte order (most significant byte first).
        /// </summary>
        /// <param name="val"></param>
        public override void Write(float val) {
            // The bytes from GetBytes are reversed in place before writing.
            base.Write(transpose(BitConverter.GetBytes(val)));
        }

        /// <summary>
        /// Write a double-precision floating-point value to the current stream,
        /// and advances the stream position by eight bytes.
        /// Write in network byte order (most significant byte first).
        /// </summary>
        /// <param name="val"></param>
        public override void Write(double val) {
            base.Write(transpose(BitConverter.GetBytes(val)));
        }
    }

    /// <summary>
    /// Writes and marshals primitive data types in a format for rdmserv.
    /// </summary>
    public sealed class RPC : IDisposable {
        /// <summary>
        /// Socket stream used to send and receive data.
        /// </summary>
        private NetworkStream stream;

        /// <summary>
        /// Binary-based reader used to buffer data.
        /// </summary>
        private NetworkOrderBinaryReader input;

        /// <summary>
        /// Binary-based writer used to buffer data.
        /// </summary>
        private NetworkOrderBinaryWriter output;

        /// <summary>
        /// UTF-8/-16 encoder/decoder for Unicode values.
        /// </summary>
        private UTF8Encoding utf8;
        private UnicodeEncoding utf16;

        /// <summary>
        /// ASCII encoding/decoding used for function identifiers.
        /// </summary>
        private ASCIIEncoding ascii;

        /// <summary>
        /// Create instance of RPC.
        /// </summary>
        /// <param name="hostInfo">Host information that contains connection information.</param>
        public RPC(RdmHostInfo hostInfo) {
            // IPv4 only, so hostInfo.Host must resolve to an IPv4 address.
            Socket sock = new Socket(
                AddressFamily.InterNetwork,
                SocketType.Stream,
                ProtocolType.Tcp);

            try {
                sock.Connect(hostInfo.Host, hostInfo.Port);
            } catch {
                sock.Close();
                throw;
            }
            // With ownsSocket set to true, closing the stream also closes the socket.
            stream = new NetworkStream(sock, true);
            input = new NetworkOrderBinaryReader(stream);
            output = new NetworkOrderBinaryWriter(stream);

            // No byte order mark, and invalid bytes throw instead of becoming replacement
            // characters. UTF-16 here is little-endian.
            utf8 = new UTF8Encoding(false, true);
            utf16 = new UnicodeEncoding(false, false, true);
            ascii = new ASCIIEncoding();
        }

        /// <summary>
        /// Close current stream.
        /// </summary>
        public void Close() {
            // BinaryReader and BinaryWriter close the stream they wrap, so the stream may already
            // be closed when its own step runs. Nulling each field makes a second Close a no-op,
            // and later reads or writes throw NullReferenceException.
            if (input != null) {
                input.Close();
                input = null;
            }

            if (output != null) {
                output.Close();
                output = null;
            }

            if (stream != null) {
                stream.Close();
                stream = null;
            }
        }

        /// <summary>
        /// Dispose of object instance.
        /// </summary>
        public void Dispose() {
            Close();
        }

        /// <summary>
        /// Flush the underlying socket stream.
        /// </summary>
        public void Flush() {
            stream.Flush();
        }

        /// <summary>
        /// Read up to count bytes from the current stream, continuing until
        /// count bytes are read or the stream ends. Return the count of bytes read.
        /// </summary>
        private int readFully(byte[] barr, int count) {
            // Returns fewer than count only when the stream ends; callers compare the result.
            int total = 0;
            while (total < count) {
                int read = input.Read(barr, total, count - total);
                if (read <= 0) {
                    break;
                }
                total += read;
            }
            return total;
        }

        /// <summary>
        /// Read exactly count bytes from the current stream. The buffer grows
        /// as data arrives rather than being sized up front from the length prefix.
        /// </summary>
        private byte[] readCounted(int count) {
            if (count < 0) {
                throw new IOException("Invalid length: " + count);
            }

            // The first allocation is capped at 64 KiB and grows by doubling only as data arrives,
            // so a large length prefix cannot force a large buffer before the bytes exist. On
            // return the array is exactly count long. Example: count 200000 grows through 65536
            // and 131072 to 200000.
            byte[] barr = new byte[Math.Min(count, 65536)];
            int total = 0;
            while (total < count) {
                if (total == barr.Length) {
                    Array.Resize(ref barr, (int) Math.Min((long) count, (long) barr.Length * 2));
                }
                int read = input.Read(barr, total, barr.Length - total);
                if (read <= 0) {
                    throw new EndOfStreamException("Insufficient data available");
                }
                total += read;
            }
            return barr;
        }

        /// <summary>
        /// Read a 1-byte signed integer from the current stream,
        /// and advances the current position of the stream by one byte.
        /// </summary>
        public sbyte ReadSByte() {
            return input.ReadSByte();
        }

        /// <summary>
        /// Read a 2-byte signed integer from the current stream,
        /// and advances the current position of the stream by two bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public short ReadInt16() {
            return input.ReadInt16();
        }

        /// <summary>
        /// Read a 2-byte unsigned integer from the current stream,
        /// and advances the current position of the stream by two bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public ushort ReadUInt16() {
            // The signed read keeps the bit pattern: 0xFFFF on the wire reads as -1 and casts to
            // 65535.
            return (ushort) input.ReadInt16();
        }

        /// <summary>
        /// Read a 4-byte signed integer from the current stream,
        /// and advances the current position of the stream by four bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public int ReadInt32() {
            return input.ReadInt32();
        }

        /// <summary>
        /// Read a 4-byte signed integer from the current stream,
        /// and advances the current position of the stream by four bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public RsqlErrorCode ReadErrorCode() {
            // Values not defined in RsqlErrorCode become an IOException rather than an undefined
            // enum value.
            int v = ReadInt32();
            if (!Enum.IsDefined(typeof(RsqlErrorCode), v)) {
                throw new IOException("Invalid enum type: Retrieved value " + v + " is out of range for type RsqlErrorCode");
            }

            return (RsqlErrorCode) v;
        }

        /// <summary>
        /// Read a 4-byte unsigned integer from the current stream,
        /// and advances the current position of the stream by four bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public uint ReadUInt32() {
            return (uint) input.ReadInt32();
        }

        /// <summary>
        /// Read a 8-byte signed integer from the current stream,
        /// and advances the current position of the stream by eight bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public long ReadInt64() {
            return input.ReadInt64();
        }

        /// <summary>
        /// Read a 8-byte unsigned integer from the current stream,
        /// and advances the current position of the stream by eight bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public ulong ReadUInt64() {
            return (ulong) input.ReadInt64();
        }

        /// <summary>
        /// Read a single precision floating point from the current stream,
        /// and advances the current position of the stream by four bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public float ReadSingle() {
            return input.ReadSingle();
        }

        /// <summary>
        /// Read a double precision floating point from the current stream,
        /// and advances the current position of the stream by eight bytes.
        /// Read in network byte order (most significant byte first).
        /// </summary>
        public double ReadDouble() {
            return input.ReadDouble();
        }

        /// <summary>
        /// Read count of bytes from the current stream.
        /// </summary>
        public byte[] ReadBytes() {
            // The prefix is a 4-byte network-order length; a negative length throws IOException.
            int count = input.ReadInt32();
            return readCounted(count);
        }

        /// <summary>
        /// Read GUID (i.e. UUID) from the current stream.
        /// </summary>
        public Guid ReadGuid() {
            byte tmp;
            byte[] barr = new byte[16];

            if (readFully(barr, 16) != 16) {
                throw new EndOfStreamException("Insufficient data available");
            }

            // rdmsqld sends out GUID (i.e. UUID) as follows:
            // (int) + (short) + (short) + (8 x byte)
            // Since the value as sent is all in values greater than 1 byte,
            // the bytes need flipped to work in .NET with these values.
            tmp = barr[0];
            barr[0] = barr[3];
            barr[3] = tmp;
            tmp = barr[1];
            barr[1] = barr[2];
            barr[2] = tmp;
            tmp = barr[4];
            barr[4] = barr[5];
            barr[5] = tmp;
            tmp = barr[6];
            barr[6] = barr[7];
            barr[7] = tmp;

            // Bytes 8-15 pass through in the order sent.
            return new Guid(barr);
        }

        /// <summary>
        /// Read a binary-coded decimal (BCD) from the current stream.
        /// </summary>
        public decimal ReadDecimal() {
            // A decimal is always 37 bytes with no length prefix; see DecimalToBcd for the layout.
            byte[] barr = new byte[37];

            if (readFully(barr, 37) != 37) {
                throw new EndOfStreamException("Insufficient data available");
            }

            return DecimalConverter.BcdToDecimal(barr);
        }

        /// <summary>
        /// Read an array of bytes, encoded in UTF-8 format from
        /// the current stream.
        /// </summary>
        public byte[] ReadBytesWithUTF8Convert() {
            // Decodes UTF-8 and re-encodes it as little-endian UTF-16 without a byte order mark,
            // so the lengths differ: "A" arrives as 1 byte and returns as 2. Invalid UTF-8 throws.
            return utf16.GetBytes(utf8.GetChars(ReadBytes()));
        }

        /// <summary>
        /// Read an array of bytes from the current stream.
        /// Return the count of bytes read.
        /// </summary>
        /// <param name="barr">Byte array to read data into.</param>
        public int ReadBytes(byte[] barr) {
            // A negative length, or one larger than barr, throws IOException. Bytes of barr beyond
            // count are left untouched.
            int count = input.ReadInt32();

            if (count < 0) {
                throw new IOException("Invalid length: " + count);
            }

            if (count > barr.Length) {
                throw new IOException("Insufficient buffer supplied");
            }

            if (readFully(barr, count) != count) {
                throw new EndOfStreamException("Insufficient data available");
            }

            return count;
        }

        /// <summary>
        /// Read a chars from the current stream.
        /// </summary>
        public char[] ReadChars() {
            return utf8.GetChars(ReadBytes());
        }

        /// <summary>
        /// Read a string from the current stream.
        /// </summary>
        public string ReadString() {
            int count = input.ReadInt32();

            // -1 means null and 0 the empty string; any other negative throws IOException in
            // readCounted.
            if (count == -1) {
                return null;
            } else if (count == 0) {
                return "";
            }

            byte[] barr = readCounted(count);

            return utf8.GetString(barr);
        }

        /// <summary>
        /// A single byte needs no reordering.
        /// </summary>
        public void WriteInt8(sbyte data) {
            output.Write(data);
        }

        public void WriteInt16(short data) {
            output.Write(data);
        }

        /// <summary>
        /// Casting to short routes the value through the network-order override; the base
        /// Write(ushort) would write it little-endian.
        /// </summary>
        public void WriteUInt16(ushort data) {
            output.Write((short) data);
        }

        public void WriteInt32(int data) {
            output.Write(data);
        }

        public void WriteErrorCode(RsqlErrorCode data) {
            WriteInt32((int) data);
        }

        public void WriteUInt32(uint data) {
            // Same cast as WriteUInt16; the bit pattern is kept.
            output.Write((int) data);
        }

        public void WriteInt64(long data) {
            output.Write(data);
        }

        public void WriteUInt64(ulong data) {
            // Same cast as WriteUInt16; the bit pattern is kept.
            output.Write((long) data);
        }

        public void WriteSingle(float data) {
            output.Write(data);
        }

        public void WriteDouble(double data) {
            output.Write(data);
        }

        public void WriteBytes(byte[] data) {
            // A 4-byte network-order length prefix, then the raw bytes; ReadBytes() reads this
            // form. A null array throws NullReferenceException.
            output.Write(data.Length);
            output.Write(data);
        }

        public void WriteGuid(byte[] data) {
            // Written as given, with no length prefix and without the reordering ReadGuid applies;
            // any reordering is up to the caller. ReadGuid reads exactly 16 bytes.
            output.Write(data);
        }

        public void WriteDecimal(decimal data) {
            // Always 37 bytes with no length prefix, the form ReadDecimal expects.
            output.Write(DecimalConverter.DecimalToBcd(data));
        }

        public void WriteString(string data) {
            // A null string throws ArgumentNullException.
            WriteBytes(utf8.GetBytes(data));
        }

        public void WriteFcnId(string data) {
            // ASCII text ended by CR LF, with no length prefix. Characters outside ASCII are sent
            // as '?'.
            output.Write(ascii.GetBytes(data));
            output.Write((byte) 13);
            output.Write((byte) 10);
        }
    }

    /// <summary>
    /// Encapsulates connection information for communicating with a RDM server.
    /// </summary>
    public class RdmHostInfo {
        private string host;
        private int port;

        public RdmHostInfo() {
            // Server name and port are mandatory when running rdmsqld, but
            // client-side examples always use "localhost" and 21553 respectively.
            host = "localhost";
            port = 21553;
        }

        public RdmHostInfo(string host, int port) {
            this.host = host;
            this.port = port;
        }

        // Public accessor methods and properties
        public string Host {
            get { return host; }
            set { host = value; }
        }

        public int Port {
            get { return port; }
            set { port = value; }
        }
    }

    /// <summary>
    /// The default value has date 0 and time 0, and DateFromRDate cannot convert date 0.
    /// </summary>
    public struct TimestampVal : IEquatable<TimestampVal> {
        /// <summary>
        /// Date portion of this timestamp.
        /// </summary>
        private int date;

        /// <summary>
        /// Time portion of this timestamp.
        /// </summary>
        private int time;

        /// <summary>
        /// Create timestamp based on given date and time.
        /// </summary>
        /// <param name="date">Date to use for this timestamp.</param>
        /// <param name="time">Time to use for this timestamp.</param>
        public TimestampVal(int date, int time) {
            this.date = date;
            this.time = time;
        }

        /// <summary>
        /// Create timestamp from another timestamp.
        /// </summary>
        /// <param name="ts">Timestamp to initialize with.</param>
        public TimestampVal(TimestampVal ts) {
            date = ts.Date;
            time = ts.Time;
        }

        // Public accessor methods and properties
        public int Date {
            get { return date; }
            set { date = value; }
        }

        public int Time {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Hash function for Java-like Hashtable behavior.
        /// </summary>
        public override int GetHashCode() {
            // Equal values hash equally, and any value whose date equals its time hashes to 0.
            return date ^ time;
        }

        /// <summary>
        /// Determine if the two given TimestampVal objects are equal.
        /// </summary>
        public override bool Equals(object obj) {
            // Only a boxed TimestampVal can match; null gives false.
            if (!(obj is TimestampVal)) {
                return false;
            }

            return Equals((TimestampVal) obj);
        }

        /// <summary>
        /// Determine if the two given TimestampVal objects are equal.
        /// </summary>
        public bool Equals(TimestampVal other) {
            return (date == other.Date && time == other.Time);
        }

        /// <summary>
        /// Determine if the two given both TimestampVal objects are equal.
        /// </summary>
        public static bool operator ==(TimestampVal ts1, TimestampVal ts2) {
            return ts1.Equals(ts2);
        }

        /// <summary>
        /// Determine if the two given both TimestampVal objects are not equal.
        /// </summary>
        public static bool operator !=(TimestampVal ts1, TimestampVal ts2) {
            return !ts1.Equals(ts2);
        }
    }

}

namespace Garrovia.Rdm {
    public enum RdmDateFormat {
        RDM_MMDDYYYY = 1,
        RDM_YYYYMMDD = 2,
        RDM_DDMMYYYY = 3
    }

    public enum RdmOpenMode {
        /// <summary>
        /// Bit 0 marks exclusive in every shared/exclusive pair, and the composite modes are bit
        /// unions: OPEN_EXCLUSIVE_CREAT_TRUNC is 0x100 | 0x20 | 0x1 = 0x121.
        /// </summary>
        OPEN_SHARED = 0,
        OPEN_EXCLUSIVE = 1,
        OPEN_READONLY = 2,
        OPEN_SHARED_APPEND = 0x00010,
        OPEN_EXCLUSIVE_APPEND = 0x00011,
        OPEN_SHARED_CREAT = 0x00020,
        OPEN_EXCLUSIVE_CREAT = 0x00021,
        OPEN_SHARED_CREAT_TRUNC = 0x00120,
        OPEN_EXCLUSIVE_CREAT_TRUNC = 0x00121,
        OPEN_SHARED_CREAT_EXCL = 0x00220,
        OPEN_EXCLUSIVE_CREAT_EXCL = 0x00221
    }

    public enum RdmTfsType {
        TfsTypeEmbed = 0,
        /// <summary>
        /// Members after the first take the implicit values 1-4, so inserting or reordering one
        /// renumbers the members after it.
        /// </summary>
        TfsTypeRemote,
        TfsTypeSimple,
        TfsTypeHybrid,
        TfsTypeUnspecified
    }

    public enum RdmTimeFormat {
        RDM_HH = 1,
        RDM_HHMM = 2,
        RDM_HHMMSS = 3,
        RDM_HHMMSSF = 4,
        RDM_HHMMSSFF = 5,
        RDM_HHMMSSFFF = 6,
        RDM_HHMMSSFFFF = 7
    }

    public enum RdmType {
        /// <summary>
        /// Every value is implicit, counting from 0 in declaration order, so reordering the members
        /// changes their values.
        /// </summary>
        Rowid,
        AnsiString,
        String,
        Binary,
        Boolean,
        SByte,
        Int16,
        Int32,
        Int64,
        Single,
        Double,
        Decimal,
        Date,
        Time,
        Timestamp,
        Blob,
        Clob,
        Guid
    }

    public delegate void RdmRowUpdatedEventHandler(
        object sender, RdmRowUpdatedEventArgs e);

    public delegate void RdmRowUpdatingEventHandler(
        object sender, RdmRowUpdatingEventArgs e);

    /// <summary>
    /// Defines a connection string.
    /// </summary>
    enum RdmConnectionStringKeys {
        /// <summary>
        /// The name of the host to connect to. ("localhost" and port 21553 are default for
        /// common use in our examples - and is a standard host name).
        /// </summary>
        Host = 0,

        /// <summary>
        /// The port to access host on. The dotNET example programs typically use port 21553
        /// </summary>
        Port,

        /// <summary>
        /// The name of the database file to open.
        /// </summary>
        Database,

        /// <summary>
        /// The open mode to use when opening the
        /// database file. Modes for the enumeration
        /// RdmOpenMode are supported.
        /// </summary>
        OpenMode,

        /// <summary>
        /// How long to wait while trying to acquire locks
        /// while shared-locking is enabled.
        /// </summary>
        LockTimeout,

        /// <summary>
        /// Automatically commits every action taken on a
        /// database while it is open.
        /// </summary>
        AutoCommit,

        /// <summary>
        /// Snapshot isolation level to use while accessing
        /// data in a database file.
        /// </summary>
        SnapshotMode,

        /// <summary>
        /// The seperator that represents a delimiter between dates.
        /// </summary>
        DateSeparator,

        /// <summary>
        /// The date format to use. This is useful for ODBC connections.
        /// </summary>
        DateFormat,

        /// <summary>
        /// The root diretory of an installed SQL ODBC Database Driver
        /// </summary>
        DocumentRoot,

        /// <summary>
        /// The TFS type indicates whther to open an embedded, remote or simple TFS.
        /// </summary>
        TfsType,
    }
}
