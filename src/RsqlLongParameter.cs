/*
 * Holds a 64-bit integer argument for a statement and binds it through the statement's Int64
 * binder. The overrides convert the same value for callers that read it as another type, and any
 * accessor not overridden here throws InvalidCastException from RsqlParameter.
 */
using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
    public class RsqlLongParameter:RsqlParameter
    {
        private Int64 data;

        public RsqlLongParameter(RsqlStatement stmt, String parameterName, Int64 data):base(stmt, parameterName)
        {
            // RsqlStatement.Execute later calls this delegate with the parameter's 1-based
            // position.
            AssignMethod = stmt.AssignInt64Param;
            this.data = data;
        }

        public override String AsString()
        {
            return data.ToString(CultureInfo.CurrentCulture);
        }

        public override byte[] AsBytes()
        {
            return BitConverter.GetBytes(data);
        }

        public override bool AsBoolean()
        {
            return data != 0;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)data;
        }

        public override short AsInt16()
        {
            // Narrowing keeps the low 16 bits, so 70000 becomes 4464.
            return (short)data;
        }

        public override int AsInt32()
        {
            return (int)data;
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

        public override decimal AsDecimal()
        {
            return new decimal(data);
        }
    }
}
