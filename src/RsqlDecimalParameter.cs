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
    public class RsqlDecimalParameter : RsqlParameter
    {
        private decimal data;

        public RsqlDecimalParameter( RsqlStatement stmt, string parameterName, decimal data )
            : base( stmt, parameterName )
        {
            // The statement's decimal binder is chosen here, so the value is passed to the
            // database as a decimal rather than through a generic path.
            AssignMethod = stmt.AssignDecimalParam;
            this.data = data;
        }

        public override String AsString()
        {
            // Formatting follows the current culture, so 1.5 may read "1,5" on some machines.
            return data.ToString( CultureInfo.CurrentCulture );
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override SByte AsSByte()
        {
            // The decimal.To* conversions truncate toward zero and throw OverflowException when
            // the value is outside the target range, e.g. 200.7 to SByte throws, -3.9 gives -3.
            return decimal.ToSByte( data );
        }

        public override Int16 AsInt16()
        {
            return decimal.ToInt16( data );
        }

        public override Int32 AsInt32()
        {
            return decimal.ToInt32( data );
        }

        public override Int64 AsInt64()
        {
            return decimal.ToInt64( data );
        }

        public override float AsSingle()
        {
            return decimal.ToSingle( data );
        }

        public override double AsDouble()
        {
            return decimal.ToDouble( data );
        }

        public override decimal AsDecimal()
        {
            return data;
        }
    }
}
