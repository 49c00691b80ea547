#pragma warning disable 1591

namespace Garrovia.Rdm.Sql
{
	using System.Runtime.CompilerServices;
	using System.Data.Common;
	using Garrovia.Rdm.Sql;

   
	/// <summary>
	/// Status carried alongside each column value; callers read the data only when the status says
	/// a value is present, as with vsOKAY.
	/// </summary>
	public enum ValStatus
	{
	    /// <summary>
	    /// No value
	    /// </summary>
	  vsNOVAL	=  0,
	    /// <summary>
	    /// ok to use the provided data value
	    /// </summary>
		vsOKAY	=  1,					
	    /// <summary>
	    /// The value is set to NULL
	    /// </summary>
		vsNULL	=  2,
	    ///<summary>
	    ///DML/SQL command state
	    ///</summary>
	    vsCURRENT =  3,
	    /// <summary>
	    /// automatic identity value 
	    /// </summary>
		vsAUTO  =  4,
		/// <summary>
		/// the value contains an empty string
		/// </summary>
		vsEMPTY =  5,
		/// <summary>
		/// the value was truncated due to an overflow
		/// </summary>
		vsTRUNCATE =  6,
		/// <summary>
		/// Values 6 to 8 report problems found while moving data; the numbers are fixed, so keep
		/// them unchanged when adding members.
		/// </summary>
		vsDATALOSS =  7,
        vsERROR =  8
	}

	/// <summary>
	/// Numeric values are fixed and must not be renumbered, since code may compare or store them as
	/// integers.
	/// </summary>
	public enum TransactionType
	{
	    /// <summary>
	    /// No transaction
	    /// </summary>
	 transTypeNone	=  0,
	 transTypeDefault = 1,
	    /// <summary>
	    /// Database update transaction
	    /// </summary>
		transTypeUpdate	=  2,
	    /// <summary>
	    /// Read transaction
	    /// </summary>
		transTypeRead	=  3,
	    /// <summary>
	    /// Snapshot transaction.
	    /// </summary>
	    transTypeSnapshot	=  4,
	    /// <summary>
	    /// Read transaction 
	    /// </summary>
		transTypeReadLock	=  5,
	    /// <summary>
	    /// Savepoint within a transaction.
	    /// </summary>
	    transTypeSavepoint	=  6,
	    /// <summary>
	    /// DDL only transaction
	    /// </summary>
		transTypeDDL	=  7
	}
}
	
#pragma warning restore 1591
