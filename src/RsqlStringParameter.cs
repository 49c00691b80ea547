/*
 * Holds a text argument that binds through the statement's wide-string binder, with conversions
 * that parse the text using the current culture. The date, time and timestamp forms first parse to
 * DateTime and then go through DateTimeConverter to the int and TimestampVal encodings that
 * RsqlParameter declares.
 */
using System;
using System.Globalization;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
    public class RsqlStringParameter:RsqlParameter
    {
        private String data;

        public RsqlStringParameter(RsqlStatement stmt,
            string parameterName, String data):base(stmt, parameterName)
        {
            // Both constructors choose AssignWStringParam and not AssignStringParam, so text
            // always goes through the wide-string binder.
            AssignMethod = stmt.AssignWStringParam;
            this.data = data;
           
        }

        public RsqlStringParameter(RsqlStatement stmt,
            string parameterName,String data,int max):base(stmt, parameterName)
        {
            AssignMethod = stmt.AssignWStringParam;
            // Truncation applies only when 0 < max < length, so with max 3 the text hello is
            // stored as hel, and max 0 keeps it whole. A null string with a positive max throws
            // NullReferenceException.
            if (max > 0 && max < data.Length)
            {
                this.data = data.Substring(0, max);    
            }
            else
            {
                this.data = data;
            }            
        }
        
        public override String AsString()
        {
            return data;
        }

        public override byte[] AsBytes()
        {
            return BinaryConverter.ConvertFrom(data);
        }

        public override bool AsBoolean()
        {
            return Boolean.Parse(data);
        }

        public override sbyte AsSByte()
        {
            // Parsing throws FormatException on text the target type cannot read, and the integer
            // parses throw OverflowException when the number is out of range, for example 300
            // here.
            return SByte.Parse(data, CultureInfo.CurrentCulture);
        }

        public override short AsInt16()
        {
            return Int16.Parse(data, CultureInfo.CurrentCulture);
        }

        public override int AsInt32()
        {
            return Int32.Parse(data, CultureInfo.CurrentCulture);
        }

        public override Int64 AsInt64()
        {
            return Int64.Parse(data, CultureInfo.CurrentCulture);
        }

        public override float AsSingle()
        {
            return Single.Parse(data, CultureInfo.CurrentCulture);
        }

        public override double AsDouble()
        {
            return Double.Parse(data, CultureInfo.CurrentCulture);
        }
        
        public override int AsDate()
        {
            return DateTimeConverter.RDateFromDate(DateTime.Parse(data, CultureInfo.CurrentCulture));
        }

        public override int AsTime()
        {
            return DateTimeConverter.RTimeFromTime(DateTime.Parse(data, CultureInfo.CurrentCulture));
        }

        public override TimestampVal AsTimestamp()
        {
            return DateTimeConverter.RTimestampFromTimestamp(DateTime.Parse(data, CultureInfo.CurrentCulture));
        }

        public override Guid AsGuid()
        {
            // new Guid accepts the standard textual formats and throws FormatException for
            // anything else.
            return new Guid(data);
        }

        public override decimal AsDecimal()
        {
            return Decimal.Parse(data, CultureInfo.CurrentCulture);
        }
    }
}
