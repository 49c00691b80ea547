/*
 * Wraps an engine timestamp held as a TimestampVal of two ints. It exposes the timestamp as packed
 * bytes and as a packed long, or converts its date part, time part or both to DateTime through
 * DateTimeConverter.
 */
using System;

using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
	public class RsqlTimestampColumn : RsqlColumn
	{
		public RsqlTimestampColumn(TimestampVal ts)
		{
			this.ts = ts;
		}

		public override string AsString()
		{
			return AsTimestamp().ToString();
		}

		public override byte[] AsBytes()
		{
			// Eight bytes: the date's four bytes first, then the time's, each in BitConverter's
			// platform byte order.
			byte[] a = new byte[8], b;

			b = BitConverter.GetBytes(ts.Date);
			Array.Copy(b, 0, a, 0, 4);
			b = BitConverter.GetBytes(ts.Time);
			Array.Copy(b, 0, a, 4, 4);

			return a;
		}

		public override long AsInt64()
		{
			// The date fills the high 32 bits and the time is added below; for example, Date 2 and
			// Time 5 give (2 << 32) + 5 = 8589934597.
			return (((long)ts.Date) << 32) + ts.Time;
		}

		public override DateTime AsDate()
		{
			return DateTimeConverter.DateFromRDate(ts.Date);
		}

		public override DateTime AsTime()
		{
			return DateTimeConverter.TimeFromRTime(ts.Time);
		}

		public override DateTime AsTimestamp()
		{
			return DateTimeConverter.TimestampFromRTimestamp(ts.Date, ts.Time);
		}

		#region fields
		private TimestampVal ts;
		#endregion fields
	}
}
