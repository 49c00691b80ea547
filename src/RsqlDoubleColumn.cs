using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    /// <summary>
    /// This class contains a data attribute of type double.  The double
    /// represents data for a single column of one row of the result of an
    /// RSQL query.
    /// </summary>
    public class RsqlDoubleColumn : RsqlColumn
    {
        private double data;

        public RsqlDoubleColumn( double data )
        {
            this.data = data;
        }

        public override String AsString()
        {
            return data.ToString( CultureInfo.CurrentCulture );
        }
        public override char AsChar()
        {
            // Casting from double truncates the fraction, e.g. 65.9 gives 'A'; NaN or out-of-range
            // values give unspecified results rather than an exception.
            return (char) data;
        }
        public override Byte[] AsBytes()
        {
            // Gives the 8 bytes of the IEEE value in the machine's byte order.
            return BitConverter.GetBytes( data );
        }
        public override bool AsBoolean()
        {
            // NaN compares unequal to zero, so it converts to true.
            return data != 0;
        }
        public override SByte AsSByte()
        {
            return (SByte)data;
        }
        public override Int16 AsInt16()
        {
            return (Int16) data;
        }
        public override Int32 AsInt32()
        {
            return (Int32) data;
        }
        public override Int64 AsInt64()
        {
            return (Int64) data;
        }
        public override float AsSingle()
        {
            return (float) data;
        }
        public override double AsDouble()
        {
            return data;
        }
        public override decimal AsDecimal()
        {
            // Throws OverflowException for NaN, infinities or values beyond decimal's range.
            return (decimal) data;
        }
    }
}
