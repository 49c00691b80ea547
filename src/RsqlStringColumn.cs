/*
 * Wraps a text column value, cut to a maximum length when one is given, and converts it by parsing
 * with the current culture. Because of that parsing, the numeric, date and Boolean accessors can
 * throw FormatException or OverflowException on text that does not fit.
 */
using System;
using System.Globalization;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
    public class RsqlStringColumn : RsqlColumn
    {
        private String data;

        public RsqlStringColumn(String data, int max)
        {
            // A max of zero or less means no limit, and with max 4 the text abcdef is stored as
            // abcd. With a positive max a null string throws NullReferenceException; otherwise
            // null is stored.
            if (max > 0 && data.Length > max)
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

        public override char AsChar()
        {
            // An empty string throws IndexOutOfRangeException here.
            return data[0];
        }

        public override byte[] AsBytes()
        {
            return BinaryConverter.ConvertFrom(data);
        }

        public override bool AsBoolean()
        {
            // Boolean.Parse accepts only True or False, ignoring case and surrounding white space,
            // so 1 or yes throws FormatException.
            return Boolean.Parse(data);
        }

        public override sbyte AsSByte()
        {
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

        public override DateTime AsDate()
        {
            // Date, time and timestamp all parse the full text the same way; a string that holds
            // only a time gets today's date.
            return DateTime.Parse(data, CultureInfo.CurrentCulture);
        }

        public override DateTime AsTime()
        {
            return DateTime.Parse(data, CultureInfo.CurrentCulture);
        }

        public override DateTime AsTimestamp()
        {
            return DateTime.Parse(data, CultureInfo.CurrentCulture);
        }

        public override Guid AsGuid()
        {
            return new Guid(data);
        }

        public override decimal AsDecimal()
        {
            return Decimal.Parse(data, CultureInfo.CurrentCulture);
        }
    }
}
