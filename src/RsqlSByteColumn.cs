/*
 * Wraps a signed 8-bit column value. Widening to the larger numeric types is exact, and only the
 * char and byte forms reinterpret the sign.
 */
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlSByteColumn : RsqlColumn
    {
        private sbyte data;

        public RsqlSByteColumn(sbyte data)
        {
            this.data = data;
        }
        public override string AsString()
        {
            return data.ToString(CultureInfo.CurrentCulture);
        }

        public override char AsChar()
        {
            // In the default unchecked context the sign extends, so -1 gives char code 65535.
            return (char) data;
        }

        public override byte[] AsBytes()
        {
            // One byte holding the two's-complement pattern, so -1 becomes 255.
            return new byte[] { (byte)data };
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override sbyte AsSByte()
        {
            return data;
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
            // Every sbyte value fits exactly in float and in double.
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
