/*
 * Binds a DateTime as a time parameter. The constructor routes assignment to stmt.AssignTimeParam
 * and converts the value once to the engine's int time, which the integer, byte and timestamp
 * accessors return; only AsString uses the original DateTime.
 */
using System;

using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
	public class RsqlTimeParameter : RsqlParameter
	{
		public RsqlTimeParameter(RsqlStatement stmt, string parameterName, DateTime time)
		: base(stmt, parameterName)
		{
			AssignMethod = stmt.AssignTimeParam;
			this.time = time;
			this.rtime = DateTimeConverter.RTimeFromTime(time);
		}

		public override string AsString()
		{
			return time.ToString();
		}

		public override byte[] AsBytes()
		{
			return BitConverter.GetBytes(rtime);
		}

		public override int AsInt32()
		{
			return rtime;
		}

		public override long AsInt64()
		{
			return rtime;
		}

		public override int AsTime()
		{
			return rtime;
		}

		public override TimestampVal AsTimestamp()
		{
			// The timestamp form carries date 0 and the converted time.
			return new TimestampVal(0, rtime);
		}

		int rtime;
		DateTime time;
	}
}
