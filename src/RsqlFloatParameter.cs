/*
 * Wraps a float as a statement parameter, registering the statement's float-assign callback and
 * converting the value on request to a string, bytes, a boolean, integers, a double or a decimal.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlFloatParameter : RsqlParameter
    {
        private float data;

        public RsqlFloatParameter(RsqlStatement stmt,
                                  string parameterName,
                                  float data)
            : base(stmt, parameterName)
        {
            this.AssignMethod = stmt.AssignFloatParam;
            this.data = data;
        }

        public override string AsString()
        {
            return this.data.ToString(CultureInfo.CurrentCulture);
        }

        public override byte[] AsBytes()
        {
            // Yields the float's four raw bytes in the machine's byte order.
            return BitConverter.GetBytes(this.data);
        }

        public override bool AsBoolean()
        {
            // NaN counts as true, since NaN compares unequal to zero.
            return (this.data != 0);
        }

        public override sbyte AsSByte()
        {
            // The cast drops the fraction toward zero, so 2.9f gives 2 and -2.9f gives -2.
            return (sbyte)this.data;
        }

        public override Int16 AsInt16()
        {
            return (Int16)this.data;
        }

        public override Int32 AsInt32()
        {
            return (Int32)this.data;
        }

        public override Int64 AsInt64()
        {
            return (Int64)this.data;
        }

        public override float AsSingle()
        {
            return this.data;
        }

        public override double AsDouble()
        {
            // Widening is exact, though 0.1f reads back as about 0.100000001490116 rather than
            // 0.1.
            return this.data;
        }

        public override decimal AsDecimal()
        {
            // Throws OverflowException when the float is NaN, infinite or outside decimal's range.
            return (decimal)this.data;
        }
    }
}
