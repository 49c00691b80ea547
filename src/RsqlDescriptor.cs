using System;

namespace Garrovia.Rdm.Sql
{
    /// <summary>
    /// This class contains the information describing the properties of an
    /// output column of an SQL SELECT query.
    /// </summary>
    public abstract class RsqlDescriptor
    {
        private short myColumnNumber;
        private SqlType myColumnType;
        private short myScale;
        private bool myNullable;
        private short myWidth;
        private short myPrec;
        private string myName;
        private string myTableName;
        private string myDatabaseName;
        private RsqlStatement myStatement;

        /// <summary>
        /// Performs the actual request for this object's data
        /// </summary>
        protected abstract void SqlGetColDescr();

        /// <summary>
        /// Performs the actual request for this object's data
        /// </summary>
        protected abstract void SqlGetTableName();

        /// <summary>
        /// The column number is narrowed to Int16 without a check, so values above 32767 wrap.
        /// </summary>
        protected RsqlDescriptor( RsqlStatement statement, int columnNumber )
        {
            myStatement = statement;
            myColumnNumber = (Int16) columnNumber;
            myDatabaseName = null;
            myTableName = null;
        }

        /// <summary>
        /// Subclasses call this to fill the column properties; table and database names are left
        /// for TableName and DatabaseName to fetch on first read.
        /// </summary>
        protected void Populate()
        {
            SqlGetColDescr();
        }

        /// <summary>
        /// Get this object's column number which is its position in the output
        /// set list.  The first column has a column number of 1.
        /// </summary>
        public Int16 ColumnNumber { get { return myColumnNumber; } }

        /// <summary>
        /// Get or set this object's column type.  The column type is one of the
        /// SqlType values.
        /// </summary>
        public SqlType ColumnType { get { return myColumnType; } protected set { myColumnType = value; } }

        /// <summary>
        /// Get or set this object's column width.
        /// </summary>
        public Int16 Width { get { return myWidth; } protected set { myWidth = value; } }

        /// <summary>
        /// Get or set this object's scale (for types for which scale applies).
        /// </summary>
        public Int16 Scale { get { return myScale; } protected set { myScale = value; } }

        /// <summary>
        /// Get or set this object's precision (for types for which precision applies).
        /// </summary>
        public Int16 Precision { get { return myPrec; } protected set { myPrec = value; } }

        /// <summary>
        /// Get or set this object's nullablity.  The nullablity is true if the
        /// column allows for null values, and false otherwise.
        /// </summary>
        public bool Nullable { get { return myNullable; } protected set { myNullable = value; } }

        /// <summary>
        /// Get or set this object's column name.
        /// </summary>
        public string ColumnName { get { return myName; } protected set { myName = value; } }


        /// <summary>
        /// Get or set this object's table name.
        /// </summary>
        public String TableName
        {
            // A null name means not yet fetched, so the request runs on first access; if the
            // database leaves it null, each read asks again.
            get { if( myTableName == null ) SqlGetTableName(); return myTableName; }
            protected set { myTableName = value; }
        }


        /// <summary>
        /// Get or set this object's database name.
        /// </summary>
        public String DatabaseName
        {
            // The same request fills both names, so reading DatabaseName may also load TableName.
            get { if( myDatabaseName == null ) SqlGetTableName(); return myDatabaseName; }
            protected set { myDatabaseName = value; }
        }


        /// <summary>
        /// Subclasses use the statement to make their requests for column data.
        /// </summary>
        protected RsqlStatement Statement { get { return myStatement; } }
    }
}
