/*
 * RsqlDateColumn keeps a raw R_DATE int; the integer getters return it unchanged and the DateTime
 * getters convert it through DateTimeConverter.
 */
using System;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Date column holding an R_DATE value.
	/// </summary>
	public class RsqlDateColumn : RsqlColumn
	{
		private int date;

		public RsqlDateColumn(int date)
		{
			this.date = date;
		}
		
		public override string AsString() {
			return this.AsDate().ToString();
		}
		
		public override byte[] AsBytes() {

			// BitConverter lays the int out in the machine's byte order.
			return BitConverter.GetBytes(date);
		}

		public override int AsInt32() {
			return date;
		}

		public override long AsInt64() {
			return date;
		}

		public override DateTime AsDate() {
			return DateTimeConverter.DateFromRDate(date);
		}

		public override DateTime AsTimestamp()
		{
			// The date is paired with a time part of 0.
			return DateTimeConverter.TimestampFromRTimestamp(date, 0);
		}
	}
}
