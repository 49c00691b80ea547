/*
 * Binds a DateTime as a timestamp parameter. The constructor routes assignment to
 * stmt.AssignTimestampParam and converts the value once to a TimestampVal, which the byte, date,
 * time and timestamp accessors read; only AsString uses the original DateTime.
 */
using System;

using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
	public class RsqlTimestampParameter : RsqlParameter
	{
		public RsqlTimestampParameter(RsqlStatement stmt, string parameterName, DateTime timestamp)
		: base(stmt, parameterName)
		{
			AssignMethod = stmt.AssignTimestampParam;
			this.timestamp = timestamp;
			this.ts = DateTimeConverter.RTimestampFromTimestamp(timestamp);
		}

		public override string AsString()
		{
			return timestamp.ToString();
		}

		public override byte[] AsBytes()
		{
			// Packs the timestamp as eight bytes, date first and then time, with the same layout
			// as RsqlTimestampColumn.AsBytes.
			byte[] a = new byte[8], b;

			b = BitConverter.GetBytes(ts.Date);
			Array.Copy(b, 0, a, 0, 4);
			b = BitConverter.GetBytes(ts.Time);
			Array.Copy(b, 0, a, 4, 4);

			return a;
		}

		public override int AsDate()
		{
			return ts.Date;
		}

		public override int AsTime()
		{
			return ts.Time;
		}

		public override TimestampVal AsTimestamp()
		{
			return new TimestampVal(ts);
		}

		TimestampVal ts;
		DateTime timestamp;
	}
}
