using System;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql 
{
	/// <summary>
	/// Date parameter.
	/// </summary>
	public class  RsqlDateParameter : RsqlParameter 
	{
		private int rdate;
		private DateTime date;
		
		public RsqlDateParameter(RsqlStatement stmt, string parameterName, DateTime date) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignDateParam);
			this.date = date;
			// The R_DATE form is computed once here. AsString uses the original DateTime, so any
			// time of day still shows there even though the R_DATE carries only the date.
			this.rdate = DateTimeConverter.RDateFromDate(date);
		}
				
		/// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>		
		public override String AsString() {
			return date.ToString();
		}
				
		/// <summary>
		/// Returns Column data as bytes
		/// </summary>
		/// <returns>byte[]</returns>		
		public override byte[] AsBytes()
		{
		    return BitConverter.GetBytes(rdate);
		}

		/// <summary>
		/// Returns Column data as int
		/// </summary>
		/// <returns>int</returns>		
		public override int AsInt32() {
			return this.rdate;
		}
		
		/// <summary>
		/// Returns Column data as long
		/// </summary>
		/// <returns>long</returns>		
		public override long AsInt64() {
			return this.rdate;
		}
		
		/// <summary>
		/// Returns Column data as R_DATE
		/// </summary>
		/// <returns>int</returns>		
		public override int AsDate() {
			return this.rdate;
		}
		
		/// <summary>
		/// Returns Column data as timestamp
		/// </summary>
		/// <returns>TimestampVal</returns>		
		public override TimestampVal AsTimestamp() {
			// The date is paired with a time of zero, giving midnight of that day.
			return new TimestampVal(this.rdate, 0);
		}
	}
}
