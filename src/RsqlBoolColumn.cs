/*
 * RsqlBoolColumn wraps one bool and gives it out as text, as a single byte or as a number, with
 * true as 1 and false as 0.
 */
using System;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Boolean column.
	/// </summary>
	public class RsqlBoolColumn : RsqlColumn
	{
		private bool data;

		public RsqlBoolColumn(bool data)
		{
			this.data = data;
		}
		
		public override String AsString() {
			// bool.ToString yields "True" or "False".
			return data.ToString();
		}

		public override byte[] AsBytes() {
			// The single byte, 1 or 0, is taken from AsSByte.
			return new byte[] {(byte) AsSByte()};
		}

		public override bool AsBoolean() {
			return data;
		}

		public override sbyte AsSByte() {
			return (sbyte) (data ? 1 : 0);
		}

		public override short AsInt16() {
			return (short) (data ? 1 : 0);
		}
		
		public override int AsInt32() {
			return data ? 1 : 0;
		}
				
		public override long AsInt64() {
			return data ? 1 : 0;
		}
				
		public override float AsSingle() {
			return data ? 1 : 0;
		}

		public override double AsDouble() {
			return data ? 1 : 0;
		}

		public override decimal AsDecimal() {
			return data ? decimal.One : decimal.Zero;
		}
	}
}
