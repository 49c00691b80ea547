using System;


namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Binary large object column.
	/// </summary>
	public class RsqlBlobColumn : RsqlColumn
	{
		private RsqlRow myRow;
		private UInt16 myColumn;
		private int myMaximum;
		/// <summary>
		/// Read position used by AsBytes, which starts each call from the beginning of the blob.
		/// </summary>
		private UInt32 myOffset;

		public RsqlBlobColumn(RsqlRow row, UInt16 col, int max) {
			myRow = row;
			myColumn = col;			
			myMaximum = max;
			myOffset = 0;
		}

		public override String AsString() {
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToString(AsBytes());
		}

		public override byte[] AsBytes() {
			byte[] result = new byte[0];

			byte[] buffer = new byte[1024];
			myOffset = 0;

			while (true)
			{
				// Reads in chunks of 1024 bytes until a read returns 0. Each chunk reallocates the
				// result array, so the total copying grows quadratically with the blob size. The
				// engine's count can exceed the chunk; only what the chunk holds is taken.
				long read = Math.Min(GetBytes(myOffset, buffer, 0, buffer.Length), buffer.Length);
				if (read == 0)
					break;
				byte[] newResult = new byte[result.Length + read];
				Array.Copy(result, newResult, result.Length);
				Array.Copy(buffer, 0, newResult, result.Length, read);
				result = newResult;
				myOffset += (uint) read;
			}
			
			return result;
		}

		public override System.Guid AsGuid()
		{
			byte[] gb = AsBytes();
			if (gb.Length == 16)
				return new System.Guid(gb);
			else
				throw new InvalidCastException();
		}

		public override long GetBytes(long offset, byte[] buffer, int bufferOffset, int length)
		{
		    // A null buffer asks the engine for a length rather than for data.
		    if (buffer == null)
		    {
			    UInt64 result = myRow.SqlGetColumnBlob(myColumn, (UInt32) offset, null, 0);
			    return (long)result;
		    }
 
		    if (offset < 0)
			throw new System.ArgumentException("Invalid offset supplied", "offset");


		    if (bufferOffset < 0 || bufferOffset + length > buffer.Length)
			throw new System.ArgumentOutOfRangeException("bufferOffset", "invalid range");

		    // A positive myMaximum caps how much can be read: with a maximum of 100, offset 90 and
		    // length 50, only 10 bytes are requested.
		    if (myMaximum > 0)
		    {
			    if (offset >= myMaximum)
				    return 0;
			    if (offset + length > myMaximum)
				    length = myMaximum - (int)offset;
		    }
				
		    byte[] tempBuffer = new byte[length];
				

		    UInt64 actualBuffer = myRow.SqlGetColumnBlob(myColumn, (UInt32) offset, tempBuffer, (uint) length);


		    if (actualBuffer > 0) {	
			    // The copy is capped at the free space in buffer, but the engine's full count is
			    // returned.
			    System.Array.Copy(tempBuffer, 0, buffer, bufferOffset, System.Math.Min((int)actualBuffer, buffer.Length - bufferOffset));
		    }

		    return (long) actualBuffer;
		}
	}
}
