/*
 * Wraps a 32-bit integer as a statement parameter, registering the statement's Int32 assign
 * callback and converting the value on request; besides the numeric conversions, it returns the
 * raw integer for date and time requests.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlIntParameter : RsqlParameter
    {
        private Int32 data;

        public RsqlIntParameter(RsqlStatement stmt,
                                String parameterName,
                                Int32 data)
            : base(stmt, parameterName)
        {
            this.AssignMethod = stmt.AssignInt32Param;
            this.data = data;
        }

        public override String AsString()
        {
            return (this.data.ToString(CultureInfo.CurrentCulture));
        }

        public override byte[] AsBytes()
        {
            // Four bytes in the machine's byte order; on little-endian hardware, 1 gives 01 00 00
            // 00.
            return BitConverter.GetBytes(this.data);
        }

        public override bool AsBoolean()
        {
            return (this.data != 0);
        }

        public override sbyte AsSByte()
        {
            // Keeps the low 8 bits when unchecked: 200 gives -56.
            return ((sbyte)this.data);
        }

        public override Int16 AsInt16()
        {
            // Keeps the low 16 bits: 40000 gives -25536.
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
            // Large values can round: 16777217 gives 16777216.
            return (this.data);
        }

        public override Double AsDouble()
        {
            return (this.data);
        }

        public override int AsDate()
        {
            // Passes the integer through unchanged as the date value; AsTime below does the same
            // for time.
            return (this.data);
        }

        public override int AsTime()
        {
            return (this.data);
        }

        public override decimal AsDecimal()
        {
            return (this.data);
        }
    }
}
