/*
 * Wraps an engine time stored as an int. Integer and byte reads return that raw value, while the
 * time, string and timestamp reads convert it to DateTime through DateTimeConverter.
 */
using System;

using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
	public class RsqlTimeColumn : RsqlColumn
	{
		public RsqlTimeColumn(int time)
		{
			this.time = time;
		}

		public override string AsString()
		{
			return AsTime().ToString();
		}

		public override byte[] AsBytes()
		{
			// Four bytes in the platform's byte order, as BitConverter produces them.
			return BitConverter.GetBytes(time);
		}

		public override int AsInt32()
		{
			return time;
		}

		public override long AsInt64()
		{
			return time;
		}

		public override DateTime AsTime()
		{
			return DateTimeConverter.TimeFromRTime(time);
		}

		public override DateTime AsTimestamp()
		{
			return DateTimeConverter.TimestampFromRTimestamp(1, time);
		}

		#region fields
		private int time;
		#endregion fields
	}
}
