/*
 * Implements the statement operations of RsqlStatement as request/reply exchanges over the RPC
 * channel taken from the RsqlTCP connection. Every exchange follows the same shape: take a lock on
 * rpc, write a function id and a handle, write any arguments, flush, read an error code, and then
 * read only the reply fields that code brings. The reads must match what the server sends field
 * for field, or every later exchange on the channel is misread. The statement handle stored by
 * SqlAllocStmt is sent by all later calls, and the prepare and execute calls refresh
 * StatementType, ParameterCount, ColumnCount and OutParameterCount from their replies. An
 * IOException becomes an RdmException with eSQL_COMERROR, and a non-success code becomes an
 * RdmException carrying that code and an operation name.
 */
using System.IO;
using System.Data;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
	public sealed class RsqlTCPStatement : RsqlStatement
	{
		/// <summary>
		/// Keeps the connection's RPC object; the lock taken on it in each method holds a whole
		/// request/reply pair, so threads locking the same object cannot interleave their writes
		/// and reads.
		/// </summary>
		public RsqlTCPStatement(RsqlTCP sql)
		: base(sql)
		{
			rpc = sql.Rpc;

			// Called only after rpc is assigned, so any override that Create() reaches can already
			// send requests.
			Create();
		}

		/// <summary>
		/// Sends the connection's handle (Rsql.Handle, not this.Handle), because no statement
		/// handle exists yet; the returned value becomes this.Handle, which every later call sends.
		/// </summary>
		protected override void SqlAllocStmt()
		{
			try {
				lock (rpc) {
					rpc.WriteFcnId("SQL AllocStmt");
					rpc.WriteUInt64(Rsql.Handle);
					rpc.Flush();
					RsqlErrorCode rc = rpc.ReadErrorCode();
					if (rc != RsqlErrorCode.sOKAY) {
						throw new RdmException(rc, "SqlAllocStmt");
					}
					// The handle is on the wire only after an sOKAY code, so it is read only on
					// that path.
					this.Handle = rpc.ReadUInt64();
				}
			} catch (IOException e) {
				// A stream failure is reported as a communication error, so callers see
				// RdmException for both transport and server failures.
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Sends only the statement handle and expects a bare error code; rc is kept from inside
		/// the lock and checked after it, so the lock is released before any throw.
		/// </summary>
		protected override void SqlCloseStmt()
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL CloseStmt");
					rpc.WriteUInt64(this.Handle);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlCloseStmt");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Same exchange as SqlCloseStmt under a different function id: handle out, bare error code
		/// back.
		/// </summary>
		protected override void SqlFreeStmt()
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL FreeStmt");
					rpc.WriteUInt64(this.Handle);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlFreeStmt");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Prepares without executing and reads the statement's description in this fixed order:
		/// statement type, parameter count, column count, then one Int32 type code per parameter.
		/// </summary>
		protected override void SqlPrepare(string sqlCommand)
		{
			try {
				lock (rpc) {
					rpc.WriteFcnId("SQL PrepareJNI");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(sqlCommand);
					rpc.WriteUInt32(0);
					rpc.WriteUInt16(0);
					rpc.Flush();
					RsqlErrorCode rc = rpc.ReadErrorCode();
					if (rc != RsqlErrorCode.sOKAY) {
						throw new RdmException(Rsql, rc, "rsqlPrepare");
					}
					this.StatementType = (StmtType)rpc.ReadUInt32();
					this.ParameterCount = rpc.ReadUInt16();
					this.ColumnCount = rpc.ReadUInt16();
					// With zero parameters no type codes follow and the array stays null rather
					// than empty; with ParameterCount 3, exactly three Int32s are read in
					// parameter order, each mapped through Rsql.ConvertToSqlType.
					if (ParameterCount == 0) {
						myParameterTypes = null;
					} else {
						myParameterTypes = new SqlType[ParameterCount];
						for (int i = 0; i < ParameterCount; ++i) {
							myParameterTypes[i] = Garrovia.Rdm.Sql.Rsql.ConvertToSqlType(rpc.ReadInt32());
						}
					}
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Prepares and executes in one exchange. sTRUNCATE counts as success here, and this reply
		/// carries OutParameterCount after the column count, which the SqlPrepare reply does not.
		/// </summary>
		protected override void SqlExecDirect(string sqlCommand)
		{
			try {
				lock (rpc) {
					rpc.WriteFcnId("SQL ExecDirectEx");
					rpc.WriteUInt64(Handle);
					rpc.WriteInt16(0);
					rpc.WriteString(sqlCommand);
					rpc.WriteUInt16(0);
					rpc.Flush();
					RsqlErrorCode rc = rpc.ReadErrorCode();
					if ((rc != RsqlErrorCode.sTRUNCATE) && (rc != RsqlErrorCode.sOKAY)) {
						throw new RdmException(rc, "RsqlExecDirect");
					}
					StatementType = (StmtType)rpc.ReadUInt32();
					ParameterCount = rpc.ReadUInt16();
					ColumnCount = rpc.ReadUInt16();
					OutParameterCount = rpc.ReadUInt16();
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Runs the already prepared statement and returns the code, so the caller can tell
		/// sNEEDDATA apart from completion.
		/// </summary>
		protected override RsqlErrorCode SqlExecute() {
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL ExecuteEx");
					rpc.WriteUInt64(Handle);
					rpc.WriteInt16(0);
					rpc.WriteUInt16(0);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
					// Column and out-parameter counts are sent only with sOKAY or sTRUNCATE; with
					// sNEEDDATA nothing more is read and the earlier counts remain.
					if ((rc == RsqlErrorCode.sOKAY) || (rc == RsqlErrorCode.sTRUNCATE)) {
						ColumnCount = rpc.ReadUInt16();
						OutParameterCount = rpc.ReadUInt16();
					}
				}
				// sNEEDDATA is returned like the two success codes instead of throwing; any other
				// code throws once the lock has been released.
				if ((rc != RsqlErrorCode.sTRUNCATE) && (rc != RsqlErrorCode.sOKAY) && (rc != RsqlErrorCode.sNEEDDATA)) {
					throw new RdmException(Rsql, rc, "RsqlExecute");
				}
				return rc;
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Moves to the next result set. sOKAY brings a fresh ColumnCount; sNODATA means there are
		/// no more results and leaves ColumnCount unchanged. Both codes are returned, and anything
		/// else throws.
		/// </summary>
		protected override RsqlErrorCode SqlMoreResults()
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL MoreResults");
					rpc.WriteUInt64(this.Handle);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
					if (rc == RsqlErrorCode.sOKAY) {
						ColumnCount = rpc.ReadUInt16();
					}
				}
				switch (rc) {
					case RsqlErrorCode.sOKAY:
					case RsqlErrorCode.sNODATA:
						return rc;
					default:
						throw new RdmException(rc, "SqlMoreResults");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Each Assign*Param exchange sends the statement handle, the parameter name and the
		/// parameter number, then a typed value. For a null only name and number are sent, and the
		/// server returns a bare error code.
		/// </summary>
		protected override void SqlAssignNullParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignNullParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlAssignNullParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// The string and wide-string versions send the same AsString() payload; only the function
		/// id tells the server which kind to bind.
		/// </summary>
		protected override void SqlAssignStringParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignStringParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteString(parameter.AsString());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignStringParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignWStringParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignWStringParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteString(parameter.AsString());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignWStringParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// The binary value goes as the byte array from AsBytes(); the framing of its length is
		/// left to RPC.WriteBytes.
		/// </summary>
		protected override void SqlAssignBinaryParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignBinaryParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteBytes(parameter.AsBytes());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignBinaryParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// The numeric assigns (Int8 through Double) differ only in function id and in which As*
		/// accessor and Write* method carry the value, so the server's reader for each id must
		/// expect that width.
		/// </summary>
		protected override void SqlAssignInt8Param(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignInt8Param");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt8(parameter.AsSByte());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignInt8Param");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignInt16Param(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignInt16Param");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt16(parameter.AsInt16());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignInt16Param");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignInt32Param(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignInt32Param");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt32(parameter.AsInt32());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignInt32Param");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignInt64Param(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignInt64Param");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt64(parameter.AsInt64());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignInt64Param");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignFloatParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignFloatParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteSingle(parameter.AsSingle());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignFloatParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignDoubleParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignDoubleParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteDouble(parameter.AsDouble());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignDoubleParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Dates and times travel as the engine's Int32 forms from AsDate() and AsTime(), not as
		/// DateTime values.
		/// </summary>
		protected override void SqlAssignDateParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignDateParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt32(parameter.AsDate());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignDateParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignTimeParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignTimeParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt32(parameter.AsTime());
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignTimeParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignTimestampParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				// The TimestampVal is built before the lock, so the conversion runs without
				// holding the channel; it is then sent as two Int32s, date first and time second.
				TimestampVal ts = parameter.AsTimestamp();
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignTimestampParam");
					rpc.WriteUInt64(Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteInt32(ts.Date);
					rpc.WriteInt32(ts.Time);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlAssignTimestampParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignGuidParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				// The Guid is turned into bytes by RsqlConvertGuid before the lock and written
				// with WriteGuid, so the channel is not held during the conversion.
				byte[] gd = RsqlConvertGuid(parameter.AsGuid());
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignGuidParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteGuid(gd);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignGuidParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		protected override void SqlAssignDecimalParam(ushort parameterNumber, RsqlParameter parameter) {
			try {
				// The decimal is read from the parameter before the lock, so a failing conversion
				// throws before any bytes reach the channel.
				decimal dec = parameter.AsDecimal();
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignDecimalParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.WriteDecimal(dec);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlAssignDecimalParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// No value follows for a blob; only name and number are sent.
		/// </summary>
		protected override void SqlAssignBlobParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignBlobParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "RsqlAssignBlobParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}
		/// <summary>
		/// Like the blob case, the clob assign sends no value bytes.
		/// </summary>
		protected override void SqlAssignClobParam(ushort parameterNumber, RsqlParameter parameter)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL AssignClobParam");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteString(parameter.ParameterName);
					rpc.WriteUInt16(parameterNumber);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlAssignClobParam");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Asks which parameter the server wants data for next. sNEEDDATA comes with a parameter
		/// number, stored in NextParameter. sOKAY returns with nothing more to read, and any other
		/// code throws.
		/// </summary>
		protected override RsqlErrorCode SqlParamData()
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL ParamData");
					rpc.WriteUInt64(Handle);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
					if (rc == RsqlErrorCode.sNEEDDATA) {
						NextParameter = rpc.ReadUInt16();
					} else if (rc != RsqlErrorCode.sOKAY) {
						throw new RdmException(rc, "SqlParamData");
					}
				}
				return rc;
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Sends one block of data, tagged with the SqlType's numeric value cast to uint, and
		/// expects a bare error code in reply.
		/// </summary>
		protected override void SqlPutData(SqlType type, byte[] data)
		{
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL PutData");
					rpc.WriteUInt64(this.Handle);
					rpc.WriteUInt32((uint)type);
					rpc.WriteBytes(data);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
				}
				if (rc != RsqlErrorCode.sOKAY) {
					throw new RdmException(rc, "SqlPutData");
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// The row count follows only an sOKAY code and is read as an unsigned 64-bit value.
		/// </summary>
		protected override void SqlGetRowCount() {
			try {
				lock (rpc) {
					rpc.WriteFcnId("SQL GetRowCount");
					rpc.WriteUInt64(Handle);
					rpc.Flush();
					RsqlErrorCode rc = rpc.ReadErrorCode();
					if (rc != RsqlErrorCode.sOKAY) {
						throw new RdmException(rc, "SqlGetRowCount");
					}
					RowCount = rpc.ReadUInt64();
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		public RPC Rpc { get { return rpc; } }

		/// <summary>
		/// Only builds the row object for this statement, limited by MaxFieldSize; this method
		/// sends no request itself.
		/// </summary>
		protected override RsqlRow SqlFetch() {
			return new RsqlTCPRow(this, MaxFieldSize);
		}

		/// <summary>
		/// Builds the descriptor for column col without any exchange here.
		/// </summary>
		protected override RsqlDescriptor SqlDescribeCol(int col)
		{
			return new RsqlTCPDescriptor(this, col);
		}

		/// <summary>
		/// The name string follows only an sOKAY code; returning from inside the lock still
		/// releases it.
		/// </summary>
		protected override string SqlGetCursorName() {
			try {
				lock (rpc) {
					rpc.WriteFcnId("SQL GetCursorName");
					rpc.WriteUInt64(Handle);
					rpc.Flush();
					RsqlErrorCode rc = rpc.ReadErrorCode();
					if (rc != RsqlErrorCode.sOKAY) {
						throw new RdmException(rc, "SqlGetCursorName");
					}
					return rpc.ReadString();
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// Unlike most calls, this one throws while still inside the lock; leaving the lock block
		/// by exception releases it.
		/// </summary>
		protected override void SqlSetCursorName(string cursorName) {
			try {
				RsqlErrorCode rc;
				lock (rpc) {
					rpc.WriteFcnId("SQL SetCursorName");
					rpc.WriteUInt64(Handle);
					rpc.WriteString(cursorName);
					rpc.Flush();
					rc = rpc.ReadErrorCode();
					if (rc != RsqlErrorCode.sOKAY) {
						throw new RdmException(rc, "SqlSetCursorName");
					}
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		/// <summary>
		/// On sOKAY or sTRUNCATE an Int32 comes before the message text. It is read and discarded
		/// so that the string read starts at the right place in the stream.
		/// </summary>
		protected override string SqlGetErrorInfo() {
			try {
				lock (rpc) {
					rpc.WriteFcnId("SQL GetErrorInfo");
					rpc.WriteUInt64(Handle);
					rpc.WriteUInt64(1024);
					rpc.Flush();
					RsqlErrorCode rc = rpc.ReadErrorCode();
					switch (rc) {
						case RsqlErrorCode.sOKAY:
						case RsqlErrorCode.sTRUNCATE:
							rpc.ReadInt32();
							return rpc.ReadString();
						default:
							throw new RdmException(rc, "SqlGetErrorInfo");
					}
				}
			} catch (IOException e) {
				throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
			}
		}

		#region fields
		/// <summary>
		/// The connection's RPC channel; each request/reply pair holds its lock from the first
		/// write to the last read.
		/// </summary>
		RPC rpc;
		/// <summary>
		/// Parameter types filled by SqlPrepare, one per parameter, or null when the statement has
		/// none.
		/// </summary>
		SqlType[] myParameterTypes;
		#endregion fields
	}
}
