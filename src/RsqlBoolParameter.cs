using System;
using System.Data;
using System.Data.Common;

namespace Garrovia.Rdm.Sql 
{
	/// <summary>
	/// Boolean parameter.
	/// </summary>
	public class RsqlBoolParameter : RsqlParameter 
	{
		private bool data;
		
		public RsqlBoolParameter(RsqlStatement stmt, string parameterName, bool data) : base(stmt, parameterName)
		{
			// The value is bound as an 8-bit integer parameter.
			base.AssignMethod = new AssignMethod(stmt.AssignInt8Param);
			this.data = data;			
		}
				
		/// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>		
		public override String AsString() {			
			return data.ToString();
		}
		
		/// <summary>
		/// Returns Column data as bytes
		/// </summary>
		/// <returns>byte[]</returns>		
		public override byte[] AsBytes()
		{
		    // BitConverter.GetBytes(bool) returns one byte: 1 for true and 0 for false.
		    return BitConverter.GetBytes(data);
		}

		/// <summary>
		/// Returns Column data as boolean
		/// </summary>
		/// <returns>bool</returns>		
		public override bool AsBoolean() {
			return data;
		}
		
		/// <summary>
		/// Returns Column data as signed byte
		/// </summary>
		/// <returns>sbyte</returns>		
		public override sbyte AsSByte() {
			return (sbyte) (data ? 1 : 0);
		}
		
		/// <summary>
		/// Returns Column data as short
		/// </summary>
		/// <returns>short</returns>		
		public override short AsInt16() {
			return (short) (data ? 1 : 0);
		}
		
		/// <summary>
		/// Returns Column data as int
		/// </summary>
		/// <returns>int</returns>		
		public override int AsInt32() {
			return data ? 1 : 0;
		}
				
		/// <summary>
		/// Returns Column data as long
		/// </summary>
		/// <returns>long</returns>		
		public override long AsInt64() {
			return data ? 1 : 0;
		}
				
		/// <summary>
		/// Returns Column data as single
		/// </summary>
		/// <returns>single</returns>		
		public override float AsSingle() {
			return data ? 1 : 0;
		}

		/// <summary>
		/// Returns Column data as double
		/// </summary>
		/// <returns>double</returns>		
		public override double AsDouble() {
			return data ? 1 : 0;
		}

		/// <summary>
		/// Returns Column data as decimal
		/// </summary>
		/// <returns>decimal</returns>		
		public override decimal AsDecimal() {
			return data ? decimal.One : decimal.Zero;
		}

	}
}
