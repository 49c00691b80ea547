/*
 * Holds a 16-bit signed argument that binds through the statement's Int16 binder, with conversions
 * for callers that read it as another type; accessors not overridden here throw
 * InvalidCastException.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlShortParameter:RsqlParameter
    {
        private Int16 data;

        public RsqlShortParameter(RsqlStatement stmt, String parameterName, Int16 data):base(stmt, parameterName)
        {
            AssignMethod = stmt.AssignInt16Param;
            this.data = data;
        }

        public override String AsString()
        {
            return data.ToString(CultureInfo.CurrentCulture);
        }

        public override byte[] AsBytes()
        {
            // BitConverter yields two bytes in the machine's byte order; for example, 1 becomes 01
            // 00 on little-endian hardware.
            return BitConverter.GetBytes(data);
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override sbyte AsSByte()
        {
            // Keeps the low 8 bits, so 300 becomes 44.
            return (sbyte)data;
        }

        public override short AsInt16()
        {
            return data;
        }

        public override int AsInt32()
        {
            return data;
        }

        public override long AsInt64()
        {
            return data;
        }

        public override float AsSingle()
        {
            return data;
        }

        public override double AsDouble()
        {
            return data;
        }

        public override int AsDate()
        {
            // Returns the raw number widened to int and not an encoded date; AsTime does the same.
            return data;
        }

        public override int AsTime()
        {
            return data;
        }
        
        public override decimal AsDecimal()
        {
            return new decimal(data);
        }
    }
}
