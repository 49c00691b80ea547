/*
 * RsqlClobColumn reads a character large object from its row on demand through SqlGetColumnClob,
 * capped when the maximum is positive. AsChars gathers the text in chunks of 1024 chars through
 * GetChars, and AsString and the numeric, decimal and Guid conversions all start from that text,
 * the numeric ones parsing it with the current culture.
 */
using System;
using System.Globalization;


namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Character large object column.
	/// </summary>
	public class RsqlClobColumn : RsqlColumn
	{
		private RsqlRow myRow;
		private UInt16 myColumn;
		private int myMaximum;
		/// <summary>
		/// Read position used by AsChars, which starts each call from the beginning of the clob.
		/// </summary>
		private UInt32 myOffset;

		public RsqlClobColumn(RsqlRow row, UInt16 col, int max) {
			myRow = row;
			myColumn = col;			
			myMaximum = max;
			myOffset = 0;
		}

        /// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>
		public override string AsString()
		{
			return new string(AsChars());
		}

		/// <summary>
		/// Returns the Column data as a char
		/// </summary>
		/// <returns>char</returns>
		public override char AsChar()
		{
			char[] result = new char[1];
			
			// Reads one char at offset 0; an empty clob throws InvalidCastException.
			if (GetChars(0, result, 0, 1) < 1)
				throw new InvalidCastException();
			
			return result[0];
		}

		public override char[] AsChars() {
			char[] result = new char[0];

			char[] buffer = new char[1024];
			myOffset = 0;

			while (true)
			{
				// The engine's count can exceed the chunk; only what the chunk holds is taken.
				long read = Math.Min(GetChars(myOffset, buffer, 0, buffer.Length), buffer.Length);
				if (read == 0)
					break;
				char[] newResult = new char[result.Length + read];
				Array.Copy(result, newResult, result.Length);
				Array.Copy(buffer, 0, newResult, result.Length, read);
				result = newResult;
				myOffset += (uint) read;
			}
						
			return result;
		}
		
		public override short AsInt16() {
			return Int16.Parse(this.AsString(), CultureInfo.CurrentCulture);
		}
		
		public override int AsInt32() {
			return Int32.Parse(this.AsString(), CultureInfo.CurrentCulture);
		}

		public override long AsInt64() {
			return Int64.Parse(this.AsString(), CultureInfo.CurrentCulture);
		}

		public override float AsSingle() {
			return Single.Parse(this.AsString(), CultureInfo.CurrentCulture);
		}

		public override double AsDouble() {
			return Double.Parse(this.AsString(), CultureInfo.CurrentCulture);
		}

		public override System.Guid AsGuid()
		{
			return new System.Guid(AsString());
		}

		public override decimal AsDecimal() {
			return Decimal.Parse(this.AsString(), CultureInfo.CurrentCulture);
		}

		public override long GetChars(long offset, char[] buffer, int bufferOffset, int length)
		{
			// Unlike RsqlBinaryColumn, a null buffer throws here instead of reporting a length.
			if (buffer == null)
				throw new ArgumentNullException("buffer", "Invalid null buffer");

			if (offset < 0)
				throw new System.ArgumentException("Invalid offset supplied", "offset");

    		if (bufferOffset < 0 || bufferOffset + length > buffer.Length)
    		    throw new System.ArgumentOutOfRangeException("bufferOffset", "invalid range");

    		if (length < 0)
    			throw new System.ArgumentOutOfRangeException("length", "invalid negative length");
			
		    if (myMaximum > 0)
		    {
		    	// With a positive maximum, reading stops there: max 10, offset 8 and length 1024
		    	// trim length to 2.
		    	if (offset >= myMaximum)
		    	    return 0;
			    if (offset + length > myMaximum)
				    length = myMaximum - (int)offset;
		    }
				
			// Keeps the length + 1 below from overflowing int.
			if (length == Int32.MaxValue)
				throw new ArgumentOutOfRangeException("length", "length is too large");

		    UInt64 actual;
		    // One slot more than requested goes to the engine; a zero char that ends the copied
		    // range is dropped below.
		    char[] temp = new char[length + 1];
		    
		    actual = myRow.SqlGetColumnClob(myColumn, (UInt64) offset, temp, (UInt64) length + 1);
		    if (actual > 0)
		    {
				int copy = Math.Min((int) actual, temp.Length);
				// Example: length 1024 with a count of 6 and temp[5] zero copies 5 chars and
				// returns 5. A count above the 1025-slot array copies at most 1025 and still
				// lowers the returned count by one, so it can exceed the chars copied, which
				// AsChars caps.
				if (temp[copy - 1] == 0x00)
				{
					--copy;
					--actual;
				}
				else
					if (actual > (UInt64) temp.Length)
					--actual;
			    // The copy is also limited to the room left in buffer after bufferOffset.
			    if (copy > 0)
				    System.Array.Copy(temp, 0, buffer, bufferOffset, System.Math.Min(copy, buffer.Length - bufferOffset));
				
		    }
			
			return (long) actual;
		}
	}
}
