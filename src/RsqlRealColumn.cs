/*
 * Wraps a single-precision column value and converts it to the other accessor types; integer
 * results truncate toward zero, so 3.7f gives 3 and -3.7f gives -3.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlRealColumn : RsqlColumn
    {
        private float data;

        public RsqlRealColumn(float data)
        {
            this.data = data;
        }

        public override string AsString()
        {
            return data.ToString(CultureInfo.CurrentCulture);
        }

        public override char AsChar()
        {
            // The ushort step drops the fraction, so 65.9f gives char code 65.
            return (char)(ushort) data;
        }

        public override byte[] AsBytes()
        {
            return BitConverter.GetBytes(data);
        }

        public override bool AsBoolean()
        {
            // NaN compares unequal to zero and so reads as true, while -0.0f reads as false.
            return !(data == 0);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)data;
        }

        public override short AsInt16()
        {
            return (short)data;
        }

        public override int AsInt32()
        {
            return (int)data;
        }

        public override long AsInt64()
        {
            return (long)data;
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
            // The decimal constructor throws OverflowException for NaN, for infinity and for
            // values beyond decimal's range.
            return new decimal(data);
        }
    }
}
