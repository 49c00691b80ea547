using System;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql 
{
	/// <summary>
	/// Binary parameter.
	/// </summary>
	public class RsqlBinaryParameter : RsqlParameter 
	{
		private byte[] myArray;
		
		/// <summary>
		/// The array is cloned, so later changes by the caller are not seen. A null array throws.
		/// </summary>
		public RsqlBinaryParameter(RsqlStatement stmt, string parameterName, byte[] barr) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignBinaryParam);
            myArray = (byte[])barr.Clone();			
		}

		public RsqlBinaryParameter(RsqlStatement stmt, string parameterName, byte[] barr, int max ) : base(stmt, parameterName)
		{
			base.AssignMethod = new AssignMethod(stmt.AssignBinaryParam);

			// A max of zero or less means no limit; a positive max smaller than the array keeps
			// only the first max bytes.
			if (max > 0 && max < barr.Length)
			{
				myArray = new byte[max];			
				Array.Copy(barr, 0, myArray, 0, max);
			}
			else
				myArray = (byte[]) barr.Clone();			
		}
				
		/// <summary>
		/// Returns Column data as string
		/// </summary>
		/// <returns>string</returns>		
		public override string AsString() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToString(myArray);
		}
		
		/// <summary>
		/// Returns Column data as Bytes
		/// </summary>
		/// <returns>byte[] data</returns>		
		public override byte[] AsBytes() 
		{
			return (byte[])myArray.Clone();
		}

		/// <summary>
		/// Returns Column data as Boolean
		/// </summary>
		/// <returns>bool</returns>		
		public override bool AsBoolean() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToBoolean(myArray);
		}

		/// <summary>
		/// Returns Column data as signed byte
		/// </summary>
		/// <returns>sbyte</returns>		
		public override sbyte AsSByte() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToSByte(myArray);
		}

		/// <summary>
		/// Returns Column data as short
		/// </summary>
		/// <returns>short</returns>		
		public override short AsInt16() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt16(myArray);
		}

		/// <summary>
		/// Returns Column data as int
		/// </summary>
		/// <returns>int</returns>		
		public override int AsInt32() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt32(myArray);
		}

		/// <summary>
		/// Returns Column data as long
		/// </summary>
		/// <returns>long</returns>		
		public override long AsInt64() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt64(myArray);
		}

		/// <summary>
		/// Returns Column data as single
		/// </summary>
		/// <returns>single</returns>		
		public override float AsSingle() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToSingle(myArray);
		}

		/// <summary>
		/// Returns Column data as double
		/// </summary>
		/// <returns>double</returns>		
		public override double AsDouble() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToDouble(myArray);
		}

		/// <summary>
		/// Returns Column data as R_DATE
		/// </summary>
		/// <returns>int</returns>		
		public override int AsDate() 
		{
			// The bytes are read as an integer in R_DATE form; no date conversion is done here.
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt32(myArray);
		}

		/// <summary>
		/// Returns Column data as R_TIME
		/// </summary>
		/// <returns>int</returns>		
		public override int AsTime() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToInt32(myArray);
		}

		/// <summary>
		/// Returns Column data as timestamp
		/// </summary>
		/// <returns>TimestampVal</returns>		
		public override TimestampVal AsTimestamp() 
		{
			return Garrovia.Rdm.Util.BinaryConverter.ConvertToTimestamp(myArray);
		}

		/// <summary>
		/// Returns Column data as Guid
		/// </summary>
		/// <returns> System.Guid</returns>		
		public override System.Guid AsGuid() 
		{
			// Throws unless the array is exactly 16 bytes long.
			return new System.Guid(myArray);
		}
	}
}
