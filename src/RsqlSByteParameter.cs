/*
 * Holds a signed 8-bit argument that binds through the statement's Int8 binder. Unlike the wider
 * integer parameters, its text form comes from BinaryConverter and not from a culture-formatted
 * number.
 */
using System;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
    public class RsqlSByteParameter:RsqlParameter
    {
        private sbyte data;

        public RsqlSByteParameter(RsqlStatement stmt, String parameterName, sbyte data):base(stmt, parameterName)
        {
            // Execute later calls this binder with the parameter's 1-based position.
            AssignMethod = stmt.AssignInt8Param;
            this.data = data;
        }

        public override string AsString()
        {
            return BinaryConverter.ConvertToString(data);
        }

        public override byte[] AsBytes()
        {
            return new byte[] { (byte)data };
        }

        public override bool AsBoolean()
        {
            // Reads the single byte as a Boolean, so any nonzero value gives true, negatives
            // included.
            return BitConverter.ToBoolean(AsBytes(), 0);
        }

        public override sbyte AsSByte()
        {
            return data;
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
            // Returns the raw value widened to int with no date conversion; AsTime does the same.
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
