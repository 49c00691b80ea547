/*
 * Holds a Guid column value and exposes it as its standard string, its 16-byte array or the Guid
 * itself, with GetBytes supporting chunked reads of that array.
 */
using System;

namespace Garrovia.Rdm.Sql
{
    public class RsqlGuidColumn : RsqlColumn
    {
        private Guid data;

        public RsqlGuidColumn(Guid data)
        {
            this.data = data;
        }

        public override String AsString()
        {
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

        public override Int64 GetBytes(long offset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] guidAsBytes = this.data.ToByteArray();
            // A null buffer asks only for the total length, which is 16 for a Guid.
            if (null == buffer)
                return guidAsBytes.Length;

            // An offset at or past the end reads nothing.
            if (offset >= guidAsBytes.Length)
                return 0;

            // Copies at most the bytes left after offset; offset 10 with length 8 copies 6 bytes.
            long remaining = (guidAsBytes.Length - offset);
            if (length > remaining)
                length = (int)remaining;

            Array.Copy(guidAsBytes, offset, buffer, bufferOffset, length);
            return length;
        }
    }
}
