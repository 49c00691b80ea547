/*
 * Wraps a Guid as a statement parameter, registering the statement's Guid-assign callback and
 * returning the value as a string, a 16-byte array or the Guid itself.
 */
using System;

namespace Garrovia.Rdm.Sql
{
    public class RsqlGuidParameter : RsqlParameter
    {
        private Guid data;

        public RsqlGuidParameter(RsqlStatement stmt,
                                 string parameterName,
                                 Guid data)
            : base(stmt, parameterName)
        {
            this.AssignMethod = stmt.AssignGuidParam;
            this.data = data;
        }

        public override string AsString()
        {
            // Uses the default hyphenated format.
            return this.data.ToString();
        }

        public override byte[] AsBytes()
        {
            return this.data.ToByteArray();
        }

        public override Guid AsGuid()
        {
            return this.data;
        }
    }
}
