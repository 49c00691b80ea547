using System;
using System.IO;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql 
{
	/// <summary>
	/// Binary large object parameter read from a stream.
	/// </summary>
	public class RsqlBlobParameter : RsqlParameter 
	{	
		private Int64 maxlen;

		/// <summary>
		/// The number of characters taken from the stream over the life of this object, shared by
		/// every accessor. Once it reaches maxlen, no accessor gets any more data.
		/// </summary>
		private Int64 read;
		private Stream stream;

		public RsqlBlobParameter(RsqlStatement stmt, string parameterName, Stream stream) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignBlobParam);
			this.stream = stream;
			// -1 means there is no limit on the stream length.
			maxlen = -1; // unlimited
		}

		public RsqlBlobParameter(RsqlStatement stmt, string parameterName, Stream stream, Int64 max) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignBlobParam);
			this.stream = stream;
			maxlen = max;
		}
				
		/// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>		
		public override string AsString() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToString(AsBytes());
		}
		
		/// <summary>
		/// Returns Column data as Bytes
		/// </summary>
		/// <returns>byte[] data</returns>		
		public override byte[] AsBytes() 
		{
			return this.getBytes(maxlen);
		}

		/// <summary>
		/// Returns Column data as Boolean
		/// </summary>
		/// <returns>bool</returns>		
		public override bool AsBoolean() 
		{
			// Each scalar accessor takes the next few bytes from the stream, so calling accessors
			// one after another consumes consecutive parts of it.
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToBoolean(getBytes(1));
		}

		/// <summary>
		/// Returns Column data as signed byte
		/// </summary>
		/// <returns>sbyte</returns>		
		public override sbyte AsSByte() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToSByte(getBytes(1));
		}

		/// <summary>
		/// Returns Column data as short
		/// </summary>
		/// <returns>short</returns>		
		public override short AsInt16() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt16(getBytes(2));
		}

		/// <summary>
		/// Returns Column data as int
		/// </summary>
		/// <returns>int</returns>		
		public override int AsInt32() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt32(getBytes(4));
		}

		/// <summary>
		/// Returns Column data as long
		/// </summary>
		/// <returns>long</returns>		
		public override long AsInt64() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt64(getBytes(8));
		}

		/// <summary>
		/// Returns Column data as single
		/// </summary>
		/// <returns>single</returns>		
		public override float AsSingle() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToSingle(getBytes(4));
		}

		/// <summary>
		/// Returns Column data as double
		/// </summary>
		/// <returns>double</returns>		
		public override double AsDouble() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToDouble(getBytes(8));
		}

		/// <summary>
		/// Returns Column data as R_DATE
		/// </summary>
		/// <returns>int</returns>		
		public override int AsDate() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt32(getBytes(4));
		}

		/// <summary>
		/// Returns Column data as R_TIME
		/// </summary>
		/// <returns>int</returns>		
		public override int AsTime() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt32(getBytes(4));
		}

		/// <summary>
		/// Returns Column data as timestamp
		/// </summary>
		/// <returns>TimestampVal</returns>		
		public override TimestampVal AsTimestamp() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToTimestamp(getBytes(8));
		}

		/// <summary>
		/// Returns Column data as Guid
		/// </summary>
		/// <returns> System.Guid</returns>		
		public override System.Guid AsGuid() 
		{
			return new System.Guid(getBytes(16));
		}

		/// <summary>
		/// Sends the stream in chunks of up to 1024 bytes until a read returns nothing. Bytes
		/// already consumed by an accessor are not sent.
		/// </summary>
		public override void SendDataAtExec(RsqlStatement stmt) {
		            
		    while (true) {
				byte[] buffer = getBytes(1024);
				if (buffer.Length == 0)
					break;
		        stmt.PutData(SqlType.tBLOB, buffer);
		    }
		}
				
		/// <summary>
		/// Returns at most max bytes, with -1 meaning unlimited, and further capped by what is left
		/// of maxlen. It reads in steps of 100, e.g. max 250 reads 100, 100 and then 50.
		/// </summary>
		private byte[] getBytes(Int64 max) {
			
			byte [] buff = new byte[100];
			MemoryStream ms = new MemoryStream();
			Int64 actual = 0;
			while (actual != max)
			{
				int toRead = 100;
				// Caps this step at the part of the request still unread.
				if (max != -1 && max - actual < toRead)
					toRead = (int) (max - actual);
				if (maxlen > 0 && maxlen - read < toRead)
					toRead = (int) (maxlen - read);
				if (toRead == 0)
					break;
				int r = stream.Read(buff, 0, toRead);
				if (r == 0)
					break;				
				ms.Write(buff, 0, r);
				read += r;
				actual += r;
			}
			return ms.ToArray();
		}
	}
}
