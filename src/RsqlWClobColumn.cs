using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Wide-text large object column that reads its characters from the row in chunks, on demand.
	/// </summary>
	public class RsqlWClobColumn : RsqlColumn
	{
		public RsqlWClobColumn(RsqlRow row, ushort col, int max)
		{
			myRow = row;
			myColumn = col;
			myMaximum = max;
			myOffset = 0;
		}

		public override string AsString()
		{
			// read all the data as a string and return it
			return new string(AsChars());
		}

		public override char AsChar()
		{
			char[] buffer = new char[1];
			if (GetChars(0, buffer, 0, 1) < 1)
				throw new InvalidCastException();

			return buffer[0];
		}

		/// <summary>
		/// Reads 1024-character chunks from the start until a read returns none, growing the array
		/// every time.
		/// </summary>
		public override char[] AsChars()
		{
			// read all the data and return the char array
			char[] chars = new char[0], buffer = new char[1024];
			long valueSize;
			myOffset = 0;

			for (; ; ) {
				// The engine's count can exceed the chunk; only what the chunk holds is taken.
				valueSize = Math.Min(GetChars(myOffset, buffer, 0, buffer.Length), buffer.Length);
				if (valueSize == 0)
					break;

				// add data to our array
				char[] temp = new char[chars.Length + valueSize];
				Array.Copy(chars, temp, chars.Length);
				Array.Copy(buffer, 0, temp, chars.Length, valueSize);

				chars = temp;
				myOffset += (uint)valueSize;
			}

			return chars;
		}

		public override short AsInt16()
		{
			// Numbers are parsed with the current culture, so separators follow the local
			// settings.
			return short.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override int AsInt32()
		{
			return int.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override long AsInt64()
		{
			return long.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override Single AsSingle()
		{
			return Single.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override Double AsDouble()
		{
			return Double.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override Guid AsGuid()
		{
			return new Guid(AsString());
		}

		public override decimal AsDecimal()
		{
			return decimal.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override long GetChars(long offset, char[] buffer, int bufferOffset, int length)
		{
			if (buffer == null) {
				throw new ArgumentNullException("buffer", "Invalid null buffer");
			}

			if (offset < 0) {
				throw new ArgumentException(
					"Invalid offset supplied",
					"offset"
					);
			}

			if (bufferOffset < 0 || bufferOffset + length > buffer.Length) {
				throw new ArgumentOutOfRangeException("bufferOffset", "invalid range");
			}

			// With a positive maximum, reads are clipped to the first myMaximum characters; at or
			// beyond it, 0 is returned.
			if (myMaximum > 0) {
				// max size greater than 0, then check
				if (offset >= myMaximum)
					return 0;

				if ((offset + length) > myMaximum)
					length = myMaximum - (int)offset;
			}

			// The buffer below is length plus one, which would overflow at int.MaxValue.
			if (length == int.MaxValue) {
				throw new ArgumentOutOfRangeException("length", "length is too large");
			}

			ulong dataLength;

			// pad the length by one so we can back up over
			//  any trailing 0 that may be added, but make sure we don't
			//  overflow the buffer size
			char[] buff = new char[length + 1];
			// The request asks for one character more than wanted to leave room for a terminating
			// zero.
			dataLength = myRow.SqlGetColumnWClob(myColumn,
			                                     (ulong)offset,
			                                     buff,
			                                     (ulong)length + 1);
			if (dataLength > 0) {
				// The returned length can be larger than the buffer, so only what actually fits in
				// buff is copied.
				int realSize = Math.Min((int)dataLength, buff.Length);

				// have to back up over the trailing 0 that is added
				if (buff[realSize - 1] == 0) {
					--realSize;
					--dataLength;
				} else if (dataLength > (ulong)buff.Length) {
					--dataLength;
				}

				if ((realSize > 0)) {
					Array.Copy(buff,
					        0,
					        buffer,
					        bufferOffset,
					        Math.Min(realSize, buffer.Length - bufferOffset));
				}
			}
			// This is the count the server reported, less any trailing zero, and can be larger
			// than the number of characters copied.
			return (long)dataLength;
		}

		#region fields
		private RsqlRow myRow;
		ushort myColumn;
		int myMaximum;
		uint myOffset;
		#endregion fields
	}
}
