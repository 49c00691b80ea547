/*
 * Carries one value for a command together with the provider type it is sent as. The type is
 * either fixed by setting RdmType or DbType, which sets a flag, or, while the flag is clear,
 * worked out again from the .NET type of Value on each read. Adding the parameter to a command's
 * collection sets Command. Parameter needs that link to build an RSQL parameter for the command's
 * statement, choosing a parameter class from the type and converting Value with the invariant
 * culture.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Garrovia.Rdm.Sql;

namespace Garrovia.Rdm
{
    /// <summary>
    /// A parameter of an <see cref="RdmCommand"/>. Until DbType or RdmType is set, its type follows
    /// the .NET type of its Value.
    /// </summary>
    public sealed class RdmParameter : DbParameter
    {
        /// <summary>
        /// Set by the owning collection when the parameter is added, inserted or assigned.
        /// Parameter reads the statement through it, so it must be set before Parameter is used.
        /// </summary>
        private RdmCommand myCommand;
        private string myName = "";
        private object myValue;
        /// <summary>
        /// Read only while myTypeSet is true. ResetDbType leaves the last value here, but it is
        /// ignored until RdmType or DbType is set again.
        /// </summary>
        private RdmType myRdmType = RdmType.String;
        /// <summary>
        /// False means the type is inferred from Value. The RdmType setter turns it on, and so does
        /// the DbType setter, which goes through RdmType.
        /// </summary>
        private bool myTypeSet;
        private ParameterDirection myDirection = ParameterDirection.Input;
        private bool myNullable;
        private int mySize;
        private string mySourceColumn = "";
        private bool mySourceColumnNullMapping;
        private DataRowVersion mySourceVersion = DataRowVersion.Current;

        /// <summary>
        /// The command whose collection holds this parameter.
        /// </summary>
        internal RdmCommand Command
        {
            get
            {
                return myCommand;
            }
            set
            {
                myCommand = value;
            }
        }

        public override string ParameterName
        {
            get
            {
                return myName;
            }
            set
            {
                // A null name is kept as an empty string, so ParameterName never returns null.
                myName = (value == null) ? "" : value;
            }
        }

        public override object Value
        {
            get
            {
                return myValue;
            }
            set
            {
                myValue = value;
            }
        }

        /// <summary>
        /// The provider type of the parameter.
        /// </summary>
        public RdmType RdmType
        {
            get
            {
                // With no explicit type the answer tracks Value: a parameter holding 5 reports
                // Int32, and after Value becomes "x" it reports String.
                return myTypeSet ? myRdmType : typeOf(myValue);
            }
            set
            {
                myRdmType = value;
                myTypeSet = true;
            }
        }

        public override DbType DbType
        {
            get
            {
                // Several provider types share one DbType, so this mapping loses detail: Rowid
                // reads as Int64, Blob as Binary, and Clob falls to String along with the other
                // unlisted types.
                switch (RdmType)
                {
                    case RdmType.Rowid:
                    case RdmType.Int64: return DbType.Int64;
                    case RdmType.AnsiString: return DbType.AnsiString;
                    case RdmType.Binary:
                    case RdmType.Blob: return DbType.Binary;
                    case RdmType.Boolean: return DbType.Boolean;
                    case RdmType.SByte: return DbType.SByte;
                    case RdmType.Int16: return DbType.Int16;
                    case RdmType.Int32: return DbType.Int32;
                    case RdmType.Single: return DbType.Single;
                    case RdmType.Double: return DbType.Double;
                    case RdmType.Decimal: return DbType.Decimal;
                    case RdmType.Date: return DbType.Date;
                    case RdmType.Time: return DbType.Time;
                    case RdmType.Timestamp: return DbType.DateTime;
                    case RdmType.Guid: return DbType.Guid;
                    default: return DbType.String;
                }
            }
            set
            {
                // Fixed-length string kinds collapse to the variable-length ones, and DateTime
                // maps to Timestamp. DbType.Binary gives Binary, never Blob, so Blob or Clob can
                // only be set through RdmType.
                switch (value)
                {
                    case DbType.AnsiString:
                    case DbType.AnsiStringFixedLength: RdmType = RdmType.AnsiString; break;
                    case DbType.String:
                    case DbType.StringFixedLength: RdmType = RdmType.String; break;
                    case DbType.Binary: RdmType = RdmType.Binary; break;
                    case DbType.Boolean: RdmType = RdmType.Boolean; break;
                    case DbType.SByte: RdmType = RdmType.SByte; break;
                    case DbType.Int16: RdmType = RdmType.Int16; break;
                    case DbType.Int32: RdmType = RdmType.Int32; break;
                    case DbType.Int64: RdmType = RdmType.Int64; break;
                    case DbType.Single: RdmType = RdmType.Single; break;
                    case DbType.Double: RdmType = RdmType.Double; break;
                    case DbType.Decimal: RdmType = RdmType.Decimal; break;
                    case DbType.Date: RdmType = RdmType.Date; break;
                    case DbType.Time: RdmType = RdmType.Time; break;
                    case DbType.DateTime: RdmType = RdmType.Timestamp; break;
                    case DbType.Guid: RdmType = RdmType.Guid; break;
                    // Any DbType not listed, such as Byte, Currency, UInt32 or DateTimeOffset, is
                    // refused, and the parameter's type is left as it was.
                    default: throw new ArgumentException("The DbType " + value + " is not supported", "value");
                }
            }
        }

        public override void ResetDbType()
        {
            // Only the flag is cleared, so the type goes back to being inferred from Value.
            myTypeSet = false;
        }

        public override ParameterDirection Direction
        {
            get
            {
                return myDirection;
            }
            set
            {
                myDirection = value;
            }
        }

        public override bool IsNullable
        {
            get
            {
                return myNullable;
            }
            set
            {
                myNullable = value;
            }
        }

        public override int Size
        {
            get
            {
                return mySize;
            }
            set
            {
                mySize = value;
            }
        }

        public override string SourceColumn
        {
            get
            {
                return mySourceColumn;
            }
            set
            {
                mySourceColumn = (value == null) ? "" : value;
            }
        }

        public override bool SourceColumnNullMapping
        {
            get
            {
                return mySourceColumnNullMapping;
            }
            set
            {
                mySourceColumnNullMapping = value;
            }
        }

        public override DataRowVersion SourceVersion
        {
            get
            {
                return mySourceVersion;
            }
            set
            {
                mySourceVersion = value;
            }
        }

        /// <summary>
        /// The RdmType that a value of this .NET type takes.
        /// </summary>
        private static RdmType typeOf(object value)
        {
            // Matches on the runtime type, so a MemoryStream counts as Stream and a StringReader
            // as TextReader.
            switch (value)
            {
                case int _: return RdmType.Int32;
                case long _: return RdmType.Int64;
                case short _: return RdmType.Int16;
                case sbyte _: return RdmType.SByte;
                case bool _: return RdmType.Boolean;
                case float _: return RdmType.Single;
                case double _: return RdmType.Double;
                case decimal _: return RdmType.Decimal;
                // A DateTime always infers Timestamp; a Date or Time column needs an explicit
                // type.
                case DateTime _: return RdmType.Timestamp;
                case Guid _: return RdmType.Guid;
                case byte[] _: return RdmType.Binary;
                case Stream _: return RdmType.Blob;
                case TextReader _: return RdmType.Clob;
                // Strings, null, DBNull and every unlisted type, such as byte, char or ushort, end
                // here as String and later go through Convert.ToString.
                default: return RdmType.String;
            }
        }

        /// <summary>
        /// The RSQL parameter for the command's statement that carries this parameter's value.
        /// </summary>
        internal RsqlParameter Parameter
        {
            get
            {
                // Each read builds a new RSQL parameter from the current Value and type, bound to
                // whatever statement the command holds at that moment.
                RsqlStatement stmt = myCommand.Statement;
                CultureInfo inv = CultureInfo.InvariantCulture;
                // Null and DBNull are tested before the type, so a parameter of any type, even
                // Int32, sends a null.
                if (myValue == null || myValue == DBNull.Value)
                {
                    return new RsqlNullParameter(stmt, myName);
                }
                switch (RdmType)
                {
                    case RdmType.AnsiString:
                        // Conversions use the invariant culture, so the string "1.5" becomes 1.5
                        // for Double or Decimal whatever the thread's culture. Size is passed on
                        // as it stands, 0 included.
                        return new RsqlAnsiStringParameter(stmt, myName, Convert.ToString(myValue, inv), mySize);
                    case RdmType.Binary:
                        // Binary is cast, not converted, so Value must be a byte[]; any other type
                        // throws InvalidCastException.
                        return new RsqlBinaryParameter(stmt, myName, (byte[])myValue, mySize);
                    case RdmType.Boolean:
                        return new RsqlBoolParameter(stmt, myName, Convert.ToBoolean(myValue, inv));
                    case RdmType.SByte:
                        return new RsqlSByteParameter(stmt, myName, Convert.ToSByte(myValue, inv));
                    case RdmType.Int16:
                        return new RsqlShortParameter(stmt, myName, Convert.ToInt16(myValue, inv));
                    case RdmType.Int32:
                        return new RsqlIntParameter(stmt, myName, Convert.ToInt32(myValue, inv));
                    // Rowid is sent the same way as Int64, as a 64-bit integer.
                    case RdmType.Rowid:
                    case RdmType.Int64:
                        return new RsqlLongParameter(stmt, myName, Convert.ToInt64(myValue, inv));
                    case RdmType.Single:
                        return new RsqlFloatParameter(stmt, myName, Convert.ToSingle(myValue, inv));
                    case RdmType.Double:
                        return new RsqlDoubleParameter(stmt, myName, Convert.ToDouble(myValue, inv));
                    case RdmType.Decimal:
                        return new RsqlDecimalParameter(stmt, myName, Convert.ToDecimal(myValue, inv));
                    case RdmType.Date:
                        return new RsqlDateParameter(stmt, myName, Convert.ToDateTime(myValue, inv));
                    case RdmType.Time:
                        return new RsqlTimeParameter(stmt, myName, Convert.ToDateTime(myValue, inv));
                    case RdmType.Timestamp:
                        return new RsqlTimestampParameter(stmt, myName, Convert.ToDateTime(myValue, inv));
                    case RdmType.Guid:
                        // A Guid passes through. Any other value is turned to text and parsed, so
                        // a string in Guid format works and other text throws FormatException.
                        return new RsqlGuidParameter(stmt, myName, (myValue is Guid) ? (Guid)myValue : new Guid(myValue.ToString()));
                    case RdmType.Blob:
                        // A Stream is used as it is and a byte[] is wrapped in a MemoryStream; any
                        // other value makes the cast throw InvalidCastException.
                        Stream stream = (myValue as Stream) ?? new MemoryStream((byte[])myValue);
                        // A positive Size is handed on as the length; zero or less picks the
                        // constructor without one.
                        return (mySize > 0) ? new RsqlBlobParameter(stmt, myName, stream, mySize) : new RsqlBlobParameter(stmt, myName, stream);
                    case RdmType.Clob:
                        // A TextReader is used as it is; any other value, such as a string, is
                        // converted to text and read through a StringReader.
                        TextReader reader = (myValue as TextReader) ?? new StringReader(Convert.ToString(myValue, inv));
                        return (mySize > 0) ? new RsqlClobParameter(stmt, myName, reader, mySize) : new RsqlClobParameter(stmt, myName, reader);
                    default:
                        // String and any RdmType without a case of its own land here and are sent
                        // as text.
                        return new RsqlStringParameter(stmt, myName, Convert.ToString(myValue, inv), mySize);
                }
            }
        }
    }
}
