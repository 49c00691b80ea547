/*
 * Wraps one 64-bit integer column value and converts it on request to the other accessor types of
 * RsqlColumn; narrowing casts keep only the low bits, and floating results can round.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlLongColumn : RsqlColumn
    {
        private long data;
        
        public RsqlLongColumn(long data)
        {
            this.data = data;
        }

        public override string AsString()
        {
            return data.ToString(CultureInfo.CurrentCulture);
        }

        public override char AsChar()
        {
            // In the default unchecked context the cast keeps the low 16 bits, so 65601 gives char
            // code 65.
            return (char) data;
        }

        public override byte[] AsBytes()
        {
            // BitConverter yields eight bytes in the machine's byte order.
            return BitConverter.GetBytes(data);
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override sbyte AsSByte()
        {
            return (sbyte) data;
        }

        public override short AsInt16()
        {
            return (short) data;
        }

        public override int AsInt32()
        {
            return (int) data;
        }

        public override long AsInt64()
        {
            return data;
        }

        public override float AsSingle()
        {
            // The implicit long-to-float conversion rounds above 2^24, so 16777217 becomes
            // 16777216.
            return data;
        }

        public override double AsDouble()
        {
            return data;
        }

        public override decimal AsDecimal()
        {
            return new decimal(data);
        }
    }
}
