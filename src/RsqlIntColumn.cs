/*
 * Holds a 32-bit integer column value and converts it to other types, narrowing by cast and
 * widening implicitly.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlIntColumn : RsqlColumn
    {
        private int data;

        public RsqlIntColumn(int data)
            : base()
        {
            this.data = data;
        }

        public override String AsString()
        {
            return (this.data.ToString(CultureInfo.CurrentCulture));
        }

        public override char AsChar()
        {
            // The cast keeps the low 16 bits, so 65601 becomes 'A' (65).
            return ((char)this.data);
        }

        public override byte[] AsBytes()
        {
            return BitConverter.GetBytes(this.data);
        }

        public override bool AsBoolean()
        {
            return (this.data != 0);
        }

        public override sbyte AsSByte()
        {
            // Narrowing keeps the low 8 bits in an unchecked context, so 300 gives 44.
            return ((sbyte)this.data);
        }

        public override Int16 AsInt16()
        {
            // Likewise keeps the low 16 bits: 70000 gives 4464.
            return ((Int16)this.data);
        }

        public override Int32 AsInt32()
        {
            return (this.data);
        }

        public override Int64 AsInt64()
        {
            return (this.data);
        }

        public override float AsSingle()
        {
            // A float has 24 bits of precision, so 16777217 comes back as 16777216.
            return (this.data);
        }

        public override Double AsDouble()
        {
            return (this.data);
        }

        public override decimal AsDecimal()
        {
            return (this.data);
        }
    }
}
