using System;
using System.Globalization;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql 
{
	/// <summary>
	/// String parameter.
	/// </summary>
	public class RsqlAnsiStringParameter : RsqlParameter 
	{
		/// <summary>
		/// Holds the value as text; every numeric and date accessor parses it on demand, so a value
		/// that cannot be parsed only fails when it is read.
		/// </summary>
		private string data;
		
		public RsqlAnsiStringParameter(RsqlStatement stmt, string parameterName, string data) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignStringParam);
			this.data = data;			
		}

		/// <summary>
		/// A max of zero or less means no limit. Otherwise the text is cut to max characters, e.g.
		/// "abcdef" with max 4 becomes "abcd". A null data throws here, but not in the other
		/// constructor.
		/// </summary>
		public RsqlAnsiStringParameter(RsqlStatement stmt, string parameterName, string data, int max ) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignStringParam);

			if (max > 0 && max < data.Length)
				this.data = data.Substring(0, max);
			else
				this.data = data;			
		}
				
		/// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>		
		public override string AsString() 
		{
			return data;
		}
		
		/// <summary>
		/// Returns Column data as Bytes
		/// </summary>
		/// <returns>byte[] data</returns>		
		public override byte[] AsBytes() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertFrom(data);
		}

		/// <summary>
		/// Returns Column data as Boolean
		/// </summary>
		/// <returns>bool</returns>		
		public override bool AsBoolean() 
		{
			return Boolean.Parse(data);
		}

		/// <summary>
		/// Returns Column data as signed byte
		/// </summary>
		/// <returns>signed byte</returns>		
		public override sbyte AsSByte() 
		{
			// Parsing uses the current culture, so decimal and group separators depend on the
			// thread's culture settings.
			return SByte.Parse(data, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as short
		/// </summary>
		/// <returns>short</returns>		
		public override short AsInt16() 
		{
			return Int16.Parse(data, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as int
		/// </summary>
		/// <returns>int</returns>		
		public override int AsInt32() 
		{
			return Int32.Parse(data, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as long
		/// </summary>
		/// <returns>long</returns>		
		public override long AsInt64() 
		{
			return Int64.Parse(data, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as single
		/// </summary>
		/// <returns>single</returns>		
		public override float AsSingle() 
		{
			return Single.Parse(data, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as double
		/// </summary>
		/// <returns>double</returns>		
		public override double AsDouble() 
		{
			return Double.Parse(data, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns Column data as R_DATE
		/// </summary>
		/// <returns>int</returns>		
		public override int AsDate() 
		{
			// The text is parsed with the current culture first and then converted to an R_DATE
			// integer.
			return DateTimeConverter.RDateFromDate(DateTime.Parse(data, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns Column data as R_TIME
		/// </summary>
		/// <returns>int</returns>		
		public override int AsTime() 
		{
			return DateTimeConverter.RTimeFromTime(DateTime.Parse(data, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns Column data as timestamp
		/// </summary>
		/// <returns>TimestampVal</returns>		
		public override TimestampVal AsTimestamp() 
		{
			return DateTimeConverter.RTimestampFromTimestamp(DateTime.Parse(data, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns Column data as Guid
		/// </summary>
		/// <returns> System.Guid</returns>		
		public override System.Guid AsGuid() 
		{
			// The Guid constructor accepts only standard Guid string formats and throws
			// FormatException otherwise.
			return new System.Guid(data);
		}

		/// <summary>
		/// Returns Column data as decimal
		/// </summary>
		/// <returns>decimal</returns>		
		public override decimal AsDecimal() 
		{
			return Decimal.Parse(data, CultureInfo.CurrentCulture);
		}
	}
}
