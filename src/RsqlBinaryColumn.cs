/*
 * RsqlBinaryColumn holds its own copy of a byte array and serves it whole, as text, as a 16-byte
 * Guid, or in slices through GetBytes.
 */
using System;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Binary column.
	/// </summary>
	public class RsqlBinaryColumn : RsqlColumn
	{
		private byte[] data;

		public RsqlBinaryColumn(byte[] data, int max)
		{
			// A positive max truncates: 10 bytes with max 4 keep the first 4; a max of 0 or less
			// keeps them all.
			if (max > 0 && data.Length > max) {
				this.data = new byte[max];
			    Array.Copy(data, 0, this.data, 0, max);
			}
			else
				this.data = (byte[]) data.Clone();
		}
		
		public override string AsString() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToString(data);
		}
		
		public override byte[] AsBytes() 
		{
			return (byte[])data.Clone();
		}

		public override System.Guid AsGuid()
		{
			if (data.Length == 16)
				return new System.Guid(data);
			else
				throw new InvalidCastException();
		}

		public override long GetBytes(long offset, byte[] buffer, int bufferOffset, int length)
		{
			// A null buffer asks for the total length. Example: 10 bytes, offset 6, length 8 give
			// remain 4, so 4 bytes are copied and 4 is returned.
			if (buffer == null)
				return data.Length;

			if (offset >= data.Length)
				return 0;

			int remain = (int) (data.Length - offset);
			if (length > remain)
				length = remain;
			
			Array.Copy (data, offset, buffer, bufferOffset, length);
			return length;
		}
	}
}
