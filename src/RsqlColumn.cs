using System;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Base class for result columns; every conversion fails unless overridden.
	/// </summary>
	public class RsqlColumn
	{
		public virtual bool Null {
			get {
				return false;
			}
		}
		/// <summary>
		/// Returns the Column data as a string
		/// </summary>
		/// <returns>string</returns>
		public virtual String AsString() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a char
		/// </summary>
		/// <returns>char</returns>
		public virtual char AsChar() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a byte array
		/// </summary>
		/// <returns>byte[]</returns>
		public virtual byte[] AsBytes() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Derived from AsString, so it throws whenever AsString throws.
		/// </summary>
		public virtual char[] AsChars() {
			return AsString().ToCharArray();
		}

		/// <summary>
		/// Throws unless a subclass overrides it; only the binary and large-object columns shown
		/// here do.
		/// </summary>
		public virtual long GetBytes(long offset, byte[] buffer, int bufferOffset, int length)
		{
			throw new InvalidCastException();
		}

		public virtual long GetChars(long offset, char[] buffer, int bufferOffset, int length)
		{
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a bool
		/// </summary>
		/// <returns>bool</returns>
		public virtual bool AsBoolean() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a signed byte
		/// </summary>
		/// <returns>signed byte</returns>
		public virtual  SByte AsSByte() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a signed 16 bit integer
		/// </summary>
		/// <returns>short</returns>
		public virtual  Int16 AsInt16() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a signed 32 bit integer
		/// </summary>
		/// <returns>int</returns>
		public virtual Int32 AsInt32() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a signed 64 bit integer
		/// </summary>
		/// <returns>long</returns>
		public virtual Int64 AsInt64() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a single precision float
		/// </summary>
		/// <returns>single precision float</returns>
		public virtual float AsSingle() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a double precision float
		/// </summary>
		/// <returns>double precision float</returns>
		public virtual double AsDouble() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a DateTime
		/// </summary>
		/// <returns>DateTime</returns>
		public virtual DateTime AsDate() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a DateTime (hour, minutes, seconds)
		/// </summary>
		/// <returns>DateTime</returns>
		public virtual DateTime AsTime() {
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a DateTime
		/// </summary>
		/// <returns>DateTime</returns>
		public virtual DateTime AsTimestamp() {
			throw new InvalidCastException();
		}
		
		/// <summary>
		/// Returns the Column data as a System.Guid.
		/// </summary>
		/// <returns>Guid</returns>
		public virtual System.Guid AsGuid()
		{
			throw new InvalidCastException();
		}

		/// <summary>
		/// Returns the Column data as a decimal
		/// </summary>
		/// <returns>decimal</returns>
		public virtual decimal AsDecimal() {
			throw new InvalidCastException();
		}
	}
}
