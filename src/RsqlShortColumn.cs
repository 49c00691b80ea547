/*
 * Wraps a 16-bit signed column value and converts it to the other accessor types; only the sbyte
 * and char forms can change the value.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlShortColumn : RsqlColumn
    {
        private Int16 data;

        public RsqlShortColumn(short data)
        {
            this.data = data;
        }

        public override string AsString()
        {
            return data.ToString(CultureInfo.CurrentCulture);
        }

        public override char AsChar()
        {
            // Negative values sign-extend in the default unchecked context, so -1 gives char code
            // 65535.
            return (char)data;
        }

        public override byte[] AsBytes()
        {
            // BitConverter yields two bytes in the machine's byte order.
            return BitConverter.GetBytes(data);
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override sbyte AsSByte()
        {
            // Keeps the low 8 bits, so 300 becomes 44 and 200 becomes -56.
            return (sbyte)data;
        }

        public override short AsInt16()
        {
            return data;
        }

        public override int AsInt32()
        {
            return data;
        }

        public override long AsInt64()
        {
            return data;
        }

        public override float AsSingle()
        {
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
