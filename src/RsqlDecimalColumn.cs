using System;
using System.Globalization;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Decimal column.
	/// </summary>
	public class RsqlDecimalColumn : RsqlColumn
	{
		private decimal data;

		public RsqlDecimalColumn(decimal data)
		{
			this.data = data;
		}

		/// <summary>
		/// Converts the decimal to a string
		/// </summary>
		/// <returns></returns>
		public override String AsString() {
			return data.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts the decimal to a char
		/// </summary>
		/// <returns></returns>
		public override char AsChar() {
			// Decimal.ToInt32 truncates the value toward zero and throws OverflowException for
			// values outside the int range; the result is then cast to char.
			return (char)Decimal.ToInt32(data);
		}

		/// <summary>
		/// Converts the decimal to a Boolean
		/// </summary>
		/// <returns></returns>
		public override bool AsBoolean()
		{
			// Any nonzero value, including fractions such as 0.5, counts as true.
			return data != decimal.Zero;
		}

		/// <summary>
		/// Converts the decimal to a signed byte
		/// </summary>
		/// <returns></returns>
		public override sbyte AsSByte() {
			// Truncates toward zero and throws OverflowException for values outside the sbyte
			// range; the same holds for the other integer conversions.
			return Decimal.ToSByte(data);
		}

		/// <summary>
		/// Converts the decimal to a signed 16 bit integer
		/// </summary>
		/// <returns></returns>
		public override short AsInt16() {
			return Decimal.ToInt16(data);
		}

		/// <summary>
		/// Converts the decimal to a signed 32 bit integer
		/// </summary>
		/// <returns></returns>
		public override int AsInt32() {

			return Decimal.ToInt32(data);
		}

		/// <summary>
		/// Converts the decimal to a signed 64 bit integer
		/// </summary>
		/// <returns></returns>
		public override long AsInt64() {
			return Decimal.ToInt64(data);
		}

		/// <summary>
		/// Converts the decimal to a single precision float
		/// </summary>
		/// <returns></returns>
		public override float AsSingle()
		{
			// The conversion can lose precision, since float holds about 7 significant digits.
			return Decimal.ToSingle(this.data);
		}

		/// <summary>
		/// Converts the decimal to a double precision float
		/// </summary>
		/// <returns></returns>
		public override double AsDouble()
		{
			return Decimal.ToDouble(data);
		}

		/// <summary>
		/// Returns the Column data as a decimal
		/// </summary>
		/// <returns>decimal</returns>
		public override decimal AsDecimal()
		{
			return data;
		}
	}
}
