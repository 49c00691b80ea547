/*
 * Abstract base for one fetched result row. A subclass supplies the fetch and the large-object
 * readers, Create runs the fetch and maps its status to exceptions, and the indexer holds one
 * RsqlColumn per statement column. The column array is sized from the statement's ColumnCount when
 * the row is built, and only subclasses may fill it.
 */
using System;

namespace Garrovia.Rdm.Sql
{
    public abstract class RsqlRow
    {
        private UInt16 myCurrentColumn; // index of next column to be used for data retrieval
        private RsqlColumn[] myColumns;
        private RsqlStatement myStatement;

        protected abstract RsqlErrorCode SqlFetch();

        internal abstract UInt64 SqlGetColumnBlob(UInt16 column, UInt64 offset, byte[] data, UInt64 length);

        internal abstract UInt64 SqlGetColumnClob(UInt16 column, UInt64 offset, char[] data, UInt64 length);

        internal abstract UInt64 SqlGetColumnWClob(UInt16 column, UInt64 offset, char[] data, UInt64 length);

        protected RsqlRow(RsqlStatement statement)
        {
            // The null check runs before the statement is dereferenced below, so a null argument
            // ends in RdmException with eINVHANDLE and not in a NullReferenceException.
            myStatement = statement;
            if (statement == null)
            {
                throw new RdmException(RsqlErrorCode.eINVHANDLE);
            }
            myColumns = new RsqlColumn[statement.ColumnCount];
            myCurrentColumn = 0;
        }

        protected RsqlStatement Statement
        {
            get
            {
                return myStatement;
            }
        }

        public void Create()
        {
            RsqlErrorCode err;
            err = SqlFetch();
            // sOKAY and sTRUNCATE both count as success. sNODATA raises RdmNoMoreDataException,
            // which RsqlStatement.Fetch turns into a null result, and any other code raises
            // RdmException tagged SqlFetch.
            if (!(err == RsqlErrorCode.sTRUNCATE || err == RsqlErrorCode.sNODATA || err == RsqlErrorCode.sOKAY))
            {
                // Something is wrong
                throw new RdmException(err, "SqlFetch");
            }
            else if(err == RsqlErrorCode.sNODATA)
            {
                // No more data
                throw new RdmNoMoreDataException();

            }
        }

        public int ColumnCount
        {
            get
            {
                return myStatement.ColumnCount;
            }
        }

        protected UInt16 CurrentColumn
        {
            get
            {
                return myCurrentColumn;
            }
            set
            {
                myCurrentColumn = value;
            }
        }

        private int validateCol(int column)
        {
            // The bound comes from the statement's current ColumnCount; with three columns, index
            // 3 throws.
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            return column;
        }

        public RsqlColumn this[int column]
        {
            get
            {
                return myColumns[validateCol(column)];
            }

            protected set
            {
                myColumns[validateCol(column)] = value;
            }
        }
    }
}
