using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    /// <summary> 
    /// Parameter for RSQL functionality.  This class represents a parameter
    /// corresponding to a position in an SQL query statement.  The parameter
    /// has a type that is dependant on the data type of the table column it
    /// refers to.
    /// </summary>
    public class RsqlDoubleParameter : RsqlParameter
    {
        private double data;

        public RsqlDoubleParameter( RsqlStatement stmt, string parameterName, double data )
            : base( stmt, parameterName )
        {
            // The statement's double binder is chosen here, so the value is sent to the database
            // as a double.
            AssignMethod = stmt.AssignDoubleParam;
            this.data = data;
        }


        public override String AsString()
        {
            return data.ToString( CultureInfo.CurrentCulture );
        }

        /// <summary>
        /// Returns the 8 raw IEEE bytes in the machine's byte order, not a text form.
        /// </summary>
        public override Byte[] AsBytes()
        {
            return BitConverter.GetBytes( data );
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override SByte AsSByte()
        {
            // Unchecked casts truncate toward zero, e.g. -2.8 gives -2; out-of-range or NaN values
            // give unspecified results instead of an exception.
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
            // Throws OverflowException for NaN, infinities or magnitudes beyond decimal's range.
            return (decimal) data;
        }
    }
}
