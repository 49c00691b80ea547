/*
 * Represents a column holding SQL NULL. Null reports true, and every accessor returns a fixed
 * default without throwing, so callers must test Null to tell NULL apart from a real zero, empty
 * or minimum value.
 */
using System;

namespace Garrovia.Rdm.Sql
{
    public class RsqlNullColumn : RsqlColumn
    {
        public RsqlNullColumn()
        {
        }   

        public override bool Null
        {
            get { return true; }
        }

        public override string AsString()
        {
            // Returns null rather than an empty string, as AsBytes does for bytes.
            return null;    
        }

        public override char AsChar()
        {
            return (char)0;
        }

        public override Int64 GetChars(Int64 offset, char[] buffer, int bufferOffset, int length)
        {
            // Reports zero characters copied and leaves the buffer untouched; GetBytes behaves the
            // same way.
            return 0;
        }

        public override byte[] AsBytes()
        {
            return null;
        }

        public override Int64 GetBytes(Int64 offset, byte[] buffer, int bufferOffset, int length)
        {
            return 0;
        }

        public override bool AsBoolean()
        {
            return false;
        }

        public override sbyte AsSByte()
        {
            return 0;
        }

        public override short AsInt16()
        {
            return 0;
        }

        public override int AsInt32()
        {
            return 0;
        }

        public override Int64 AsInt64()
        {
            return 0;
        }

        public override float AsSingle()
        {
            return 0;
        }

        public override double AsDouble()
        {
            return 0;
        }

        public override System.DateTime AsDate()
        {
            // All three date and time accessors return DateTime.MinValue for NULL.
            return DateTime.MinValue;
        }

        public override System.DateTime AsTime()
        {
            return DateTime.MinValue;
        }

        public override System.DateTime AsTimestamp()
        {
            return DateTime.MinValue;
        }

        public override Guid AsGuid()
        {
            return System.Guid.Empty;
        }

        public override decimal AsDecimal()
        {
            // Unlike the numeric accessors above, which return 0, this returns decimal.MinValue.
            return decimal.MinValue;
        }
    }
}
