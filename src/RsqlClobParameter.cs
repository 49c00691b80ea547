using System;
using System.Text;
using System.Globalization;
using System.IO;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql 
{
	/// <summary>
	/// Character large object parameter read from a text reader.
	/// </summary>
	public class RsqlClobParameter : RsqlParameter 
	{
		private Int64 maxlen;

		/// <summary>
		/// The number of characters taken from the reader, shared by every accessor. Once it
		/// reaches maxlen, nothing more is read.
		/// </summary>
		private long read;
		private TextReader stream;
		
		public RsqlClobParameter(RsqlStatement stmt, string parameterName, TextReader stream) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignClobParam);
			this.stream = stream;
			maxlen = -1; // unlimited
		}

		public RsqlClobParameter(RsqlStatement stmt, string parameterName, TextReader stream, Int64 max) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignClobParam);
			this.stream = stream;
			maxlen = max;
		}
				
		/// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>		
		public override string AsString() 
		{
			return new string(getChars(maxlen));
		}

		/// <summary>
		/// Returns Column data as Bytes
		/// </summary>
		/// <returns>byte[] data</returns>		
		public override byte[] AsBytes() 
		{
			return BinaryConverter.ConvertFrom(getChars(maxlen));
		}

		/// <summary>
		/// Returns Column data as Boolean
		/// </summary>
		/// <returns>bool</returns>		
		public override bool AsBoolean() 
		{
			// AsString reads from the reader, so the characters parsed here are consumed and later
			// accessors no longer see them.
			return Boolean.Parse(AsString());
		}

		/// <summary>
		/// Returns Column data as signed byte
		/// </summary>
		/// <returns>sbyte</returns>		
		public override sbyte AsSByte() 
		{
			return SByte.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as short
		/// </summary>
		/// <returns>short</returns>		
		public override short AsInt16() 
		{
			return Int16.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as int
		/// </summary>
		/// <returns>int</returns>		
		public override int AsInt32() 
		{
			return Int32.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as long
		/// </summary>
		/// <returns>long</returns>		
		public override long AsInt64() 
		{
			return Int64.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as single
		/// </summary>
		/// <returns>single</returns>		
		public override float AsSingle() 
		{
			return Single.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as double
		/// </summary>
		/// <returns>double</returns>		
		public override double AsDouble() 
		{
			return Double.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as R_DATE
		/// </summary>
		/// <returns>int</returns>		
		public override int AsDate() 
		{
			return DateTimeConverter.RDateFromDate(DateTime.Parse(AsString(), CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns Column data as R_TIME
		/// </summary>
		/// <returns>int</returns>		
		public override int AsTime() 
		{
			return DateTimeConverter.RTimeFromTime(DateTime.Parse(AsString(), CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns Column data as timestamp
		/// </summary>
		/// <returns>TimestampVal</returns>		
		public override TimestampVal AsTimestamp() 
		{
			return DateTimeConverter.RTimestampFromTimestamp(DateTime.Parse(AsString(), CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns Column data as Guid
		/// </summary>
		/// <returns> System.Guid</returns>		
		public override System.Guid AsGuid() 
		{
			return new System.Guid(AsString());
		}

		/// <summary>
		/// Returns Column data as decimal
		/// </summary>
		/// <returns>decimal</returns>		
		public override decimal AsDecimal() 
		{
			return Decimal.Parse(AsString(), CultureInfo.CurrentCulture);
		}

		public override void SendDataAtExec(RsqlStatement stmt) {
		    // UTF-8 without a byte-order mark and without throwing on invalid characters. The
		    // encoder keeps a surrogate pair split across two chunks whole.
		    Encoder encoder = new UTF8Encoding(false, false).GetEncoder();
		            
		    while (true) {
				// Each chunk of up to 1024 characters goes on as it is encoded.
				char [] buffer = getChars(1024);
				if (buffer.Length == 0)
					break;
				byte[] bytes = new byte[encoder.GetByteCount(buffer, 0, buffer.Length, false)];
				encoder.GetBytes(buffer, 0, buffer.Length, bytes, 0, false);
		        stmt.PutData(SqlType.tCLOB, bytes);
		    }
		    // Ends the data with what the encoder still holds and a single zero byte.
		    byte[] end = new byte[encoder.GetByteCount(new char[0], 0, 0, true) + 1];
		    encoder.GetBytes(new char[0], 0, 0, end, 0, true);
		    stmt.PutData(SqlType.tCLOB, end);
		     	
		}
				
		/// <summary>
		/// Works like the blob reader: reads in steps of 100, limited by max (-1 means unlimited)
		/// and by what is left of maxlen. Characters already read are gone for every later call.
		/// </summary>
		private char[] getChars(Int64 max)
		{
			char [] buff = new char[100];
			StringWriter stringWriter = new StringWriter(CultureInfo.CurrentCulture);
			Int64 actual = 0;
			while (actual != max)
			{
				int toRead = 100;
				if (max != -1 && max - actual < toRead)
					toRead = (int) (max - actual);
				if (maxlen > 0 && maxlen - read < toRead)
					toRead = (int) (maxlen - read);
				if (toRead == 0)
					break;
				int r = stream.Read(buff, 0, toRead);
				if (r == 0)
					break;				
				stringWriter.Write(buff, 0, r);
				read += r;
				actual += r;
			}
			
			return stringWriter.ToString().ToCharArray();
		}
	}
}
