/*
 * Builds a process-wide lookup table from RsqlErrorCode values to RsqlError entries and returns
 * those entries by code. Each entry holds the code's name, an optional state string (null for many
 * codes) and a message. The static constructor fills the table and then caches two of its entries
 * for the public properties, so those properties depend on that caching running after every Add.
 * All three GetError overloads read the table first. Two of them ask an Rsql or RsqlStatement for
 * codes the table lacks and store what they get, so later lookups skip that call. A code that is
 * still unknown gets the eSQL_RDMERROR entry.
 */
using System;

namespace Garrovia.Rdm.Sql {
    /// <summary>
    /// Has no instances. All state is the table and the two cached entries, and every caller in the
    /// process shares them.
    /// </summary>
    public static class RsqlErrors {
        /// <summary>
        /// Keys are boxed RsqlErrorCode values and values are RsqlError objects. Reads go through
        /// findError without taking a lock. After construction, the only writes go through
        /// addError, which holds the table's SyncRoot.
        /// </summary>
        private static System.Collections.Hashtable errorTable;

        /// <summary>
        /// Runs once, before the first use of any member of this class. Hashtable.Add throws when a
        /// key is already present. So a second entry for the same code, or two enum members with
        /// the same underlying value, make this constructor fail, and every later use of the class
        /// then throws a TypeInitializationException.
        /// </summary>
        static RsqlErrors() {
            // Capacity 254 and load factor 1.0 are only a sizing hint. The Hashtable grows by
            // itself as entries are added, so they do not limit how many codes can be registered
            // here.
            errorTable = new System.Collections.Hashtable(254, 1.0F);

            // status codes
            errorTable.Add(RsqlErrorCode.sQA_RDBC_SUCCESS_WITH_INFO, new RsqlError("sQA_RDBC_SUCCESS_WITH_INFO", null,
                "A placeholder for 'SQL_SUCCESS_WITH_INFO'"));
            // The state "02000" is also given to sNODATA and sENDOFCURSOR just below. A caller
            // that branches on the state string alone sees these three as one case; only the
            // RsqlErrorCode key tells them apart.
            errorTable.Add(RsqlErrorCode.sNOTFOUND, new RsqlError("sNOTFOUND", "02000", "Requested item not found"));
            // "23000" also goes to eHASMEMBERS further down, while eDUPLICATE gets "40002". So the
            // s- and e- duplicate codes do not share a state string.
            errorTable.Add(RsqlErrorCode.sDUPLICATE, new RsqlError("sDUPLICATE", "23000", "Duplicate unique key value"));
            // "HYT00" is repeated for eUNAVAIL and eSQL_TIMEOUT. The three differ only in name and
            // message, so code that needs to know which timeout happened must look at the
            // RsqlErrorCode, not the state.
            errorTable.Add(RsqlErrorCode.sTIMEOUT, new RsqlError("sTIMEOUT", "HYT00", "Request timed out"));
            // A null second argument, as here, stores no state string for the code. Anything that
            // reads the state from a returned entry must handle null, which occurs in most of the
            // status entries in this block.
            errorTable.Add(RsqlErrorCode.sUPDATEDPOSITION, new RsqlError("sUPDATEDPOSITION", null,
                "Row was updated and is no longer positioned at the exact same position"));
            // Holds only a message and no state, like most entries that describe cursor position
            // after an update. sNOTINCURSOR and eNOTINCURSOR further down are separate keys, so
            // both can be registered only while their enum values differ.
            errorTable.Add(RsqlErrorCode.sNOTINCURSOR, new RsqlError("sNOTINCURSOR", null,
                "Row was updated (unlinked) and is no longer in this cursor"));
            // Carries no state, so callers that map entries onto state strings get null for a
            // transaction aborted by the system.
            errorTable.Add(RsqlErrorCode.sTRABORTED, new RsqlError("sTRABORTED", null, "Transaction was aborted by system"));
            // State strings are stored as written; nothing in this class checks their length or
            // characters. The same is true of the other entries whose state begins with "RX".
            errorTable.Add(RsqlErrorCode.sIGNORE, new RsqlError("sIGNORE", "RX001", "Error can be ignored"));
            // sOKAYWITHINFO gets a state string while sOKAY below gets null. Code that treats "has
            // a state" as "is an error" would therefore be wrong here.
            errorTable.Add(RsqlErrorCode.sOKAYWITHINFO, new RsqlError("sOKAYWITHINFO", "00001", "Successful return with info"));
            // "01000" is used only by this entry in the table. Code that tests for it is in effect
            // testing for this single code.
            errorTable.Add(RsqlErrorCode.sNEEDDATA, new RsqlError("sNEEDDATA", "01000", "Function requires data to be supplied"));
            // This is the second of three entries with state "02000". The messages differ, so a
            // message shown to a user still identifies which case occurred.
            errorTable.Add(RsqlErrorCode.sNODATA, new RsqlError("sNODATA", "02000", "No data is available"));
            // The third "02000" entry. All three are status codes, not e- error codes, which keeps
            // end-of-data cases under a single state string.
            errorTable.Add(RsqlErrorCode.sENDOFCURSOR, new RsqlError("sENDOFCURSOR", "02000", "Reached the end of the cursor collection"));
            errorTable.Add(RsqlErrorCode.sEOF, new RsqlError("sEOF", null, "Reached the end of the file or input string"));
            // sTRUNCATE is the only entry with "01004". eTRUNCATED, eTX_TRUNCATED and eDATALOST,
            // which also concern lost data, carry no state string.
            errorTable.Add(RsqlErrorCode.sTRUNCATE, new RsqlError("sTRUNCATE", "01004", "Result is truncated"));
            errorTable.Add(RsqlErrorCode.sREFERENCING, new RsqlError("sREFERENCING", null, "File can be read locally"));
            // No state string. Callers get the code's name and message only.
            errorTable.Add(RsqlErrorCode.sFILECHANGED, new RsqlError("sFILECHANGED", null, "Cached file data is out of date"));
            errorTable.Add(RsqlErrorCode.sSKIPTRANS, new RsqlError("sSKIPTRANS", null, "Transaction should be skipped"));
            errorTable.Add(RsqlErrorCode.sNOMOREPAGE, new RsqlError("sNOMOREPAGE", null, "No more page to obtain"));
            // The message refers to sets and owners, the same model as the set cursor errors in
            // the general section. Those entries also carry no state.
            errorTable.Add(RsqlErrorCode.sSETCLASH, new RsqlError("sSETCLASH", null, "Set pointers invalidated by another user"));
            errorTable.Add(RsqlErrorCode.sUPDATEABORTED, new RsqlError("sUPDATEABORTED", null,
                "An update transaction was aborted when closing the database"));
            errorTable.Add(RsqlErrorCode.sSNAPSHOTENDED, new RsqlError("sSNAPSHOTENDED", null,
                "A snapshot was closed when closing the database"));
            errorTable.Add(RsqlErrorCode.sREADENDED, new RsqlError("sREADENDED", null,
                "Read locks were freed when closing the database"));
            // A plain status entry with no state. Its key is independent of the eTFS_ codes later
            // in the table.
            errorTable.Add(RsqlErrorCode.sTFS_SHUTDOWN, new RsqlError("sTFS_SHUTDOWN", null, "TFS is shutting down"));
            errorTable.Add(RsqlErrorCode.sOPTCHANGED, new RsqlError("sOPTCHANGED", null, "option value changed to default"));
            errorTable.Add(RsqlErrorCode.sCMD_USAGE, new RsqlError("sCMD_USAGE", null, "command usage option"));
            errorTable.Add(RsqlErrorCode.sCMD_VERSION, new RsqlError("sCMD_VERSION", null, "command version option"));
            // Status for a NULL column value. Like the other informational entries it has no
            // state, so only the key signals it.
            errorTable.Add(RsqlErrorCode.sNULLVAL, new RsqlError("sNULLVAL", null, "The specified column is NULL"));
            // Has the same message as eEOS further down. Two different codes can therefore produce
            // identical text, and only the name (first argument) or key tells them apart.
            errorTable.Add(RsqlErrorCode.sEOS, new RsqlError("sEOS", null, "End of set"));
            // No state string is stored, so a caller gets only the name and message for a database
            // that needs initialization.
            errorTable.Add(RsqlErrorCode.sDBNEEDSINIT, new RsqlError("sDBNEEDSINIT", null, "The database needs to be initialized"));
            // Carries "RX002", one of the few status codes here with a non-null state. The other
            // is sIGNORE with "RX001".
            errorTable.Add(RsqlErrorCode.sIMPROWERROR, new RsqlError("sIMPROWERROR", "RX002",
                "One or more errors occurred during import"));
            // CR11989 - 4.3
            errorTable.Add(RsqlErrorCode.sSCHEMACHANGE, new RsqlError("sSCHEMACHANGE", null,
                "A schema change was detected but the current operation succeeded"));
            // Value underflow has no state, while eRANGE for out-of-range values has "22003". The
            // two numeric problems are reported differently.
            errorTable.Add(RsqlErrorCode.sUNDERFLOW, new RsqlError("sUNDERFLOW", null, "Value underflow"));
            // CR11988 - 4.3
            errorTable.Add(RsqlErrorCode.sPRECISIONLOSS, new RsqlError("sPRECISIONLOSS", "22000",
                "Lost precision for BCD calculation"));
            // CR11986 - 4.3
            errorTable.Add(RsqlErrorCode.sNOMORERESULTS, new RsqlError("sNOMORERESULTS", "02001",
                "No additional result sets returned"));
            // CR11992 - 4.3
            errorTable.Add(RsqlErrorCode.sFETCHBEYOND, new RsqlError("sFETCHBEYOND", "01S06",
                "Attempt to fetch before the result set returned the first rowset"));
            // The longest message in this block. The table stores it as given, with no length
            // limit imposed here.
            errorTable.Add(RsqlErrorCode.sTRIGGERSREADONLY, new RsqlError("sTRIGGERSREADONLY", null,
                "The database contains triggers and rdm_dbTriggersOn() or rdm_dbTriggersOff() has not been called so the database is in read-only mode"));
            // "42000" is also the state of eNODB, whose message is nearly identical. The two keys
            // stay distinct while sharing the same state string.
            errorTable.Add(RsqlErrorCode.sDBNOTFOUND, new RsqlError("sDBNOTFOUND", "42000", "Database does not exist"));
            errorTable.Add(RsqlErrorCode.sKVNOVALUE, new RsqlError("sKVNOVALUE", null,
                "The key/value pair does not have a value"));
            errorTable.Add(RsqlErrorCode.sOPTIONIGNORED, new RsqlError("sOPTIONIGNORED", null,
                "The option key is valid, but is ignored for a remote TFS"));
            // Informational status with no state. It is listed among status codes even though its
            // message describes a child process.
            errorTable.Add(RsqlErrorCode.sCHILD, new RsqlError("sCHILD", null, "The child process is returned from psp_daemonStart"));
            // sBASE_QUEUE_CLOSED and eBASE_QUEUE_CLOSED further down have different messages. Both
            // can be registered only because the two enum members are different keys.
            errorTable.Add(RsqlErrorCode.sBASE_QUEUE_CLOSED, new RsqlError("sBASE_QUEUE_CLOSED", null,
                "No more messages and the queue is closed"));
            // No state is stored. The message tells the caller to try again; the table itself does
            // nothing to retry.
            errorTable.Add(RsqlErrorCode.sBASE_QUEUE_EMPTY, new RsqlError("sBASE_QUEUE_EMPTY", null,
                "Timed out. Queue is empty, try again later"));

            // General/server errors 0-99
            errorTable.Add(RsqlErrorCode.sOKAY, new RsqlError("sOKAY", null, "Normal, successful return"));
            // A general failure with no state. Note that unknown codes do not fall back to this
            // entry; the GetError overloads fall back to eSQL_RDMERROR.
            errorTable.Add(RsqlErrorCode.eFAIL, new RsqlError("eFAIL", null, "General failure"));
            errorTable.Add(RsqlErrorCode.eNOMEMORY, new RsqlError("eNOMEMORY", "HY001", "Out of memory"));
            // PMS-5191 - resolved by giving the final three-digit value to 3-letter state
            errorTable.Add(RsqlErrorCode.eDBNOTOPEN, new RsqlError("eDBNOTOPEN", "3D000", "Database not open"));
            // "82117" is used only by this entry, so it identifies eDBOPEN alone by its state.
            errorTable.Add(RsqlErrorCode.eDBOPEN, new RsqlError("eDBOPEN", "82117", "Database already opened in this task"));
            // Exclusive access has no state, so ADO-style callers see it only through its code and
            // message.
            errorTable.Add(RsqlErrorCode.eEXCLUSIVE, new RsqlError("eEXCLUSIVE", null, "Exclusive access required"));
            // One of many entries with "42000". Across this table that state covers syntax,
            // catalog, database and DDL errors alike, so on its own it says little about the
            // cause.
            errorTable.Add(RsqlErrorCode.eBADCAT, new RsqlError("eBADCAT", "42000",
                "Bad catalog (error trying to read catalog file)"));
            errorTable.Add(RsqlErrorCode.eSQLRESERVED, new RsqlError("eSQLRESERVED", null,
                "Can't use a SQL reserved word as identifier"));
            // "25001" appears only here. eTRNOTACT just below uses "25000", so active and
            // not-active transactions stay apart even by state string.
            errorTable.Add(RsqlErrorCode.eTRACTIVE, new RsqlError("eTRACTIVE", "25001", "Transaction is active"));
            // "25000" is shared with eNOTLOCKED, eNOTFREE, eINVTRID and eSQL_RDONLYFLAG. Its
            // message matches eTFS_NOTRANS, which has no state.
            errorTable.Add(RsqlErrorCode.eTRNOTACT, new RsqlError("eTRNOTACT", "25000", "Transaction not active"));
            // CR11867 - V4.3 - these struct depends are removed because multiple calls to this api is allowed -just start a new tx
            errorTable.Add(RsqlErrorCode.eNOSTART, new RsqlError("eNOSTART", "25005",
                "No rdm_dbStartRead(), rdm_dbStartSnapshot(), or rdm_dbStartUpdate() is active"));
            // "25005" is shared by eNOSTART, eNOSTARTUPDATE, eNOSTARTREAD and eSNAPSHOTNOTACTIVE.
            // Telling an update problem from a read problem needs the key.
            errorTable.Add(RsqlErrorCode.eNOSTARTUPDATE, new RsqlError("eNOSTARTUPDATE", "25005",
                "An update operation was attempted when no rdm_dbStartUpdate() is active"));
            // The third "25005" entry. Its message names three start calls where eNOSTARTUPDATE
            // names one, which is the only text-level difference.
            errorTable.Add(RsqlErrorCode.eNOSTARTREAD, new RsqlError("eNOSTARTREAD", "25005",
                "A read operation was attempted when no rdm_dbStartSnapshot(), rdm_dbStartRead(), or rdm_dbStartUpdate() is active"));
            // Lock-related, and shares "25000" with the transaction-state errors rather than
            // having a state of its own.
            errorTable.Add(RsqlErrorCode.eNOTLOCKED, new RsqlError("eNOTLOCKED", "25000",
                "Attempt to access a table for reading or update without proper locks"));
            // Also "25000". Trying to lock an already locked table and accessing one without locks
            // therefore give the same state string.
            errorTable.Add(RsqlErrorCode.eNOTFREE, new RsqlError("eNOTFREE", "25000",
                "Attempt to lock already locked table"));
            // CR7818 - SQLNET 3.1 - back to old sqlstate as application may check these
            errorTable.Add(RsqlErrorCode.eDUPLICATE, new RsqlError("eDUPLICATE", "40002",
                "Attempt to insert a duplicate value as a unique/primary key"));
            // "40002" is shared by eDUPLICATE, eREFINTEGRITY and eCHECK. One state string covers
            // key, reference and check violations.
            errorTable.Add(RsqlErrorCode.eREFINTEGRITY, new RsqlError("eREFINTEGRITY", "40002", "Integrity constraint violation"));
            // The last of the three "40002" entries. A caller that needs to react to a check
            // clause specifically must compare the code.
            errorTable.Add(RsqlErrorCode.eCHECK, new RsqlError("eCHECK", "40002", "Check clause violation"));
            // Its message nearly matches sDBNOTFOUND, and both have "42000". One is an error and
            // one a status code.
            errorTable.Add(RsqlErrorCode.eNODB, new RsqlError("eNODB", "42000", "Database not found"));
            // "25006" is used only here, while eSNAPSHOTNOTACTIVE below shares "25005" with the
            // no-start errors.
            errorTable.Add(RsqlErrorCode.eSNAPSHOTACTIVE, new RsqlError("eSNAPSHOTACTIVE", "25006", "Snapshot is active"));
            // Grouped by state with the three no-start errors rather than with eSNAPSHOTACTIVE.
            errorTable.Add(RsqlErrorCode.eSNAPSHOTNOTACTIVE, new RsqlError("eSNAPSHOTNOTACTIVE", "25005",
                "Snapshot is not active"));
            // eOPENMODE, eINVOPENMODE and eRDBC_INVOPENMODE all describe an invalid open mode. The
            // first two share "42000", while the ODBC one has "01S00".
            errorTable.Add(RsqlErrorCode.eOPENMODE, new RsqlError("eOPENMODE", "42000", "Invalid db open mode"));
            // PMS-5191 - resolved by giving the final three-digit value to 2-letter state
            errorTable.Add(RsqlErrorCode.eNOTIMPLEMENTED, new RsqlError("eNOTIMPLEMENTED", "HYC00",
                "Function/feature not implemented"));
            // Shares its message with eSQL_FCNARG, but this entry has no state while that one has
            // "21000".
            errorTable.Add(RsqlErrorCode.eINVFCNARG, new RsqlError("eINVFCNARG", null, "Invalid function argument"));
            // "HY009" is used only by this entry. Unlike the neighbouring argument errors, a null
            // argument gets a distinct state.
            errorTable.Add(RsqlErrorCode.eINVNULLARG, new RsqlError("eINVNULLARG", "HY009", "Function argument cannot be NULL"));
            // "HY010" also goes to eSQL_INVSTMT and eRDBC_INVOPNOW. eTFS_FCNSEQ has the same
            // message but no state.
            errorTable.Add(RsqlErrorCode.eINVFCNSEQ, new RsqlError("eINVFCNSEQ", "HY010", "Function sequence error"));
            // CR11874 - V4.3 - out of order errors from my disrupting them in Sql.h
            errorTable.Add(RsqlErrorCode.eINVLITERAL, new RsqlError("eINVLITERAL", "22005",
                "Invalid literal constant specification"));
            // Has no state, while eINVLITERAL just above has "22005". A missing literal and an
            // invalid one are reported differently.
            errorTable.Add(RsqlErrorCode.eMISSINGLITERAL, new RsqlError("eMISSINGLITERAL", null,
                "Syntax error where we expected a literal constant specification"));
            // No state. Only the code marks this circular-table restriction.
            errorTable.Add(RsqlErrorCode.eCIRTABDELETE, new RsqlError("eCIRTABDELETE", null,
                "Cannot delete rows from a circular table"));
            // CR11900 - V4.3 - not save the actual table name in error context
            // this is a common error that deserve to be defined separately as for db < 4
            errorTable.Add(RsqlErrorCode.eNOTNULL, new RsqlError("eNOTNULL", "42000", "Must specify value for column"));
            // File errors in this stretch (I/O, open, space, read, write) carry no state string.
            errorTable.Add(RsqlErrorCode.eFILEIO, new RsqlError("eFILEIO", null, "File I/O error"));
            // eSQL_GENFILE further down has the same message but state "RX005".
            errorTable.Add(RsqlErrorCode.eFILEOPEN, new RsqlError("eFILEOPEN", null, "Unable to open file"));
            errorTable.Add(RsqlErrorCode.eUNOMISMATCH, new RsqlError("eUNOMISMATCH", null, "Unions mismatch "));
            errorTable.Add(RsqlErrorCode.eNOSPACE, new RsqlError("eNOSPACE", null, "Out of disk space"));
            errorTable.Add(RsqlErrorCode.ePRECOMMITTED, new RsqlError("ePRECOMMITTED", null,
                "A precommitted transaction must be committed or rolled back before further operations on this database are allowed"));
            errorTable.Add(RsqlErrorCode.eINVDBNAMESPEC, new RsqlError("eINVDBNAMESPEC", null,
                "Invalid database name specification"));
            errorTable.Add(RsqlErrorCode.eINVTFSSPEC, new RsqlError("eINVTFSSPEC", null, "Invalid TFS specification"));
            errorTable.Add(RsqlErrorCode.eFILEINUSE, new RsqlError("eFILEINUSE", null, "File in use"));
            // Its message refers to a date, while the key name and sTRUNCATE refer to truncation.
            // The message text is stored exactly as written.
            errorTable.Add(RsqlErrorCode.eTRUNCATED, new RsqlError("eTRUNCATED", null, "Date truncated"));
            errorTable.Add(RsqlErrorCode.eBADREAD, new RsqlError("eBADREAD", null, "Error reading from a file"));
            errorTable.Add(RsqlErrorCode.eBADWRITE, new RsqlError("eBADWRITE", null, "Error writing to a file"));
            // "22003" is shared with eSQL_SORTCOST, eSQL_CACHESIZE and eSQL_DEBUGMODE. The range
            // checks on option values report the same state as numeric overflow.
            errorTable.Add(RsqlErrorCode.eRANGE, new RsqlError("eRANGE", "22003", "Numeric value out of range"));
            errorTable.Add(RsqlErrorCode.eINVKEYVALUE, new RsqlError("eINVKEYVALUE", null, "Invalid key/value pair"));
            errorTable.Add(RsqlErrorCode.eINVBCD, new RsqlError("eINVBCD", null, "Invalid BCD value"));
            errorTable.Add(RsqlErrorCode.eINVBOUNDARYVAL, new RsqlError("eINVBOUNDARYVAL", null,
                "Invalid R-tree boundary value"));
            // No state. Its wording overlaps eTFS_DUPUSER, which is a different key with its own
            // message.
            errorTable.Add(RsqlErrorCode.eDUPUSERID, new RsqlError("eDUPUSERID", null, "DBUSERID is already in use"));
            // Read-only database failures use "42000", like many syntax errors. The state alone
            // does not mark them as permission problems.
            errorTable.Add(RsqlErrorCode.eREADONLY, new RsqlError("eREADONLY", "42000",
                "Database is read-only and cannot be updated"));
            errorTable.Add(RsqlErrorCode.eMKDIR, new RsqlError("eMKDIR", null, "Unable to create directory"));
            errorTable.Add(RsqlErrorCode.eRECOVERYFAILED, new RsqlError("eRECOVERYFAILED", null, "Recovery failed"));
            // eNOTFOUND has no state, while sNOTFOUND has "02000". Whether "not found" carries a
            // state depends on which of the two codes was raised.
            errorTable.Add(RsqlErrorCode.eNOTFOUND, new RsqlError("eNOTFOUND", null, "Not found"));
            // Has the same message and state as eDDL_SYNTAX. The first argument (the name) is the
            // only field that tells the two entries apart once returned.
            errorTable.Add(RsqlErrorCode.eSYNTAX, new RsqlError("eSYNTAX", "42000", "Syntax error"));
            // "HY090" is used only by this entry, for bad string or buffer lengths.
            errorTable.Add(RsqlErrorCode.eBADDATALEN, new RsqlError("eBADDATALEN", "HY090", "Invalid string or buffer length"));
            // eSQL_INVROWIDVAL further down has the same message with state "22000", while this
            // one has null.
            errorTable.Add(RsqlErrorCode.eINVROWIDVAL, new RsqlError("eINVROWIDVAL", null, "Invalid rowid value"));
            // CR11871 - V4.3 - more errors out of order (not added to Sql.h)
            errorTable.Add(RsqlErrorCode.eVALUEISLIST, new RsqlError("eVALUEISLIST", null,
                "Attempted to retrieve a single value where the actual value is a list"));
            errorTable.Add(RsqlErrorCode.eINVVARINT, new RsqlError("eINVVARINT", null, "Invalid variable integer value"));
            errorTable.Add(RsqlErrorCode.eDATALOST, new RsqlError("eDATALOST", null,
                "Significant data lost due to truncation"));
            errorTable.Add(RsqlErrorCode.eINVBINLITERAL, new RsqlError("eINVBINLITERAL", null,
                "Invalid binary literal specification"));
            // A type mismatch is filed under "42000". Conversion failures (eINVCONVERT) use
            // "HYC00" instead.
            errorTable.Add(RsqlErrorCode.eTYPEMISMATCH, new RsqlError("eTYPEMISMATCH", "42000", "Data type mismatch"));
            errorTable.Add(RsqlErrorCode.eROWIDRANGE, new RsqlError("eROWIDRANGE", null, "RowId value out of range"));
            // CR11905 - V4.3
            errorTable.Add(RsqlErrorCode.eROWIDMISMATCH, new RsqlError("eROWIDMISMATCH", null,
                "The specified RowId does not match the Primary Key RowId value"));
            // No state. A row limit reached on a table gets only its name and message.
            errorTable.Add(RsqlErrorCode.eROWLIMIT, new RsqlError("eROWLIMIT", null, "Table row limit reached"));
            // PMS-5191 - resolved by giving the final three-digit value to 2-letter state
            errorTable.Add(RsqlErrorCode.eINVCONVERT, new RsqlError("eINVCONVERT", "HYC00", "Invalid data type conversion"));
            // eINVUTF and eINVUNICODE are separate keys with similar meaning and no state.
            errorTable.Add(RsqlErrorCode.eINVUTF, new RsqlError("eINVUTF", null, "Invalid UTF string"));
            errorTable.Add(RsqlErrorCode.eINVOPTION, new RsqlError("eINVOPTION", null, "Invalid option is specified"));
            errorTable.Add(RsqlErrorCode.eINVOPTIONVALUE, new RsqlError("eINVOPTIONVALUE", null, "Invalid option value"));
            errorTable.Add(RsqlErrorCode.eDBNOTCLOSED, new RsqlError("eDBNOTCLOSED", null,
                "Option requires database to be closed"));
            // "22000" is shared with eINVARGTYPE and many DDL and SQL value errors. It groups
            // broad argument and value problems.
            errorTable.Add(RsqlErrorCode.eINVARG, new RsqlError("eINVARG", "22000", "Invalid argument"));
            errorTable.Add(RsqlErrorCode.eINVARGTYPE, new RsqlError("eINVARGTYPE", "22000", "Invalid argument type"));
            // Shares its message with eINVTRANSID below, but this entry has state "25000" and that
            // one has null.
            errorTable.Add(RsqlErrorCode.eINVTRID, new RsqlError("eINVTRID", "25000", "Invalid transaction id"));
            // "IM001" is shared with eRDBC_NOTCAPABLE. Unsupported function and incapable driver
            // look the same by state.
            errorTable.Add(RsqlErrorCode.eNOTSUPPORTED, new RsqlError("eNOTSUPPORTED", "IM001", "Function not supported"));
            errorTable.Add(RsqlErrorCode.eNOTROOTUPDATETRANS, new RsqlError("eNOTROOTUPDATETRANS", null,
                "You can only precommit the root update transaction"));
            // Escape clause syntax uses "42000". eSQL_ESCAPECHAR, for an invalid escape character,
            // has "22019".
            errorTable.Add(RsqlErrorCode.eESCAPE, new RsqlError("eESCAPE", "42000", "Escape clause syntax error"));
            // "22001" appears only here, so string-too-long is the one entry identifiable by this
            // state.
            errorTable.Add(RsqlErrorCode.eSTRTOOLONG, new RsqlError("eSTRTOOLONG", "22001", "String literal too long"));
            // Same message as eDDL_DBEXISTS, but this entry uses "42000" and that one "3D000".
            errorTable.Add(RsqlErrorCode.eDBEXISTS, new RsqlError("eDBEXISTS", "42000", "Database already exists"));
            errorTable.Add(RsqlErrorCode.eEOD, new RsqlError("eEOD", null, "Insufficient data"));
            errorTable.Add(RsqlErrorCode.eINVID, new RsqlError("eINVID", null, "Invalid 'internals' id"));
            errorTable.Add(RsqlErrorCode.eINVUNICODE, new RsqlError("eINVUNICODE", null, "Invalid Unicode string"));
            // Column-count mismatch for a table has no state. eINSERTVALS, about a similar
            // mismatch in INSERT, has "21S01".
            errorTable.Add(RsqlErrorCode.eCOLCOUNTMISMATCH, new RsqlError("eCOLCOUNTMISMATCH", null,
                "Invalid number column values provided for the table"));
            // The key-level counterpart of the entry above, also without state.
            errorTable.Add(RsqlErrorCode.eKEYCOLCOUNTMISMATCH, new RsqlError("eKEYCOLCOUNTMISMATCH", null,
                "Invalid number column values provided for the key"));
            // Uses "23000", the same state as sDUPLICATE, even though this is a referential error.
            errorTable.Add(RsqlErrorCode.eHASMEMBERS, new RsqlError("eHASMEMBERS", "23000",
                "Referential Integrity error - row is referenced by other rows"));
            // No state. eDEFUNCT below covers a related case under a separate key.
            errorTable.Add(RsqlErrorCode.eDEPRECATED, new RsqlError("eDEPRECATED", null, "This feature is deprecated"));
            errorTable.Add(RsqlErrorCode.eINVTIMEOUT, new RsqlError("eINVTIMEOUT", null, "Invalid timeout value"));
            // CR10607 - Allow legacy API on SQL DBs and visaversa
            errorTable.Add(RsqlErrorCode.eLEGACYAPI, new RsqlError("eLEGACYAPI", null,
                "Call to a legacy API from a database handle not opened in legacy mode"));
            // The mirror of eLEGACYAPI. Both have no state, so only the key shows in which
            // direction the API and handle disagree.
            errorTable.Add(RsqlErrorCode.eLEGACYDB, new RsqlError("eLEGACYDB", null,
                "Call non-legacy API from a database handle opened in legacy mode"));
            // CR13691 - v6 inmemory option must match existing options
            errorTable.Add(RsqlErrorCode.eINMEMMISMATCH, new RsqlError("eINMEMMISMATCH", null,
                "Attempting to open a database that is already open with differing in-memory options"));
            // PCR4142 - wild character and snapshot close message and code are modified
            errorTable.Add(RsqlErrorCode.eBADWILDALL, new RsqlError("eBADWILDALL", "42000",
                "Bad wild all character (must be '%' or '*')"));
            // Both wild-character errors use "42000". The allowed characters appear only in the
            // message text.
            errorTable.Add(RsqlErrorCode.eBADWILDONE, new RsqlError("eBADWILDONE", "42000",
                "Bad wild one character (must be '_', '.', or '?')"));
            // "25S01" is shared with eSQL_TXUNKNOWN. Here it marks a snapshot mode error, not a
            // transaction state.
            errorTable.Add(RsqlErrorCode.eBADSNAPSHOTMODE, new RsqlError("eBADSNAPSHOTMODE", "25S01",
                "Invalid snapshot mode"));

            // ODBC/RSQL.NET/JDBC errors 200-299
            errorTable.Add(RsqlErrorCode.eINVHANDLE, new RsqlError("eINVHANDLE", "02002", "Invalid handle"));
            // "HY004" is shared with eRDBC_BADCTYPE and eRDBC_BADSTYPE. eRDBC_BADSTYPE also has
            // the same message, so only the name separates them.
            errorTable.Add(RsqlErrorCode.eINVSQLTYPE, new RsqlError("eINVSQLTYPE", "HY004", "Invalid SQL data type"));
            // "08003" appears only here. Connection-not-open is distinct from the "08S01" network
            // errors.
            errorTable.Add(RsqlErrorCode.eCONNNOTOPEN, new RsqlError("eCONNNOTOPEN", "08003", "Connection is not open"));
            // "22012" belongs to this entry alone. eNOTANUMBER just below has no state.
            errorTable.Add(RsqlErrorCode.eDIVBY0, new RsqlError("eDIVBY0", "22012", "Division by zero"));
            errorTable.Add(RsqlErrorCode.eNOTANUMBER, new RsqlError("eNOTANUMBER", null, "A calculation returned not a number"));
            // The message talks about encoding even though the key name is generic. Callers get
            // exactly this text.
            errorTable.Add(RsqlErrorCode.eINVALID, new RsqlError("eINVALID", null, "Invalid encoding"));
            // The third "HYT00" entry. Resource unavailability is reported with the same state as
            // timeouts.
            errorTable.Add(RsqlErrorCode.eUNAVAIL, new RsqlError("eUNAVAIL", "HYT00", "Requested resource not available"));

            // Catalog errors 300-399 ---------------------------------------------
            errorTable.Add(RsqlErrorCode.eTABNOTFOUND, new RsqlError("eTABNOTFOUND", "42S02", "Table not declared"));
            // "42S22" is shared with eSQL_NOCOLUMN. The catalog and SQL layers report a missing
            // column with the same state.
            errorTable.Add(RsqlErrorCode.eCOLNOTFOUND, new RsqlError("eCOLNOTFOUND", "42S22", "Column not declared"));
            errorTable.Add(RsqlErrorCode.eNOFILE, new RsqlError("eNOFILE", null, "File does not exist"));
            // "21S01" appears only here. eSQL_SELECTCOLS uses the related "21S02" for SELECT
            // column lists.
            errorTable.Add(RsqlErrorCode.eINSERTVALS, new RsqlError("eINSERTVALS", "21S01",
                "Insert value list does not match column list"));
            // CR11960 - V4.3
            errorTable.Add(RsqlErrorCode.eINVTRIGSTMT, new RsqlError("eINVTRIGSTMT", "0W000",
                "Prohibited statement encountered during trigger execution"));

            // No state. Missing statistics are signalled by key only.
            errorTable.Add(RsqlErrorCode.eNOSTATS, new RsqlError("eNOSTATS", null,
                "No statistics is associated with this database"));
            // Filed under "42000" with the other illegal drop operations in the catalog block.
            errorTable.Add(RsqlErrorCode.eDROPONLYCOL, new RsqlError("eDROPONLYCOL", "42000",
                "Illegal attempt to drop the only column of the table"));

            // ERRORS 500-599 ------------------------------------
            errorTable.Add(RsqlErrorCode.eTFSOPTIONALLOC, new RsqlError("eTFSOPTIONALLOC", null,
                "Option specified can only be specified when allocating a TFS"));
            // The message is stored as written. Callers that display it will show this text
            // unchanged.
            errorTable.Add(RsqlErrorCode.eOPTIONINCOMPAT, new RsqlError("eOPTIONINCOMPAT", null,
                "Invcompatible option values"));
            // No state. The key is the only way to detect an invalid information key value.
            errorTable.Add(RsqlErrorCode.eINVINFOKEY, new RsqlError("eINVINFOKEY", null, "Invalid information key value"));

            // CR11927 - 4.3
            errorTable.Add(RsqlErrorCode.eDBCORRUPTED, new RsqlError("eDBCORRUPTED", "42000",
                "Database corruption"));
            // Like eDROPONLYCOL, an illegal column drop reported with "42000".
            errorTable.Add(RsqlErrorCode.eDROPTRIGCOL, new RsqlError("eDROPTRIGCOL", "42000",
                "Illegal attempt to drop a column referenced by trigger"));
            errorTable.Add(RsqlErrorCode.eBASE_INVDATE, new RsqlError("eBASE_INVDATE", null, "Invalid date value"));
            errorTable.Add(RsqlErrorCode.eBASE_INVTIMEZONE, new RsqlError("eBASE_INVTIMEZONE", null, "Invalid time zone value"));
            errorTable.Add(RsqlErrorCode.eBASE_COMMAND, new RsqlError("eBASE_COMMAND", null, "Command line argument processor error"));
            // The error counterpart of sBASE_QUEUE_CLOSED, with a different message. Which one a
            // caller receives depends on the code raised, not on the queue state.
            errorTable.Add(RsqlErrorCode.eBASE_QUEUE_CLOSED, new RsqlError("eBASE_QUEUE_CLOSED", null,
                "No more messages can be written since the queue is closed"));
            // No state. It is distinct from eDEPRECATED even though the messages are close.
            errorTable.Add(RsqlErrorCode.eDEFUNCT, new RsqlError("eDEFUNCT", null, "Function no longer supported/defunct"));
            errorTable.Add(RsqlErrorCode.eINVTASKID, new RsqlError("eINVTASKID", null, "Invalid task id"));
            errorTable.Add(RsqlErrorCode.eINVDBID, new RsqlError("eINVDBID", null, "Invalid db id"));
            errorTable.Add(RsqlErrorCode.eINVCURSORID, new RsqlError("eINVCURSORID", null, "Invalid cursor id"));
            // Shares its message with eINVTRID but has no state. eNOTRANSID just below covers the
            // case where no id was given at all.
            errorTable.Add(RsqlErrorCode.eINVTRANSID, new RsqlError("eINVTRANSID", null, "Invalid transaction id"));
            errorTable.Add(RsqlErrorCode.eNOTRANSID, new RsqlError("eNOTRANSID", null, "No transaction id specified"));
            errorTable.Add(RsqlErrorCode.eCURSORDB, new RsqlError("eCURSORDB", null,
                "Cursor is associated with a different database"));
            // The id-validation entries in this run (task, db, cursor, transaction, TFS) all have
            // null state strings.
            errorTable.Add(RsqlErrorCode.eINVTFSID, new RsqlError("eINVTFSID", null, "Invalid TFS id"));
            errorTable.Add(RsqlErrorCode.eINVFORUNION, new RsqlError("eINVFORUNION", null,
                "Invalid operation on unioned db"));
            // Key and blob column checks have no state, so callers get only the name and message.
            errorTable.Add(RsqlErrorCode.eNOTKEY, new RsqlError("eNOTKEY", null, "Column is not a key"));
            errorTable.Add(RsqlErrorCode.eNOTBLOB, new RsqlError("eNOTBLOB", null, "Column is not a BLOB or CLOB"));
            errorTable.Add(RsqlErrorCode.eINVLOCKTYPE, new RsqlError("eINVLOCKTYPE", null, "Invalid lock type"));
            errorTable.Add(RsqlErrorCode.eINVKEYID, new RsqlError("eINVKEYID", null, "Invalid key id"));
            errorTable.Add(RsqlErrorCode.eKEYREQD, new RsqlError("eKEYREQD", null, "Key value required"));
            errorTable.Add(RsqlErrorCode.eINVCOLID, new RsqlError("eINVCOLID", null, "Invalid column id"));
            errorTable.Add(RsqlErrorCode.eINVTABID, new RsqlError("eINVTABID", null, "Invalid table id"));
            errorTable.Add(RsqlErrorCode.eINVREFID, new RsqlError("eINVREFID", null,
                "Invalid reference (set) id number"));
            errorTable.Add(RsqlErrorCode.eINVIDENTIFIER, new RsqlError("eINVIDENTIFIER", null, "Invalid id value"));
            errorTable.Add(RsqlErrorCode.eINVCURSOROP, new RsqlError("eINVCURSOROP", null,
                "Invalid operation for this cursor"));
            // The cursor-row deletion entries (row, owner, singleton) are separate keys without
            // state. The message says which object was deleted.
            errorTable.Add(RsqlErrorCode.eDELETED, new RsqlError("eDELETED", null, "The current row has been deleted"));
            errorTable.Add(RsqlErrorCode.eOWNERDELETED, new RsqlError("eOWNERDELETED", null,
                "The owner row for a set cursor has been deleted"));
            errorTable.Add(RsqlErrorCode.eSINGLETONDELETED, new RsqlError("eSINGLETONDELETED", null,
                "The row for a singleton cursor has been deleted"));
            errorTable.Add(RsqlErrorCode.eNOTOWNER, new RsqlError("eNOTOWNER", null,
                "The cursor's rows are not owners of the specified set"));
            errorTable.Add(RsqlErrorCode.eNOTMEMBER, new RsqlError("eNOTMEMBER", null,
                "The cursor's rows are not members of the specified set"));
            errorTable.Add(RsqlErrorCode.eNOTRELATED, new RsqlError("eNOTRELATED", null, "Items are not related"));
            errorTable.Add(RsqlErrorCode.eNOCURRENTROW, new RsqlError("eNOCURRENTROW", null,
                "The cursor is not positioned to a valid row"));
            errorTable.Add(RsqlErrorCode.eNOCURRENTOWNER, new RsqlError("eNOCURRENTOWNER", null, "No current owner row"));
            errorTable.Add(RsqlErrorCode.eNOCURRENTMEMBER, new RsqlError("eNOCURRENTMEMBER", null, "No current member row"));
            errorTable.Add(RsqlErrorCode.eNOTLINKED, new RsqlError("eNOTLINKED", null,
                "The cursor is positioned to a row that is not linked to the specified reference id"));
            // The message names the cursor bounds 'BeforeFirst' and 'AfterLast'. The entry itself
            // holds no state.
            errorTable.Add(RsqlErrorCode.eINVITERATION, new RsqlError("eINVITERATION", null,
                "Invalid attempt to move cursor before 'BeforeFirst' or past 'AfterLast'"));
            errorTable.Add(RsqlErrorCode.eLOSTPOSITION, new RsqlError("eLOSTPOSITION", null,
                "Cursor position was lost and must be reset"));
            errorTable.Add(RsqlErrorCode.eINVCURSORCOL, new RsqlError("eINVCURSORCOL", null,
                "The specified column is not in the table the cursor is associated with"));
            errorTable.Add(RsqlErrorCode.eINVCURSORKEY, new RsqlError("eINVCURSORKEY", null,
                "The specified key is not in the table the cursor is associated with"));
            // eNOTINCURSOR and sNOTINCURSOR are separate keys: one an error, one a status with a
            // message about unlinking.
            errorTable.Add(RsqlErrorCode.eNOTINCURSOR, new RsqlError("eNOTINCURSOR", null, "The row is not in the cursor"));
            errorTable.Add(RsqlErrorCode.eBLOBBADSIZE, new RsqlError("eBLOBBADSIZE", null,
                "Not enough data in the blob to satisfy the read request"));
            errorTable.Add(RsqlErrorCode.eBLOBBADPOSITION, new RsqlError("eBLOBBADPOSITION", null,
                "Invalid blob offset position"));
            // Owner and member relation errors have no state. eHASMEMBERS, the
            // referential-integrity variant, has "23000".
            errorTable.Add(RsqlErrorCode.eHASOWNER, new RsqlError("eHASOWNER", null, "The row references other rows"));
            errorTable.Add(RsqlErrorCode.eISOWNED, new RsqlError("eISOWNED", null, "The member row is already owned"));
            // Same message as sEOS. A caller that compares message text cannot tell whether end of
            // set was a status or an error.
            errorTable.Add(RsqlErrorCode.eEOS, new RsqlError("eEOS", null, "End of set"));
            errorTable.Add(RsqlErrorCode.eISCOMPOUNDKEY, new RsqlError("eISCOMPOUNDKEY", null, "Column is a compound key"));
            errorTable.Add(RsqlErrorCode.eCOMPOUNDKEY, new RsqlError("eCOMPOUNDKEY", null,
                "Column is in a compound key"));
            // Internal consistency errors in this stretch (key, vardata, locks) carry no state
            // string.
            errorTable.Add(RsqlErrorCode.eKEYERR, new RsqlError("eKEYERR", null, "Key inconsistency detected"));
            errorTable.Add(RsqlErrorCode.eKEYSEQ, new RsqlError("eKEYSEQ", null,
                "Field type used out of sequence in d_keynext"));
            errorTable.Add(RsqlErrorCode.eVARDATALEN, new RsqlError("eVARDATALEN", null, "Vardata length inconsistency"));
            errorTable.Add(RsqlErrorCode.eVARDATAPTR, new RsqlError("eVARDATAPTR", null, "Vardata pointer inconsistency"));
            // No state. A lock freed inside a transaction is signalled by this key only.
            errorTable.Add(RsqlErrorCode.eTRFREE, new RsqlError("eTRFREE", null,
                "Attempt to free a lock inside a transaction"));
            errorTable.Add(RsqlErrorCode.eBADLOCKS, new RsqlError("eBADLOCKS", null, "Inconsistent database locks"));
            // eINUPDATE and eININIT are opposite cases, an initialize during an update and an
            // update during an initialize, each with its own key and no state.
            errorTable.Add(RsqlErrorCode.eINUPDATE, new RsqlError("eINUPDATE", null,
                "Initialize not allowed when a rdm_dbStartUpdate() is active"));
            errorTable.Add(RsqlErrorCode.eININIT, new RsqlError("eININIT", null,
                "Updates not allowed when an initialization is in progress"));
            errorTable.Add(RsqlErrorCode.eINVKEYSPEC, new RsqlError("eINVKEYSPEC", null, "Invalid key specification"));
            errorTable.Add(RsqlErrorCode.eREADONLYCURSOR, new RsqlError("eREADONLYCURSOR", null,
                "Cursor is read-only"));
            errorTable.Add(RsqlErrorCode.eSLAVEREADONLY, new RsqlError("eSLAVEREADONLY", null,
                "Attempted to open a slave database in non-readonly mode"));
            // Debugging check entry with no state. Like any other key, it is returned unchanged by
            // GetError.
            errorTable.Add(RsqlErrorCode.eDEBUG, new RsqlError("eDEBUG", null, "Debugging check interrupt"));
            // PMS-5189 - force to return sqlstate 28000 for invalid authorization error
            errorTable.Add(RsqlErrorCode.eINVENCRYPT, new RsqlError("eINVENCRYPT", "28000", "Invalid encryption key"));
            // No state. eINVENCRYPT just above is the one encryption entry with a state.
            errorTable.Add(RsqlErrorCode.eENCRYPTMISMATCH, new RsqlError("eENCRYPTMISMATCH", null,
                "Encryption passcodes do not match"));
            errorTable.Add(RsqlErrorCode.eSETPAGES, new RsqlError("eSETPAGES", null,
                "Error in d_setpages (database open or bad param)"));
            errorTable.Add(RsqlErrorCode.eINVFILE, new RsqlError("eINVFILE", null, "Invalid file type for operation"));
            errorTable.Add(RsqlErrorCode.eREP_INVOP, new RsqlError("eREP_INVOP", null,
                "Invalid operation during replication"));
            // File format read errors (dbd, endian, string, dba) in this run all have null state.
            errorTable.Add(RsqlErrorCode.eDBDREAD, new RsqlError("eDBDREAD", null, "Error reading dbd file"));
            errorTable.Add(RsqlErrorCode.eINVENDIAN, new RsqlError("eINVENDIAN", null, "Invalid endian format"));
            errorTable.Add(RsqlErrorCode.eINVSTRING, new RsqlError("eINVSTRING", null, "Invalid string format"));
            errorTable.Add(RsqlErrorCode.eINVDBA, new RsqlError("eINVDBA", null, "Invalid dba format"));
            // Catalog mismatch has no state. eUNIONCATMISMATCH below is a separate key for unioned
            // databases.
            errorTable.Add(RsqlErrorCode.eCATMISMATCH, new RsqlError("eCATMISMATCH", null,
                "Catalog in memory does not match Catalog on disk"));
            // CR11989 - V4.3
            errorTable.Add(RsqlErrorCode.eSCHEMACHANGE, new RsqlError("eSCHEMACHANGE", null,
                "A schema change was detected and the current operation was not successful"));
            errorTable.Add(RsqlErrorCode.eDBD_NONAMES, new RsqlError("eDBD_NONAMES", null,
                "Incompatible legacy DBD file - does not contain record/field/set name"));
            errorTable.Add(RsqlErrorCode.eNOT_ENCRYPTED, new RsqlError("eNOT_ENCRYPTED", null,
                "The database is not encrypted"));
            errorTable.Add(RsqlErrorCode.eREPLOG_ERROR, new RsqlError("eREPLOG_ERROR", null,
                "Error processing/reading/creating/writing the replication log"));
            errorTable.Add(RsqlErrorCode.eREPLOG_EOF, new RsqlError("eREPLOG_EOF", null, "EOF for replication log file"));
            // No state. The import entries that follow (bad xml, bad data) are also stateless,
            // unlike sIMPROWERROR with "RX002".
            errorTable.Add(RsqlErrorCode.eINVDB, new RsqlError("eINVDB", null, "Invalid database"));
            // An import parse failure reported without state.
            errorTable.Add(RsqlErrorCode.eIMPBADXML, new RsqlError("eIMPBADXML", null, "Bad xml"));
            errorTable.Add(RsqlErrorCode.eIMPBADDATA, new RsqlError("eIMPBADDATA", null, "Bad data"));
            errorTable.Add(RsqlErrorCode.eMULTIPLE_DBS, new RsqlError("eMULTIPLE_DBS", null,
                "Open multiple dbs in one call is not supported by this API, use multiple calls"));
            errorTable.Add(RsqlErrorCode.eUNIONCATMISMATCH, new RsqlError("eUNIONCATMISMATCH", null,
                "Unioned databases do not have compatible Catalog structures"));
            errorTable.Add(RsqlErrorCode.eINCOMPAT, new RsqlError("eINCOMPAT", null, "Incompatible dictionary file"));
            errorTable.Add(RsqlErrorCode.eINVOPFORBLOB, new RsqlError("eINVOPFORBLOB", null,
                "Invalid operation for a BLOB column"));
            // Shares its message with eRDBC_INVOPENMODE, but uses "42000" where that one uses
            // "01S00".
            errorTable.Add(RsqlErrorCode.eINVOPENMODE, new RsqlError("eINVOPENMODE", "42000", "Invalid database open mode"));
            errorTable.Add(RsqlErrorCode.eDBOPENED, new RsqlError("eDBOPENED", null,
                "Operation not completed because database is open"));
            errorTable.Add(RsqlErrorCode.eNOCURRTYPE, new RsqlError("eNOCURRTYPE", null, "No current table type"));
            errorTable.Add(RsqlErrorCode.eTABLEISINREF, new RsqlError("eTABLEISINREF", null,
                "Cannot quick initialize the table because the table is involved in a reference"));
            errorTable.Add(RsqlErrorCode.eNOCOLUMNVALUE, new RsqlError("eNOCOLUMNVALUE", null,
                "No column value was specified, the column do not have a default, and cannot be null"));
            errorTable.Add(RsqlErrorCode.eNULLCOLUMNVALUE, new RsqlError("eNULLCOLUMNVALUE", null,
                "NULL column value was specified, the column cannot be null"));
            // eINVDATEFMT and eINVDATESEP share "22007". eINVTIMEFMT just below has none, so date
            // and time format errors differ by state.
            errorTable.Add(RsqlErrorCode.eINVDATEFMT, new RsqlError("eINVDATEFMT", "22007", "Invalid date format"));
            errorTable.Add(RsqlErrorCode.eINVDATESEP, new RsqlError("eINVDATESEP", "22007", "Invalid date separator"));
            errorTable.Add(RsqlErrorCode.eINVTIMEFMT, new RsqlError("eINVTIMEFMT", null, "Invalid time format"));
            // "RX010" appears only here, for unregistered virtual tables.
            errorTable.Add(RsqlErrorCode.eVTNOTREGISTERED, new RsqlError("eVTNOTREGISTERED", "RX010",
                "Reference to unregistered Virtual Table"));
            // Filed under "42000" even though it concerns transactions. The "25xxx" states used
            // elsewhere for transaction errors do not apply here.
            errorTable.Add(RsqlErrorCode.eMIXEDTRANS, new RsqlError("eMIXEDTRANS", "42000",
                "DDL and DML transactions cannot be mixed"));
            errorTable.Add(RsqlErrorCode.eINVLOCALE, new RsqlError("eINVLOCALE", null, "Invalid collation locale"));
            errorTable.Add(RsqlErrorCode.eLOCALEMISMATCH, new RsqlError("eLOCALEMISMATCH", null,
                "Attempt to open database with incorrect (or no) locale"));
            errorTable.Add(RsqlErrorCode.eNOTRTREE, new RsqlError("eNOTRTREE", null,
                "The key specified is not an rtree index"));
            errorTable.Add(RsqlErrorCode.eISRTREE, new RsqlError("eISRTREE", null,
                "The key specified is an rtree index"));
            // PMS-5193 - set error info for delete table w/ trigger
            errorTable.Add(RsqlErrorCode.eDROPPED, new RsqlError("eDROPPED", null,
                "Attempt to access a cursor based on an item that has been dropped"));
            // The TFS block that starts here mostly has null states. eTFS_INVTYPE and eTFS_DBINUSE
            // are the exceptions.
            errorTable.Add(RsqlErrorCode.eTFS_INVHANDLE, new RsqlError("eTFS_INVHANDLE", null, "Invalid TFS handle"));
            // PMS-5195
            errorTable.Add(RsqlErrorCode.eTFS_INVTYPE, new RsqlError("eTFS_INVTYPE", "42000", "Invalid TFS type"));
            errorTable.Add(RsqlErrorCode.eTFS_NOTINITIALIZED, new RsqlError("eTFS_NOTINITIALIZED", null,
                "The RDM Transaction File Server (TFS) is not initialized"));
            errorTable.Add(RsqlErrorCode.eTFS_DUPUSER, new RsqlError("eTFS_DUPUSER", null, "Duplicate user ID"));
            // Same message as eINVFCNSEQ, but this entry has no state where that one has "HY010".
            errorTable.Add(RsqlErrorCode.eTFS_FCNSEQ, new RsqlError("eTFS_FCNSEQ", null, "Function sequence error"));
            errorTable.Add(RsqlErrorCode.eTFS_ILLEGALMOD, new RsqlError("eTFS_ILLEGALMOD", null,
                "Illegal attempt to modify file(s) on read-only device"));
            errorTable.Add(RsqlErrorCode.eTFS_ILLEGALACCESS, new RsqlError("eTFS_ILLEGALACCESS", null,
                "Illegal attempt to access file(s) on diskless system"));
            // Same message as eINVDBID. Both have no state, so only the name distinguishes a
            // TFS-level id error.
            errorTable.Add(RsqlErrorCode.eTFS_INVDBID, new RsqlError("eTFS_INVDBID", null, "Invalid db id"));
            errorTable.Add(RsqlErrorCode.eTFS_INVUSERID, new RsqlError("eTFS_INVUSERID", null, "Invalid user id"));
            errorTable.Add(RsqlErrorCode.eTFS_INVIDINDEX, new RsqlError("eTFS_INVIDINDEX", null, "Invalid ID index file"));
            errorTable.Add(RsqlErrorCode.eTFS_IDINDEXOFFSET, new RsqlError("eTFS_IDINDEXOFFSET", null,
                "The offset into the pack is greater than the ID Index can handle"));
            errorTable.Add(RsqlErrorCode.eTFS_IDINDEXLENGTH, new RsqlError("eTFS_IDINDEXLENGTH", null,
                "The row, bucket, or index node in the pack is larger than the ID Index can handle"));
            errorTable.Add(RsqlErrorCode.eTFS_DOCROOTUSED, new RsqlError("eTFS_DOCROOTUSED", null,
                "The specified docroot is already in use"));
            errorTable.Add(RsqlErrorCode.eTFS_DOCROOTNOTFOUND, new RsqlError("eTFS_DOCROOTNOTFOUND", null,
                "The specified docroot location is not found"));
            errorTable.Add(RsqlErrorCode.eTFS_DOCROOTINVALID, new RsqlError("eTFS_DOCROOTINVALID", null,
                "The specified docroot location is invalid"));
            // A generic TFS error. It is not used as a fallback anywhere here; the GetError
            // overloads fall back to eSQL_RDMERROR.
            errorTable.Add(RsqlErrorCode.eTFS_GENERROR, new RsqlError("eTFS_GENERROR", null, "Generic TFS error"));
            errorTable.Add(RsqlErrorCode.eTFS_WRITEFAIL, new RsqlError("eTFS_WRITEFAIL", null, "Failed to write to a file"));
            errorTable.Add(RsqlErrorCode.eTFS_INVFILE, new RsqlError("eTFS_INVFILE", null, "File not found in file table"));
            errorTable.Add(RsqlErrorCode.eTFS_IASYNC_ON, new RsqlError("eTFS_IASYNC_ON", null,
                "Internal asynchronous mode is enabled"));
            errorTable.Add(RsqlErrorCode.eTFS_BLOCKED, new RsqlError("eTFS_BLOCKED", null, "Mirroring is blocking transactions"));
            errorTable.Add(RsqlErrorCode.eTFS_INVOPERATION, new RsqlError("eTFS_INVOPERATION", null,
                "Invalid operation for this type of TFS"));
            // Same message as eTRNOTACT, but without that entry's "25000".
            errorTable.Add(RsqlErrorCode.eTFS_NOTRANS, new RsqlError("eTFS_NOTRANS", null, "Transaction not active"));
            errorTable.Add(RsqlErrorCode.eTFS_DBOPEN, new RsqlError("eTFS_DBOPEN", null,
                "Cannot destroy a database that is open by others"));
            // No state for a page that does not exist.
            errorTable.Add(RsqlErrorCode.eTFS_NOPAGE, new RsqlError("eTFS_NOPAGE", null, "Requested page doesn't exist"));
            errorTable.Add(RsqlErrorCode.eTFS_COMMITFAILED, new RsqlError("eTFS_COMMITFAILED", null,
                "Commit failed due to prelog file rename failure"));
            // "3D000" is shared with eDBNOTOPEN and eDDL_DBEXISTS. A database in use, not open,
            // and already existing look alike by state.
            errorTable.Add(RsqlErrorCode.eTFS_DBINUSE, new RsqlError("eTFS_DBINUSE", "3D000", "Database is currently in use"));
            errorTable.Add(RsqlErrorCode.eTFS_INIEDITED, new RsqlError("eTFS_INIEDITED", null,
                "Attempted to edit an INI when it is already being edited"));
            errorTable.Add(RsqlErrorCode.eTFS_ININOTEDITED, new RsqlError("eTFS_ININOTEDITED", null,
                "Attempted to edit an INI that was not held for editing"));
            errorTable.Add(RsqlErrorCode.eTFS_NAMEINUSE, new RsqlError("eTFS_NAMEINUSE", null,
                "Name or port already in use"));
            errorTable.Add(RsqlErrorCode.eTFS_NOMIR, new RsqlError("eTFS_NOMIR", null,
                "Replication/mirroring is not enabled for this TFS library"));
            errorTable.Add(RsqlErrorCode.eTFS_NOSQL, new RsqlError("eTFS_NOSQL", null,
                "SQL is not enabled for this TFS library"));
            errorTable.Add(RsqlErrorCode.eTFS_NOTFS, new RsqlError("eTFS_NOTFS", null,
                "TFS is not enabled for this TFS library"));
            // eTFS_CONNECT has no state, while eTX_CONNECT, which backs CannotConnectError, has
            // "08S01".
            errorTable.Add(RsqlErrorCode.eTFS_CONNECT, new RsqlError("eTFS_CONNECT", null, "Failed to connect to TFS"));
            errorTable.Add(RsqlErrorCode.eTFS_ENCNOTINIT, new RsqlError("eTFS_ENCNOTINIT", null,
                "Encryption subsystem is not initialized on the TFS"));
            // The PSP entries from here on have null state, so platform-layer failures reach
            // callers only through their codes and messages.
            errorTable.Add(RsqlErrorCode.ePSP_FAILURE, new RsqlError("ePSP_FAILURE", null,
                "General failure in the PSP library"));
            errorTable.Add(RsqlErrorCode.ePSP_MUTEX_FAILURE, new RsqlError("ePSP_MUTEX_FAILURE", null,
                "Mutex failure in the PSP library"));
            errorTable.Add(RsqlErrorCode.ePSP_NO_MATCH, new RsqlError("ePSP_NO_MATCH", null,
                "No match found in the PSP library"));
            // Privilege, user and password failures carry no state here. eINVENCRYPT is the entry
            // with "28000".
            errorTable.Add(RsqlErrorCode.ePSP_PRIV, new RsqlError("ePSP_PRIV", null, "Insufficient privilege"));
            errorTable.Add(RsqlErrorCode.ePSP_INVUSER, new RsqlError("ePSP_INVUSER", null, "Invalid user"));
            errorTable.Add(RsqlErrorCode.ePSP_INVPASS, new RsqlError("ePSP_INVPASS", null, "Invalid password"));
            errorTable.Add(RsqlErrorCode.ePSP_NOSOURCE, new RsqlError("ePSP_NOSOURCE", null, "Invalid source"));
            errorTable.Add(RsqlErrorCode.ePSP_NODEST, new RsqlError("ePSP_NODEST", null, "Invalid destination"));
            errorTable.Add(RsqlErrorCode.ePSP_INVUUID, new RsqlError("ePSP_INVUUID", null, "Invalid UUID in the PSP library"));
            errorTable.Add(RsqlErrorCode.ePSP_DEADLOCK, new RsqlError("ePSP_DEADLOCK", null, "Mutex deadlock in the PSP library"));

            // 9200-9299 - DDL Errors ------------------------------------
            errorTable.Add(RsqlErrorCode.eDDL_SYNTAX, new RsqlError("eDDL_SYNTAX", "42000", "Syntax error"));
            // DDL errors starting with "RD" (RD001, RD002) are each used by one entry, so they
            // identify their codes.
            errorTable.Add(RsqlErrorCode.eDDL_CRDBACTIVE, new RsqlError("eDDL_CRDBACTIVE", "RD001",
                "A CREATE/ALTER DATABASE is already active"));
            // "RD002" appears only here.
            errorTable.Add(RsqlErrorCode.eDDL_WRONGDB, new RsqlError("eDDL_WRONGDB", "RD002",
                "Table must be created in the active database"));
            // "42S21" is shared with eDDL_DUPCOLNAME, whose message is nearly the same.
            errorTable.Add(RsqlErrorCode.eDDL_DUPCOLUMN, new RsqlError("eDDL_DUPCOLUMN", "42S21",
                "Column with same name already declared in table"));
            errorTable.Add(RsqlErrorCode.eDDL_NOTWITHDOMAIN, new RsqlError("eDDL_NOTWITHDOMAIN", "42000",
                "Not allowed with columns declared with domain"));
            errorTable.Add(RsqlErrorCode.eDDL_DOMNOTFOUND, new RsqlError("eDDL_DOMNOTFOUND", "42000", "Domain not declared"));
            errorTable.Add(RsqlErrorCode.eDDL_BADDATATYPE, new RsqlError("eDDL_BADDATATYPE", "42000", "Invalid data type"));
            // "42S01" appears only here, for a duplicate table name.
            errorTable.Add(RsqlErrorCode.eDDL_DUPTABNAME, new RsqlError("eDDL_DUPTABNAME", "42S01", "Duplicate table name"));
            // The second "42S21" entry. Duplicate column errors map to one state from two keys.
            errorTable.Add(RsqlErrorCode.eDDL_DUPCOLNAME, new RsqlError("eDDL_DUPCOLNAME", "42S21", "Duplicate column name"));
            // Key-matching DDL errors use "42000", while eDDL_NOPRIKEY just below uses "42S12".
            errorTable.Add(RsqlErrorCode.eDDL_FKMISMATCH, new RsqlError("eDDL_FKMISMATCH", "42000",
                "Foreign/primary key columns do not match"));
            errorTable.Add(RsqlErrorCode.eDDL_REFNULL, new RsqlError("eDDL_REFNULL", "42000",
                "A referenced key must have at least one NOT NULL column"));
            errorTable.Add(RsqlErrorCode.eDDL_NOPRIKEY, new RsqlError("eDDL_NOPRIKEY", "42S12",
                "Referenced table does not have referenced primary key"));
            errorTable.Add(RsqlErrorCode.eDDL_DEFAUTO, new RsqlError("eDDL_DEFAUTO", "42000",
                "DEFAULT AUTO is not allowed (only with guid/rowid type)"));
            errorTable.Add(RsqlErrorCode.eDDL_DEFCURRENT, new RsqlError("eDDL_DEFCURRENT", "42000",
                "DEFAULT CURRENT is not allowed (only with date/time types)"));
            // The DDL length and precision errors (BADVARPREC, VARCHARLEN, BINLEN, MAXROWSVALUE)
            // use "22000", the same state as runtime argument errors.
            errorTable.Add(RsqlErrorCode.eDDL_BADVARPREC, new RsqlError("eDDL_BADVARPREC", "22000",
                "Invalid variable length column precision. Must be > 0"));
            errorTable.Add(RsqlErrorCode.eDDL_VARCHARLEN, new RsqlError("eDDL_VARCHARLEN", "22000",
                "Must specify '(length)' with variable size columns"));
            errorTable.Add(RsqlErrorCode.eDDL_BINLEN, new RsqlError("eDDL_BINLEN", "22000",
                "Must specify '(length)' with binary columns"));
            errorTable.Add(RsqlErrorCode.eDDL_NOMAXROWS, new RsqlError("eDDL_NOMAXROWS", "42000",
                "Must specify 'MAXROWS=value' with circular tables"));
            // The limit is stated only in the message. Nothing in this table enforces it.
            errorTable.Add(RsqlErrorCode.eDDL_MAXROWSVALUE, new RsqlError("eDDL_MAXROWSVALUE", "22000",
                "MAXROWS value must be >0"));
            errorTable.Add(RsqlErrorCode.eDDL_CONSTRNAME, new RsqlError("eDDL_CONSTRNAME", "42000",
                "Constraint name used more than once"));
            errorTable.Add(RsqlErrorCode.eDDL_NULLCONFLICT, new RsqlError("eDDL_NULLCONFLICT", "42000",
                "NOT NULL constraint specified for a column that has NULL values or a NULL default value"));
            errorTable.Add(RsqlErrorCode.eDDL_DROPCOLUMN, new RsqlError("eDDL_DROPCOLUMN", "0A000",
                "Cannot DROP COLUMN: column is used in constraint--drop constraint first"));
            errorTable.Add(RsqlErrorCode.eDDL_DROPNOTNULL, new RsqlError("eDDL_DROPNOTNULL", "0A000",
                "Cannot DROP NOT NULL: column is not defined as NOT NULL"));
            errorTable.Add(RsqlErrorCode.eDDL_ALTERCHECK, new RsqlError("eDDL_ALTERCHECK", "0A000",
                "CHECK constraint not allowed in ALTER COLUMN"));
            errorTable.Add(RsqlErrorCode.eDDL_CONSTRNOTFOUND, new RsqlError("eDDL_CONSTRNOTFOUND", "42000",
                "Constraint not found"));
            errorTable.Add(RsqlErrorCode.eDDL_NOREFDTABLE, new RsqlError("eDDL_NOREFDTABLE", "42S02",
                "Referenced table not found"));
            errorTable.Add(RsqlErrorCode.eDDL_COLDOMCONSTR, new RsqlError("eDDL_COLDOMCONSTR", "42000",
                "Column constraint defined in domain"));
            errorTable.Add(RsqlErrorCode.eDDL_DROPREFDKEY, new RsqlError("eDDL_DROPREFDKEY", "0A000",
                "Cannot drop a referenced unique/primary key"));
            errorTable.Add(RsqlErrorCode.eDDL_FKCOLINFK, new RsqlError("eDDL_FKCOLINFK", "0A000",
                "A column can only be used in one foreign key"));
            errorTable.Add(RsqlErrorCode.eDDL_ALTERTYPE, new RsqlError("eDDL_ALTERTYPE", "0A000",
                "Cannot change column to specified data type"));
            errorTable.Add(RsqlErrorCode.eDDL_NEEDTABLE, new RsqlError("eDDL_NEEDTABLE", "42000",
                "Table name must be specified"));
            errorTable.Add(RsqlErrorCode.eDDL_DROPTABLE, new RsqlError("eDDL_DROPTABLE", "0A000",
                "Cannot drop table referenced by a foreign key"));
            errorTable.Add(RsqlErrorCode.eDDL_DROPFKCOL, new RsqlError("eDDL_DROPFKCOL", "0A000",
                "Cannot drop a foreign key on a column used in a key--drop key first"));
            errorTable.Add(RsqlErrorCode.eDDL_DROPDOMAIN, new RsqlError("eDDL_DROPDOMAIN", "0A000",
                "Cannot drop a domain that is being used by a column"));
            errorTable.Add(RsqlErrorCode.eDDL_DOMAINCHECK, new RsqlError("eDDL_DOMAINCHECK", "0A000",
                "Cannot specify a CHECK clause for a column declared as domain type"));
            // Same message as eDBEXISTS, but with "3D000" instead of "42000".
            errorTable.Add(RsqlErrorCode.eDDL_DBEXISTS, new RsqlError("eDDL_DBEXISTS", "3D000", "Database already exists"));
            errorTable.Add(RsqlErrorCode.eDDL_CONDEXPR, new RsqlError("eDDL_CONDEXPR", "42000",
                "Invalid conditional expression spec"));
            errorTable.Add(RsqlErrorCode.eDDL_DISPLAY, new RsqlError("eDDL_DISPLAY", "42000", "Invalid DISPLAY clause spec"));
            errorTable.Add(RsqlErrorCode.eDDL_COLTYPE, new RsqlError("eDDL_COLTYPE", "42000",
                "Column declarations must begin with name followed by type"));
            errorTable.Add(RsqlErrorCode.eDDL_COLDECL, new RsqlError("eDDL_COLDECL", "42000", "Invalid column declaration spec"));
            errorTable.Add(RsqlErrorCode.eDDL_COLCONSTRAINT, new RsqlError("eDDL_COLCONSTRAINT", "42000",
                "Invalid column constraint spec"));
            errorTable.Add(RsqlErrorCode.eDDL_TABCONSTRAINT, new RsqlError("eDDL_TABCONSTRAINT", "42000",
                "Invalid table constraint spec"));
            errorTable.Add(RsqlErrorCode.eDDL_INDEXMETHOD, new RsqlError("eDDL_INDEXMETHOD", "42000",
                "Invalid USING index method"));
            errorTable.Add(RsqlErrorCode.eDDL_ORDERBY, new RsqlError("eDDL_ORDERBY", "42000", "Invalid ORDER BY spec"));
            errorTable.Add(RsqlErrorCode.eDDL_ONACTION, new RsqlError("eDDL_ONACTION", "42000",
                "Invalid ON UPDATE/DELETE action spec"));
            errorTable.Add(RsqlErrorCode.eDDL_KEYSPEC, new RsqlError("eDDL_KEYSPEC", "42000", "Invalid key spec"));
            errorTable.Add(RsqlErrorCode.eDDL_FORKEYSPEC, new RsqlError("eDDL_FORKEYSPEC", "42000",
                "Invalid foreign key/references spec"));
            // "DDL errors were found" uses "42000" like the specific DDL errors it may summarize.
            errorTable.Add(RsqlErrorCode.eDDL_ERRORS, new RsqlError("eDDL_ERRORS", "42000", "DDL errors were found"));
            errorTable.Add(RsqlErrorCode.eDDL_ALTERCOL, new RsqlError("eDDL_ALTERCOL", "42000", "Invalid ALTER COLUMN spec"));
            errorTable.Add(RsqlErrorCode.eDDL_NOARRAYS, new RsqlError("eDDL_NOARRAYS", "0A000",
                "Arrays are not allowed with this data type"));
            errorTable.Add(RsqlErrorCode.eDDL_NOBLOBS, new RsqlError("eDDL_NOBLOBS", "0A000",
                "Blobs not allowed in virtual tables"));
            errorTable.Add(RsqlErrorCode.eDDL_ALTERACT, new RsqlError("eDDL_ALTERACT", "42000", "Invalid ALTER action spec"));
            errorTable.Add(RsqlErrorCode.eDDL_HASPRIKEY, new RsqlError("eDDL_HASPRIKEY", "42000",
                "Table already has a primary key defined"));
            errorTable.Add(RsqlErrorCode.eDDL_NOLOBKEYS, new RsqlError("eDDL_NOLOBKEYS", "0A000",
                "Large object columns cannot be keyed"));
            errorTable.Add(RsqlErrorCode.eDDL_NODBNAME, new RsqlError("eDDL_NODBNAME", "42000",
                "Default database name not provided"));
            errorTable.Add(RsqlErrorCode.eDDL_INVDEF, new RsqlError("eDDL_INVDEF", "42000",
                "Invalid default specification for the type"));
            errorTable.Add(RsqlErrorCode.eDDL_NOHASHORDER, new RsqlError("eDDL_NOHASHORDER", "0A000",
                "Column orders are not allowed on a hash index"));
            errorTable.Add(RsqlErrorCode.eDDL_BADRTREECOLS, new RsqlError("eDDL_BADRTREECOLS", "0A000",
                "Only one array column allowed for a R-tree index"));
            errorTable.Add(RsqlErrorCode.eDDL_BADRTREELEN, new RsqlError("eDDL_BADRTREELEN", "0A000",
                "The array size for an R-tree index must be 2, 4, or 6"));
            errorTable.Add(RsqlErrorCode.eDDL_NONUNIQUEHASH, new RsqlError("eDDL_NONUNIQUEHASH", "42000",
                "Hash index must be unique"));
            errorTable.Add(RsqlErrorCode.eDDL_TABREFFEDINPL, new RsqlError("eDDL_TABREFFEDINPL", "0A000",
                "Cannot drop a table referenced in a procedure or trigger on another table"));
            errorTable.Add(RsqlErrorCode.eDDL_COLWITHDEFVAL, new RsqlError("eDDL_COLWITHDEFVAL", "42000",
                "Cannot add a column with the default value to a table that has rows"));
            errorTable.Add(RsqlErrorCode.eDDL_INVCHGFORKEY, new RsqlError("eDDL_INVCHGFORKEY", "42000",
                "Cannot change a foreign key constaint when the key columns have non-null values"));
            // A catch-all DDL code with "0A000", the state the file's own comment gives to
            // unsupported features.
            errorTable.Add(RsqlErrorCode.eDDL_TBD, new RsqlError("eDDL_TBD", "0A000", "DDL TBD code (last DDL error code)"));

            // 9700-9799 - SQL Errors ------------------------------------
            errorTable.Add(RsqlErrorCode.eSQL_SQLERROR, new RsqlError("eSQL_SQLERROR", "RX999", "Internal SQL error"));
            // "3C000" appears only here, for duplicate cursor names.
            errorTable.Add(RsqlErrorCode.eSQL_DUPCURSOR, new RsqlError("eSQL_DUPCURSOR", "3C000",
                "Duplicate cursor name"));
            // Same message as eFILEOPEN, but "RX005" where that one has null. Which state a caller
            // sees depends on which layer raised the code.
            errorTable.Add(RsqlErrorCode.eSQL_GENFILE, new RsqlError("eSQL_GENFILE", "RX005", "Unable to open file"));
            errorTable.Add(RsqlErrorCode.eSQL_BADFORMAT, new RsqlError("eSQL_BADFORMAT", "22000",
                "Bad formatting specification"));
            errorTable.Add(RsqlErrorCode.eSQL_COLNUMBER, new RsqlError("eSQL_COLNUMBER", "07009",
                "Invalid descriptor index (column number)"));
            // "07009" is shared by the column-number and parameter-number errors and by
            // eRDBC_INVDESCIDX. The message says which index was wrong.
            errorTable.Add(RsqlErrorCode.eSQL_PARNUMBER, new RsqlError("eSQL_PARNUMBER", "07009",
                "Invalid descriptor index (parameter number)"));
            // Every GetError overload falls back to this entry for codes that are not found.
            // Removing it would make those calls return null. Its "RX999" is shared with
            // eSQL_SQLERROR and eSQL_SYSTEM.
            errorTable.Add(RsqlErrorCode.eSQL_RDMERROR, new RsqlError("eSQL_RDMERROR", "RX999", "RDM runtime error"));
            errorTable.Add(RsqlErrorCode.eSQL_SELECTCOLS, new RsqlError("eSQL_SELECTCOLS", "21S02",
                "SELECT result columns do not match column list"));
            // Shares "42S22" with eCOLNOTFOUND.
            errorTable.Add(RsqlErrorCode.eSQL_NOCOLUMN, new RsqlError("eSQL_NOCOLUMN", "42S22", "Column not found"));
            errorTable.Add(RsqlErrorCode.eSQL_NUMPAR, new RsqlError("eSQL_NUMPAR", "21000",
                "Insufficient number of parameters specified"));
            // The fetch-related HY1xx states here (HY106, HY107, HY109, HY110) are each used once,
            // so they identify their codes.
            errorTable.Add(RsqlErrorCode.eSQL_FETCHTYPE, new RsqlError("eSQL_FETCHTYPE", "HY106", "Fetch type out of range"));
            errorTable.Add(RsqlErrorCode.eSQL_ROWVALUE, new RsqlError("eSQL_ROWVALUE", "HY107", "Row value out of range"));
            errorTable.Add(RsqlErrorCode.eSQL_CURPOS, new RsqlError("eSQL_CURPOS", "HY109", "Invalid cursor position"));
            errorTable.Add(RsqlErrorCode.eSQL_NOSETATTR, new RsqlError("eSQL_NOSETATTR", "HY110",
                "Attribute cannot be set now"));
            // "24000" is shared with eSQL_NOTSELECT just below. Both concern cursor state.
            errorTable.Add(RsqlErrorCode.eSQL_CURSTATE, new RsqlError("eSQL_CURSTATE", "24000", "Invalid cursor state"));
            // The second "24000" entry.
            errorTable.Add(RsqlErrorCode.eSQL_NOTSELECT, new RsqlError("eSQL_NOTSELECT", "24000",
                "Current/cursor's statement is not SELECT"));
            errorTable.Add(RsqlErrorCode.eSQL_ESCAPECHAR, new RsqlError("eSQL_ESCAPECHAR", "22019",
                "Invalid escape character"));
            errorTable.Add(RsqlErrorCode.eSQL_INVSTATE, new RsqlError("eSQL_INVSTATE", "RX006", "Invalid statement state"));
            errorTable.Add(RsqlErrorCode.eSQL_WHERECALCS, new RsqlError("eSQL_WHERECALCS", "42000",
                "Aggregate functions not allowed in WHERE"));
            errorTable.Add(RsqlErrorCode.eSQL_INVPARAM, new RsqlError("eSQL_INVPARAM", "42000",
                "Invalid use of parameter marker"));
            errorTable.Add(RsqlErrorCode.eSQL_DUPPROC, new RsqlError("eSQL_DUPPROC", "42000",
                "Duplicate stored procedure name"));
            // "RX042" is also used by eSQL_PROCEXISTS and eSQL_TRIGEXISTS. A missing procedure and
            // an existing name share a state.
            errorTable.Add(RsqlErrorCode.eSQL_NOPROC, new RsqlError("eSQL_NOPROC", "RX042",
                "Stored procedure/function not found"));
            errorTable.Add(RsqlErrorCode.eSQL_NUMARGS, new RsqlError("eSQL_NUMARGS", "21000",
                "Invalid number of arguments specified"));
            errorTable.Add(RsqlErrorCode.eSQL_BADOUTERJOIN, new RsqlError("eSQL_BADOUTERJOIN", "RX007",
                "No access path between outer joined tables"));
            // "08002" appears only here, for a connection already in use.
            errorTable.Add(RsqlErrorCode.eSQL_HDBCINUSE, new RsqlError("eSQL_HDBCINUSE", "08002",
                "Connection already in use"));
            errorTable.Add(RsqlErrorCode.eSQL_UDF, new RsqlError("eSQL_UDF", "38000", "User-defined function error"));
            errorTable.Add(RsqlErrorCode.eSQL_NORETURNVAL, new RsqlError("eSQL_NORETURNVAL", "2F005",
                "No result value returned from function"));
            errorTable.Add(RsqlErrorCode.eSQL_UDFDEFN, new RsqlError("eSQL_UDFDEFN", "RX011",
                "UDFLOADTABLE entry definition error"));
            errorTable.Add(RsqlErrorCode.eSQL_UDFARG, new RsqlError("eSQL_UDFARG", "22023", "Invalid function argument type"));
            errorTable.Add(RsqlErrorCode.eSQL_UDFNOARGS, new RsqlError("eSQL_UDFNOARGS", "21000",
                "Incorrect number of function arguments"));
            errorTable.Add(RsqlErrorCode.eSQL_INSERTCOLREF, new RsqlError("eSQL_INSERTCOLREF", "42000",
                "Invalid column reference in INSERT expression"));
            errorTable.Add(RsqlErrorCode.eSQL_DUPJOINCOL, new RsqlError("eSQL_DUPJOINCOL", "42000",
                "Duplicate join column"));
            errorTable.Add(RsqlErrorCode.eSQL_NOJOINCOLMATCH, new RsqlError("eSQL_NOJOINCOLMATCH", "42000",
                "No matching join columns"));
            errorTable.Add(RsqlErrorCode.eSQL_SORTCOLREF, new RsqlError("eSQL_SORTCOLREF", "42000",
                "Invalid order/group by column reference"));
            // "21000" covers several argument-count and row-count errors. eINVFCNARG has this
            // entry's message without any state.
            errorTable.Add(RsqlErrorCode.eSQL_FCNARG, new RsqlError("eSQL_FCNARG", "21000", "Invalid function argument"));
            errorTable.Add(RsqlErrorCode.eSQL_NUMFCNARGS, new RsqlError("eSQL_NUMFCNARGS", "21000",
                "Invalid number of specified function arguments"));
            // The second "HY010" entry, after eINVFCNSEQ.
            errorTable.Add(RsqlErrorCode.eSQL_INVSTMT, new RsqlError("eSQL_INVSTMT", "HY010", "Invalid statement type"));
            errorTable.Add(RsqlErrorCode.eSQL_CANCELLED, new RsqlError("eSQL_CANCELLED", "HY008",
                "Statement execution cancelled by user"));
            errorTable.Add(RsqlErrorCode.eSQL_GROUPBYAGGFN, new RsqlError("eSQL_GROUPBYAGGFN", "42000",
                "Aggregate functions not allowed in GROUP BY"));
            // Shares "25S01" with eBADSNAPSHOTMODE.
            errorTable.Add(RsqlErrorCode.eSQL_TXUNKNOWN, new RsqlError("eSQL_TXUNKNOWN", "25S01",
                "Transaction state unknown"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTPREPARED, new RsqlError("eSQL_NOTPREPARED", "HY007",
                "Associated statement is not prepared"));
            errorTable.Add(RsqlErrorCode.eSQL_INVTXTYPE, new RsqlError("eSQL_INVTXTYPE", "HY012",
                "Invalid transaction operation code"));
            errorTable.Add(RsqlErrorCode.eSQL_PARMTYPE, new RsqlError("eSQL_PARMTYPE", "HY105", "Invalid parameter type"));
            // The third "HYT00" entry. Its message says "expired" where sTIMEOUT's says "timed
            // out".
            errorTable.Add(RsqlErrorCode.eSQL_TIMEOUT, new RsqlError("eSQL_TIMEOUT", "HYT00", "Timeout expired"));
            errorTable.Add(RsqlErrorCode.eSQL_IEF, new RsqlError("eSQL_IEF", "RX012", "Import/export error"));
            // "08S01" is shared with eSQL_COMERROR, eTX_CONNECT and eTX_HOSTNAME. All
            // communication failures look the same by state.
            errorTable.Add(RsqlErrorCode.eSQL_REMOTEERROR, new RsqlError("eSQL_REMOTEERROR", "08S01", "JNI/ADO.Net system error"));
            // Another "08S01" entry. Only the key separates an RPC error from a connect failure.
            errorTable.Add(RsqlErrorCode.eSQL_COMERROR, new RsqlError("eSQL_COMERROR", "08S01", "RPC communication error"));
            errorTable.Add(RsqlErrorCode.eSQL_LOCKSACTIVE, new RsqlError("eSQL_LOCKSACTIVE", "RX014",
                "Operation not allowed due to active read locks"));
            errorTable.Add(RsqlErrorCode.eSQL_MULTIDBTRANS, new RsqlError("eSQL_MULTIDBTRANS", "RX015",
                "Multiple database transactions are not allowed"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTUPDATEABLE, new RsqlError("eSQL_NOTUPDATEABLE", "0U000",
                "SELECT or column is not updateable"));
            errorTable.Add(RsqlErrorCode.eSQL_BLOBEXPR, new RsqlError("eSQL_BLOBEXPR", "RX016",
                "Blobs cannot be referenced in expressions"));
            errorTable.Add(RsqlErrorCode.eSQL_DATAATEXEC, new RsqlError("eSQL_DATAATEXEC", "RX017",
                "Data-at-exec params only allowed with INSERT VALUES/UPDATE"));
            errorTable.Add(RsqlErrorCode.eSQL_BLOBPARSONLY, new RsqlError("eSQL_BLOBPARSONLY", "RX018",
                "Data-at-exec params only allowed for blob (long var...) columns"));
            errorTable.Add(RsqlErrorCode.eSQL_BADBLOBPAR, new RsqlError("eSQL_BADBLOBPAR", "RX019",
                "Data-at-exec param type not compatible with blob (long var...) column"));
            errorTable.Add(RsqlErrorCode.eSQL_LOCKMODE, new RsqlError("eSQL_LOCKMODE", "RX023", "Illegal locking mode"));
            errorTable.Add(RsqlErrorCode.eSQL_NOUPDCOLS, new RsqlError("eSQL_NOUPDCOLS", "42000",
                "No columns have been updated"));
            errorTable.Add(RsqlErrorCode.eSQL_AUTOCOMMIT, new RsqlError("eSQL_AUTOCOMMIT", "RX024",
                "Operation not allowed when autocommit is enabled"));
            errorTable.Add(RsqlErrorCode.eSQL_CURSORTABLE, new RsqlError("eSQL_CURSORTABLE", "0T000",
                "Positioned UPDATE/DELETE table does not match cursor's"));
            errorTable.Add(RsqlErrorCode.eSQL_RDONLYFLAG, new RsqlError("eSQL_RDONLYFLAG", "25000",
                "Inconsistent read-only transaction commit/rollback/end call"));
            errorTable.Add(RsqlErrorCode.eSQL_TABLEREF, new RsqlError("eSQL_TABLEREF", "42000",
                "Duplicate table reference in FROM clause"));
            errorTable.Add(RsqlErrorCode.eSQL_NESTEDAGGS, new RsqlError("eSQL_NESTEDAGGS", "42000",
                "Cannot call an aggregate function within an aggregate function"));
            // "2200G" is shared with eSQL_RETURNTYPE and eSQL_FETCHVARDATATYPE for type
            // compatibility errors.
            errorTable.Add(RsqlErrorCode.eSQL_CHARREQD, new RsqlError("eSQL_CHARREQD", "2200G", "CHAR type is required"));
            errorTable.Add(RsqlErrorCode.eSQL_CONNECT, new RsqlError("eSQL_CONNECT", "08001", "Unable to connect"));
            errorTable.Add(RsqlErrorCode.eSQL_UNIONOPEN, new RsqlError("eSQL_UNIONOPEN", "RX026",
                "Database union open invalid when other database is open"));
            errorTable.Add(RsqlErrorCode.eSQL_NOBLOBSORT, new RsqlError("eSQL_NOBLOBSORT", "42000",
                "Sorting on a blob column is not allowed"));
            errorTable.Add(RsqlErrorCode.eSQL_NOBLOBGROUP, new RsqlError("eSQL_NOBLOBGROUP", "42000",
                "Blob columns cannot be referenced in a SELECT with GROUP BY"));
            errorTable.Add(RsqlErrorCode.eSQL_DIFFCONNS, new RsqlError("eSQL_DIFFCONNS", "RX027",
                "Statements from different connections"));
            errorTable.Add(RsqlErrorCode.eSQL_OUTERJOIN, new RsqlError("eSQL_OUTERJOIN", "RX028",
                "Unable to process outer join specification"));
            errorTable.Add(RsqlErrorCode.eSQL_NOWHEREBLOB, new RsqlError("eSQL_NOWHEREBLOB", "42000",
                "Blob columns cannot be used in WHERE clause of a SELECT with ORDER BY"));
            errorTable.Add(RsqlErrorCode.eSQL_NAMEDPARAM, new RsqlError("eSQL_NAMEDPARAM", "RX032",
                "Named parameter not found"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTINUDF, new RsqlError("eSQL_NOTINUDF", "RX033",
                "Function cannot be called from a UDF"));
            errorTable.Add(RsqlErrorCode.eSQL_GROUPRESULT, new RsqlError("eSQL_GROUPRESULT", "42000",
                "Result column must have aggregate function call"));
            // "34000" appears only here.
            errorTable.Add(RsqlErrorCode.eSQL_INVCURSOR, new RsqlError("eSQL_INVCURSOR", "34000",
                "Invalid cursor name"));
            errorTable.Add(RsqlErrorCode.eSQL_CURSORTAB, new RsqlError("eSQL_CURSORTAB", "0T000",
                "Target table does not match cursor specification"));
            errorTable.Add(RsqlErrorCode.eSQL_FORUPDCOL, new RsqlError("eSQL_FORUPDCOL", "42000",
                "FOR UPDATE column not in SELECT list"));
            errorTable.Add(RsqlErrorCode.eSQL_INVPROC, new RsqlError("eSQL_INVPROC", "RX036",
                "Stored procedure has an invalid version"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTUDFAGG, new RsqlError("eSQL_NOTUDFAGG", "42000",
                "DISTINCT can only be specified with aggregate UDF"));
            errorTable.Add(RsqlErrorCode.eSQL_INVFILETYPE, new RsqlError("eSQL_INVFILETYPE", "RX037",
                "Invalid import/export file type"));
            // Has the same message as eINVROWIDVAL, but "22000" where that one has null.
            errorTable.Add(RsqlErrorCode.eSQL_INVROWIDVAL, new RsqlError("eSQL_INVROWIDVAL", "22000",
                "Invalid rowid value"));
            errorTable.Add(RsqlErrorCode.eSQL_NOINSERTID, new RsqlError("eSQL_NOINSERTID", "RX038",
                "No last_insert_id is available"));
            errorTable.Add(RsqlErrorCode.eSQL_INVSELECT, new RsqlError("eSQL_INVSELECT", "42000",
                "SELECT cannot have ORDER/GROUP BY clause"));
            errorTable.Add(RsqlErrorCode.eSQL_UPDROWIDPK, new RsqlError("eSQL_UPDROWIDPK", "42000",
                "UPDATE of rowid primary key column is not allowed"));
            errorTable.Add(RsqlErrorCode.eSQL_GROUPBYPARMS, new RsqlError("eSQL_GROUPBYPARMS", "42000",
                "GROUP BY column expressions cannot have parameter markers"));
            errorTable.Add(RsqlErrorCode.eSQL_INVARMISMATCH, new RsqlError("eSQL_INVARMISMATCH", "42000",
                "Variant argument value in INVAR aggregate function"));
            // The accepted range is given only in the message. This table checks nothing.
            errorTable.Add(RsqlErrorCode.eSQL_SORTCOST, new RsqlError("eSQL_SORTCOST", "22003",
                "Sort cost factor must be > 0.0 and < 1.0"));
            // Shares "22003" with eRANGE. An out-of-range option value reports the same state as
            // numeric overflow.
            errorTable.Add(RsqlErrorCode.eSQL_CACHESIZE, new RsqlError("eSQL_CACHESIZE", "22003",
                "Cache size setting must be >= 100"));
            // The allowed values are listed in the message only.
            errorTable.Add(RsqlErrorCode.eSQL_DEBUGMODE, new RsqlError("eSQL_DEBUGMODE", "22003",
                "Valid debug mode values are 0,1,2,3"));
            // "HY104" appears only here.
            errorTable.Add(RsqlErrorCode.eSQL_BADSCALE, new RsqlError("eSQL_BADSCALE", "HY104",
                "Invalid DECIMAL scale. Must be >= 0 and <= prec"));
            errorTable.Add(RsqlErrorCode.eSQL_TOOMANYROWS, new RsqlError("eSQL_TOOMANYROWS", "21000",
                "Subquery returns more than 1 row"));
            // CR11882 - V4.3 - retired error code eSQL_INVNAMEPART
            errorTable.Add(RsqlErrorCode.eSQL_AMBIGUOUSCOLREF, new RsqlError("eSQL_AMBIGUOUSCOLREF", "42000",
                "Column with this name declared in more than one of the referenced tables"));
            errorTable.Add(RsqlErrorCode.eSQL_NOHIDDENCOLS, new RsqlError("eSQL_NOHIDDENCOLS", "42000",
                "Hidden columns not allowed in this context"));
            // CR11922 - V4.3
            // 42000 means syntax error with no sqlstate assigned...reuse it
            errorTable.Add(RsqlErrorCode.eSQL_ROWNUMBER, new RsqlError("eSQL_ROWNUMBER", "42000",
                "ROWNUMBER() can only be used with a SELECT statement"));
            // Many stored-procedure parsing errors from here on reuse "42000", which the file's
            // own comment describes as reused for syntax errors.
            errorTable.Add(RsqlErrorCode.eSQL_LABELMISMATCH, new RsqlError("eSQL_LABELMISMATCH", "42000",
                "END label missing or doesn't match block label"));
            errorTable.Add(RsqlErrorCode.eSQL_UNDECLAREDVARREF, new RsqlError("eSQL_UNDECLAREDVARREF", "42000",
                "Reference to undeclared variable"));
            errorTable.Add(RsqlErrorCode.eSQL_NOAGGINASGT, new RsqlError("eSQL_NOAGGINASGT", "42000",
                "Aggregate functions not allowed in assignment statement"));
            errorTable.Add(RsqlErrorCode.eSQL_PROCGLOBALREF, new RsqlError("eSQL_PROCGLOBALREF", "42000",
                "Stored procedure references an undeclared global variable"));
            errorTable.Add(RsqlErrorCode.eSQL_NOVALGLOBAL, new RsqlError("eSQL_NOVALGLOBAL", "42000",
                "No value assigned to the global variable"));
            errorTable.Add(RsqlErrorCode.eSQL_INARGASGT, new RsqlError("eSQL_INARGASGT", "42000",
                "Assignment to input only argument or condition"));
            errorTable.Add(RsqlErrorCode.eSQL_OUTARGCALL, new RsqlError("eSQL_OUTARGCALL", "42000",
                "Output argument must map to a variable"));
            errorTable.Add(RsqlErrorCode.eSQL_NOOERRCODE, new RsqlError("eSQL_NOOERRCODE", "42000",
                "Sqlstate/error/condition code not defined"));
            // "20000" appears only here, for a CASE statement with no matching case.
            errorTable.Add(RsqlErrorCode.eSQL_CASENOTFOUND, new RsqlError("eSQL_CASENOTFOUND", "20000",
                "Case not found for CASE statement"));
            errorTable.Add(RsqlErrorCode.eSQL_OUTARGS, new RsqlError("eSQL_OUTARGS", "42000",
                "INOUT/OUT arguments are not allowed in functions"));
            errorTable.Add(RsqlErrorCode.eSQL_INVRETURN, new RsqlError("eSQL_INVRETURN", "42000",
                "RETURN statements are not allowed in procedures"));
            errorTable.Add(RsqlErrorCode.eSQL_RESULTSET, new RsqlError("eSQL_RESULTSET", "42000",
                "Cursors/SELECTs that return result sets are not allowed in handlers, functions or triggers"));
            // The second "2200G" entry, for RETURN types.
            errorTable.Add(RsqlErrorCode.eSQL_RETURNTYPE, new RsqlError("eSQL_RETURNTYPE", "2200G",
                "Data type of RETURN expression is not compatible with function"));
            errorTable.Add(RsqlErrorCode.eSQL_ALIASEDCOLSREQD, new RsqlError("eSQL_ALIASEDCOLSREQD", "42000",
                "All result column expressions must be aliased in DECLARE CURSOR's SELECT"));
            errorTable.Add(RsqlErrorCode.eSQL_CURNOTDECLARED, new RsqlError("eSQL_CURNOTDECLARED", "42000",
                "Cursor not declared"));
            errorTable.Add(RsqlErrorCode.eSQL_USEINPROCONLY, new RsqlError("eSQL_USEINPROCONLY", "42000",
                "FOUND test can only be used in stored procedure/function"));
            errorTable.Add(RsqlErrorCode.eSQL_FETCHVARS, new RsqlError("eSQL_FETCHVARS", "0T000",
                "FETCH INTO variable list cursor column count mismatch"));
            errorTable.Add(RsqlErrorCode.eSQL_FETCHVARDATATYPE, new RsqlError("eSQL_FETCHVARDATATYPE", "2200G",
                "FETCH INTO variable data type incompatible with corresponding result column type"));
            errorTable.Add(RsqlErrorCode.eSQL_NORESULTSETS, new RsqlError("eSQL_NORESULTSETS", "42000",
                "WITH RETURN cursor not allowed with this procedure (DYNAMIC RESULT SETS = 0)"));
            errorTable.Add(RsqlErrorCode.eSQL_DUPVARREF, new RsqlError("eSQL_DUPVARREF", "42000",
                "Variable is already declared"));
            // CR12678 - added to handle duplicate table name being passed without owner prefix
            errorTable.Add(RsqlErrorCode.eSQL_NOTROWVAR, new RsqlError("eSQL_NOTROWVAR", "42000",
                "Identifier is not a declared row variable or BEGIN label"));
            errorTable.Add(RsqlErrorCode.eSQL_ROWVARREF, new RsqlError("eSQL_ROWVARREF", "42000",
                "Illegal row variable reference"));
            errorTable.Add(RsqlErrorCode.eSQL_GLOBALVARREF, new RsqlError("eSQL_GLOBALVARREF", "42000",
                "Illegal global variable reference"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTROWVARCOL, new RsqlError("eSQL_NOTROWVARCOL", "42000",
                "Identifier is not a column of the specified row variable"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTBLOCKVAR, new RsqlError("eSQL_NOTBLOCKVAR", "42000",
                "Identifier is not declared in specified block"));
            errorTable.Add(RsqlErrorCode.eSQL_TOOMANYROWVARS, new RsqlError("eSQL_TOOMANYROWVARS", "42000",
                "Only one row variable can be declared for a cursor"));
            errorTable.Add(RsqlErrorCode.eSQL_WRONGROWVAR, new RsqlError("eSQL_WRONGROWVAR", "42000",
                "Row variable is not declared for this cursor"));
            errorTable.Add(RsqlErrorCode.eSQL_LABELNOTFOUND, new RsqlError("eSQL_LABELNOTFOUND", "42000",
                "Statement with specified label not found"));
            errorTable.Add(RsqlErrorCode.eSQL_FORCURSOR, new RsqlError("eSQL_FORCURSOR", "42000",
                "Statement not allowed on FOR cursor name"));
            errorTable.Add(RsqlErrorCode.eSQL_ARGREF, new RsqlError("eSQL_ARGREF", "42000",
                "Procedure/function argument not found"));
            errorTable.Add(RsqlErrorCode.eSQL_BADARGFORM, new RsqlError("eSQL_BADARGFORM", "42000",
                "Invalid procedure/function argument specification"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPVAROUT, new RsqlError("eSQL_PREPVAROUT", "42000",
                "PREPARE statement variable cannot be an OUT variable"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPVARROW, new RsqlError("eSQL_PREPVARROW", "42000",
                "PREPARE statement variable cannot be a ROW variable"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPVARTYPE, new RsqlError("eSQL_PREPVARTYPE", "42000",
                "PREPARE statement variable must be a CHAR type"));
            errorTable.Add(RsqlErrorCode.eSQL_BADINTOVARTYPE, new RsqlError("eSQL_BADINTOVARTYPE", "42000",
                "EXECUTE INTO variable type is not assignable"));
            errorTable.Add(RsqlErrorCode.eSQL_DUPPREPNAME, new RsqlError("eSQL_DUPPREPNAME", "42000",
                "Duplicate PREPARE statement name"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPNOTFOUND, new RsqlError("eSQL_PREPNOTFOUND", "42000",
                "PREPARE statement not found"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPNOPARAMS, new RsqlError("eSQL_PREPNOPARAMS", "42000",
                "Parameter markers are not allowed in PREPARE statement"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPNOTSELECT, new RsqlError("eSQL_PREPNOTSELECT", "42000",
                "PREPARE statement must be a SELECT for EXECUTE INTO"));
            errorTable.Add(RsqlErrorCode.eSQL_EXECNEEDSINTO, new RsqlError("eSQL_EXECNEEDSINTO", "42000",
                "EXECUTE must have INTO clause for a PREPARE of SELECT statement"));
            errorTable.Add(RsqlErrorCode.eSQL_PREPUNALLOWABLE, new RsqlError("eSQL_PREPUNALLOWABLE", "42000",
                "Statement type not allowed in PREPARE"));

            errorTable.Add(RsqlErrorCode.eSQL_PREPNOCOLS, new RsqlError("eSQL_PREPNOCOLS", "0T000",
                "PREPARE SELECT number of result columns does not match EXECUTE INTO"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTCONDITION, new RsqlError("eSQL_NOTCONDITION", "42000",
                "Referenced variable is not a named condition"));
            errorTable.Add(RsqlErrorCode.eSQL_GENEXCEPTION, new RsqlError("eSQL_GENEXCEPTION", "42000",
                "Cannot mix general and specific conditions in one handler"));
            errorTable.Add(RsqlErrorCode.eSQL_DUPCONDITION, new RsqlError("eSQL_DUPCONDITION", "42000",
                "Duplicate condition spec'd in same handler or other handler in same scope"));
            errorTable.Add(RsqlErrorCode.eSQL_UNDONOTATOMIC, new RsqlError("eSQL_UNDONOTATOMIC", "42000",
                "BEGIN must specify ATOMIC within an UNDO handler"));
            // "45000" appears only here, for a condition with no handler.
            errorTable.Add(RsqlErrorCode.eSQL_HANDLERNOTFOUND, new RsqlError("eSQL_HANDLERNOTFOUND", "45000",
                "Handler not found for condition"));
            errorTable.Add(RsqlErrorCode.eSQL_RESIGNAL, new RsqlError("eSQL_RESIGNAL", "0K000",
                "Resignal when handler not active"));
            errorTable.Add(RsqlErrorCode.eSQL_INVDIAGITEM, new RsqlError("eSQL_INVDIAGITEM", "42000",
                "Invalid diagnostics item info name"));
            errorTable.Add(RsqlErrorCode.eSQL_MSGTEXT, new RsqlError("eSQL_MSGTEXT", "42000", "MESSAGE_TEXT expected"));
            errorTable.Add(RsqlErrorCode.eSQL_NODIAGSINFO, new RsqlError("eSQL_NODIAGSINFO", "0Z000",
                "No diagnostics info is available"));
            errorTable.Add(RsqlErrorCode.eSQL_INVCONDNUM, new RsqlError("eSQL_INVCONDNUM", "35000",
                "Invalid condition number"));
            errorTable.Add(RsqlErrorCode.eSQL_MAXDIAGSAREA, new RsqlError("eSQL_MAXDIAGSAREA", "0Z001",
                "Maximum number of stacked diagnostics areas exceeded"));
            errorTable.Add(RsqlErrorCode.eSQL_DIAGNOTSTACKED, new RsqlError("eSQL_DIAGNOTSTACKED", "0Z002",
                "Stacked diagnostics accessed without active handler"));
            // The second "RX042" entry, for name clashes between procedures or functions.
            errorTable.Add(RsqlErrorCode.eSQL_PROCEXISTS, new RsqlError("eSQL_PROCEXISTS", "RX042",
                "Another stored procedure/function with same name has been created"));
            errorTable.Add(RsqlErrorCode.eSQL_TRMODE, new RsqlError("eSQL_TRMODE", "42000",
                "Transaction mode can be specified only once"));
            errorTable.Add(RsqlErrorCode.eSQL_BEGINTRANS, new RsqlError("eSQL_BEGINTRANS", "42000",
                "BEGIN TRANSACTION can only be specified with first BEGIN"));
            errorTable.Add(RsqlErrorCode.eSQL_ATOMIC, new RsqlError("eSQL_ATOMIC", "42000",
                "Statement cannot be used in a BEGIN ATOMIC/TRANSACTION block"));
            // "2F002" appears only here. eSQL_NORETURNVAL uses the related "2F005".
            errorTable.Add(RsqlErrorCode.eSQL_MODIFIES, new RsqlError("eSQL_MODIFIES", "2F002",
                "Read only stored proc/func contains modification statements"));
            errorTable.Add(RsqlErrorCode.eSQL_SYSCAT, new RsqlError("eSQL_SYSCAT", "42000",
                "Invalid operation on SYSTEM CATALOG"));
            // "RX777" appears only here, for unhandled signaled conditions.
            errorTable.Add(RsqlErrorCode.eSQL_SQLSTATESIGNAL, new RsqlError("eSQL_SQLSTATESIGNAL", "RX777",
                "Unhandled signaled SQLSTATE condition"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTDETERMINISTIC, new RsqlError("eSQL_NOTDETERMINISTIC", "42000",
                "Simple CASE expression cannot call a non-deterministic function"));
            errorTable.Add(RsqlErrorCode.eSQL_LEAVEHANDLER, new RsqlError("eSQL_LEAVEHANDLER", "42000",
                "LEAVE to a block outside of a condition handler is not allowed"));
            errorTable.Add(RsqlErrorCode.eSQL_ASGTEXPRCOUNT, new RsqlError("eSQL_ASGTEXPRCOUNT", "42000",
                "Number of variables in multiple SET assignment does not match number of expressions"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTINFORLOOP, new RsqlError("eSQL_NOTINFORLOOP", "42000",
                "COMMIT/ROLLBACK not allowed in FOR loop"));
            errorTable.Add(RsqlErrorCode.eSQL_DUPLICATELABEL, new RsqlError("eSQL_DUPLICATELABEL", "42000",
                "Duplicate block or loop label"));
            errorTable.Add(RsqlErrorCode.eSQL_CALLFUNCTION, new RsqlError("eSQL_CALLFUNCTION", "42000",
                "Functions cannot be called using the CALL statement"));
            errorTable.Add(RsqlErrorCode.eSQL_TRIGDBMISMATCH, new RsqlError("eSQL_TRIGDBMISMATCH", "42000",
                "Table's database name does not match trigger's"));
            errorTable.Add(RsqlErrorCode.eSQL_TRIGCOLLIST, new RsqlError("eSQL_TRIGCOLLIST", "42000",
                "Column list can only be used with UPDATE triggers"));
            errorTable.Add(RsqlErrorCode.eSQL_BEGINATOMIC, new RsqlError("eSQL_BEGINATOMIC", "42000",
                "A compound trigger action must be BEGIN ATOMIC"));
            // The third "RX042" entry. Trigger and procedure name clashes share a state.
            errorTable.Add(RsqlErrorCode.eSQL_TRIGEXISTS, new RsqlError("eSQL_TRIGEXISTS", "RX042",
                "Another trigger with same name has been created"));
            errorTable.Add(RsqlErrorCode.eSQL_WHENFCN, new RsqlError("eSQL_WHENFCN", "42000",
                "Functions ref'd in WHEN clause cannot be MODIFIES SQL"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTINTRIGGER, new RsqlError("eSQL_NOTINTRIGGER", "42000",
                "Transactions cannot be used in a trigger"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTRIG, new RsqlError("eSQL_NOTRIG", "42000",
                "Trigger not found"));
            errorTable.Add(RsqlErrorCode.eSQL_NODIRECTORY, new RsqlError("eSQL_NODIRECTORY", "RX044",
                "Local directory does not exist"));
            errorTable.Add(RsqlErrorCode.eSQL_NOINSERTVALS, new RsqlError("eSQL_NOINSERTVALS", "42000",
                "Syntax error where no columns are present after the keyword 'VALUES'"));
            errorTable.Add(RsqlErrorCode.eSQL_DEFINSERTVALS, new RsqlError("eSQL_DEFINSERTVALS", "42000",
                "Syntax error where columns are present after 'DEFAULT VALUES'"));
            errorTable.Add(RsqlErrorCode.eSQL_INVARRAYTYPE, new RsqlError("eSQL_INVARRAYTYPE", "22000",
                "Invalid array element value"));
            errorTable.Add(RsqlErrorCode.eSQL_NOTARRAY, new RsqlError("eSQL_NOTARRAY", "42000",
                "Not an array value/column/variable"));
            errorTable.Add(RsqlErrorCode.eSQL_BADSUBSCRIPT, new RsqlError("eSQL_BADSUBSCRIPT", "42000",
                "Subscript value is out of range"));
            errorTable.Add(RsqlErrorCode.eSQL_INVARRAYOP, new RsqlError("eSQL_INVARRAYOP", "42000",
                "Invalid array operation"));
            // "HY000" appears only here, for recursive procedures and triggers.
            errorTable.Add(RsqlErrorCode.eSQL_RECURSIVEPROC, new RsqlError("eSQL_RECURSIVEPROC", "HY000",
                "Recursive stored procedures and triggers are not allowed"));
            // 0A000 means "feature not supported"
            errorTable.Add(RsqlErrorCode.eSQL_TBD, new RsqlError("eSQL_TBD", "0A000", "Yet to be implemented feature"));
            // The third "RX999" entry. System error, internal SQL error and the fallback
            // eSQL_RDMERROR share a state.
            errorTable.Add(RsqlErrorCode.eSQL_SYSTEM, new RsqlError("eSQL_SYSTEM", "RX999", "System error"));
            // The mirroring entries have null states even though they sit after the SQL block.
            errorTable.Add(RsqlErrorCode.eMIR_SYNC_GENERROR, new RsqlError("eMIR_SYNC_GENERROR", null,
                "Generic synchronous mirroring error"));
            errorTable.Add(RsqlErrorCode.eMIR_SYNC_TIMEOUT, new RsqlError("eMIR_SYNC_TIMEOUT", null,
                "Synchronous mirroring timeout"));
            // Order of insertion does not affect lookup. It matters only for which Add throws
            // first if a key repeats.
            errorTable.Add(RsqlErrorCode.eMIR_INVLOGFILE, new RsqlError("eMIR_INVLOGFILE", null, "Invalid log file format"));

            //-------------------------------------------------
            // ODBC/RDBC Errors
            //-------------------------------------------------
            errorTable.Add(RsqlErrorCode.eRDBC_BADCTYPE, new RsqlError("eRDBC_BADCTYPE", "HY004", "Invalid C data type"));
            // Same message as eINVSQLTYPE and the same "HY004". Only the first argument differs.
            errorTable.Add(RsqlErrorCode.eRDBC_BADSTYPE, new RsqlError("eRDBC_BADSTYPE", "HY004", "Invalid SQL data type"));
            // "HY013" is used here, while eNOMEMORY uses "HY001". Driver and engine memory errors
            // differ by state.
            errorTable.Add(RsqlErrorCode.eRDBC_NOMEMORY, new RsqlError("eRDBC_NOMEMORY", "HY013", "Driver out of memory"));
            errorTable.Add(RsqlErrorCode.eRDBC_TYPEATTR, new RsqlError("eRDBC_TYPEATTR", "HY024",
                "Data type attribute violation"));
            // The second "IM001" entry, matching eNOTSUPPORTED.
            errorTable.Add(RsqlErrorCode.eRDBC_NOTCAPABLE, new RsqlError("eRDBC_NOTCAPABLE", "IM001", "Driver not capable"));
            errorTable.Add(RsqlErrorCode.eRDBC_DESCRANGE, new RsqlError("eRDBC_DESCRANGE", "HY091",
                "Invalid descriptor field identifier"));
            // 07009 Invalid descriptor index
            errorTable.Add(RsqlErrorCode.eRDBC_INVDESCIDX, new RsqlError("eRDBC_INVDESCIDX", "07009",
                "Invalid descriptor index"));
            // "07005" appears only here.
            errorTable.Add(RsqlErrorCode.eRDBC_NOTCURSOR, new RsqlError("eRDBC_NOTCURSOR", "07005",
                "Prepared statement is not a valid cursor"));
            errorTable.Add(RsqlErrorCode.eRDBC_INVIRDMOD, new RsqlError("eRDBC_INVIRDMOD", "HY016",
                "Cannot modify an implementation row descriptor"));
            // The ODBC variant of the open-mode error, with "01S00" instead of the "42000" of
            // eINVOPENMODE.
            errorTable.Add(RsqlErrorCode.eRDBC_INVOPENMODE, new RsqlError("eRDBC_INVOPENMODE", "01S00",
                "Invalid database open mode"));
            // "HY092" is shared with eRDBC_OPTDEPRECATED. Invalid and deprecated options look
            // alike by state.
            errorTable.Add(RsqlErrorCode.eRDBC_OPTIONRANGE, new RsqlError("eRDBC_OPTIONRANGE", "HY092",
                "Invalid attribute/option identifier"));
            errorTable.Add(RsqlErrorCode.eRDBC_NOINDVAR, new RsqlError("eRDBC_NOINDVAR", "22002",
                "Indicator variable required but not supplied"));
            // "01002" is shared with eRDBC_OPENHDBCS for connection-handle cleanup errors.
            errorTable.Add(RsqlErrorCode.eRDBC_CLOSEHDBC, new RsqlError("eRDBC_CLOSEHDBC", "01002", "Connection not closed"));
            // The second "01002" entry.
            errorTable.Add(RsqlErrorCode.eRDBC_OPENHDBCS, new RsqlError("eRDBC_OPENHDBCS", "01002",
                "Must free all connection handles first"));
            errorTable.Add(RsqlErrorCode.eRDBC_AUTODESCR, new RsqlError("eRDBC_AUTODESCR", "HY017",
                "Invalid use of implicit descriptor handle"));
            // "HY024" is shared with eRDBC_TYPEATTR.
            errorTable.Add(RsqlErrorCode.eRDBC_ATTRVALUE, new RsqlError("eRDBC_ATTRVALUE", "HY024", "Invalid attribute value"));
            errorTable.Add(RsqlErrorCode.eRDBC_FCNRANGE, new RsqlError("eRDBC_FCNRANGE", "HY095", "Function type out of range"));
            errorTable.Add(RsqlErrorCode.eRDBC_INVOPNOW, new RsqlError("eRDBC_INVOPNOW", "HY010",
                "Invalid operation at this time"));
            errorTable.Add(RsqlErrorCode.eRDBC_BADDESCINFO, new RsqlError("eRDBC_BADDESCINFO", "HY021",
                "Inconsistent descriptor information"));
            errorTable.Add(RsqlErrorCode.eRDBC_CONCATNULL, new RsqlError("eRDBC_CONCATNULL", "HY020",
                "Attempt to concatenate a null value"));
            errorTable.Add(RsqlErrorCode.eRDBC_COLRANGE, new RsqlError("eRDBC_COLRANGE", "HY097", "Column type out of range"));
            errorTable.Add(RsqlErrorCode.eRDBC_SCOPERANGE, new RsqlError("eRDBC_SCOPERANGE", "HY098",
                "Scope out of range"));
            errorTable.Add(RsqlErrorCode.eRDBC_NULLRANGE, new RsqlError("eRDBC_NULLRANGE", "HY099",
                "Nullable type out of range"));
            errorTable.Add(RsqlErrorCode.eRDBC_UNIQUERANGE, new RsqlError("eRDBC_UNIQUERANGE", "HY100",
                "Uniqueness option type out of range"));
            errorTable.Add(RsqlErrorCode.eRDBC_ACCURANGE, new RsqlError("eRDBC_ACCURANGE", "HY101",
                "Accuracy option type out of range"));
            // The second "HY092" entry. Only the key tells a deprecated option from an invalid
            // one.
            errorTable.Add(RsqlErrorCode.eRDBC_OPTDEPRECATED, new RsqlError("eRDBC_OPTDEPRECATED", "HY092",
                "Deprecated attribute/option identifier"));

            // TX errors 1000-1099
            errorTable.Add(RsqlErrorCode.eTX_DISABLED, new RsqlError("eTX_DISABLED", null, "HTTP listener is disabled"));
            errorTable.Add(RsqlErrorCode.eTX_TRUNCATED, new RsqlError("eTX_TRUNCATED", null,
                "Data retrieved had to be truncated"));
            errorTable.Add(RsqlErrorCode.eTX_NETREAD, new RsqlError("eTX_NETREAD", null,
                "Failure to read data from network"));
            errorTable.Add(RsqlErrorCode.eTX_NETWRITE, new RsqlError("eTX_NETWRITE", null,
                "Failure to write data to network"));
            // CannotConnectError returns this entry. It is read back at the end of the
            // constructor, so its key must stay registered.
            errorTable.Add(RsqlErrorCode.eTX_CONNECT, new RsqlError("eTX_CONNECT", "08S01", "Failed to connect to server"));
            // A host name lookup failure shares "08S01" with connect and RPC errors.
            errorTable.Add(RsqlErrorCode.eTX_HOSTNAME, new RsqlError("eTX_HOSTNAME", "08S01", "Host name not found"));
            errorTable.Add(RsqlErrorCode.eTX_ACCEPT, new RsqlError("eTX_ACCEPT", null, "TCP/IP accept failure"));
            errorTable.Add(RsqlErrorCode.eTX_LISTEN, new RsqlError("eTX_LISTEN", null, "TCP/IP listen failure"));
            errorTable.Add(RsqlErrorCode.eTX_NO_REMOTE, new RsqlError("eTX_NO_REMOTE", null,
                "Remote connections not allowed"));
            // The remaining TX network errors have no state, unlike the connect and host name
            // entries.
            errorTable.Add(RsqlErrorCode.eTX_GENERROR, new RsqlError("eTX_GENERROR", null, "Generic TX error"));

            // errors 1100-1199
            errorTable.Add(RsqlErrorCode.eSYS_BADERRCODE, new RsqlError("eSYS_BADERRCODE", "RX000",
                "Invalid rdm RETCODE value"));
            // The error-stack entries in this run have null states, except eSYS_BADERRCODE with
            // "RX000".
            errorTable.Add(RsqlErrorCode.eSYS_ERRACTIVE, new RsqlError("eSYS_ERRACTIVE", null,
                "Error function call not allowed when another error is active"));
            errorTable.Add(RsqlErrorCode.eSYS_ERRCATCH, new RsqlError("eSYS_ERRCATCH", null,
                "Attempt to pop a catch off an empty catch stack"));
            errorTable.Add(RsqlErrorCode.eSYS_DCHAIN, new RsqlError("eSYS_DCHAIN", null, "Bad dchain"));
            errorTable.Add(RsqlErrorCode.eSYS_BADTREE, new RsqlError("eSYS_BADTREE", null, "B-tree malformed"));
            errorTable.Add(RsqlErrorCode.eSYS_BADHASH, new RsqlError("eSYS_BADHASH", null, "Hash malformed"));
            errorTable.Add(RsqlErrorCode.eSYS_KEYEXIST, new RsqlError("eSYS_KEYEXIST", null, "Key value already exists"));
            errorTable.Add(RsqlErrorCode.eSYS_BADOPTKEY, new RsqlError("eSYS_BADOPTKEY", null, "Calculating optkey index"));
            errorTable.Add(RsqlErrorCode.eSYS_BADFREE, new RsqlError("eSYS_BADFREE", null, "Attempt to free empty table"));
            errorTable.Add(RsqlErrorCode.eSYS_ERROR, new RsqlError("eSYS_ERROR", null, "Unexpected system error"));
            // "RX998" appears only here, for an empty SQL state.
            errorTable.Add(RsqlErrorCode.eSYS_NOSQLSTATE, new RsqlError("eSYS_NOSQLSTATE", "RX998",
                "Unexpected empty SQL state"));

            // HTTP ERRORS range: 900-999
            errorTable.Add(RsqlErrorCode.eHTTP_BADREQUEST, new RsqlError("eHTTP_BADREQUEST", null, "Bad HTTP requst"));
            // HTTP entries carry no state. The message text is stored exactly as written.
            errorTable.Add(RsqlErrorCode.eHTTP_URITOOLONG, new RsqlError("eHTTP_URITOOLONG", null, "URI too long"));
            errorTable.Add(RsqlErrorCode.eHTTP_ENTTOOLARGE, new RsqlError("eHTTP_ENTTOOLARGE", null, "Entity too large"));
            errorTable.Add(RsqlErrorCode.eHTTP_NOLENGTH, new RsqlError("eHTTP_NOLENGTH", null, "No length was specified"));
            errorTable.Add(RsqlErrorCode.eHTTP_INVHANDLE, new RsqlError("eHTTP_INVHANDLE", null, "Invalid HTTP handle"));
            // No state for a malformed URL argument.
            errorTable.Add(RsqlErrorCode.eHTTP_INVURLARGFMT, new RsqlError("eHTTP_INVURLARGFMT", null,
                "Invalid argument format in URL"));
            // CR11979 - 4.3
            errorTable.Add(RsqlErrorCode.eHTTP_BADUSERID, new RsqlError("eHTTP_BADUSERID", null,
                "Invalid user id - not alphanumeric"));

            // QA errors start at 2000
            errorTable.Add(RsqlErrorCode.eQA_ILLEGAL_TFS_COMBINATION, new RsqlError("eQA_ILLEGAL_TFS_COMBINATION", null,
                "Illegal combination of options for different tfs types"));
            // The QA entries are registered like all the others, so GetError returns them by code
            // in every build that runs this constructor.
            errorTable.Add(RsqlErrorCode.eQA_TEST_TIMEOUT, new RsqlError("eQA_TEST_TIMEOUT", null, "Test timed out"));
            errorTable.Add(RsqlErrorCode.eQA_ILLEGAL_FILENAME, new RsqlError("eQA_ILLEGAL_FILENAME", null, "Illegal filename"));
            errorTable.Add(RsqlErrorCode.eQA_ILLEGAL_NAMESPACE, new RsqlError("eQA_ILLEGAL_NAMESPACE", null,
                "Illegal namespace"));
            errorTable.Add(RsqlErrorCode.eQA_FEATURE_NOTIMPLEMENTED, new RsqlError("eQA_FEATURE_NOTIMPLEMENTED", null,
                "Feature have not been implemented"));
            errorTable.Add(RsqlErrorCode.eQA_ILLEGAL_USE_OF_STOP_WATCH, new RsqlError("eQA_ILLEGAL_USE_OF_STOP_WATCH", null,
                "Illegal use of stop watch"));
            errorTable.Add(RsqlErrorCode.eQA_HAS_FLOAT_REQUIRED, new RsqlError("eQA_HAS_FLOAT_REQUIRED", null,
                "Illegal use of floating point"));
            errorTable.Add(RsqlErrorCode.eQA_CASE_FAILED, new RsqlError("eQA_CASE_FAILED", null, "A test case failed"));
            errorTable.Add(RsqlErrorCode.eQA_NEED_DESCRIPTION, new RsqlError("eQA_NEED_DESCRIPTION", null,
                "A description is missing for a case"));
            // Help text is registered as an error entry and is looked up the same way as real
            // failures.
            errorTable.Add(RsqlErrorCode.eQA_HELP, new RsqlError("eQA_HELP", null, "Help text returned"));
            errorTable.Add(RsqlErrorCode.eQA_MISSING_ARGUMENT, new RsqlError("eQA_MISSING_ARGUMENT", null,
                "Command line option is missing an argument"));
            errorTable.Add(RsqlErrorCode.eQA_NO_TESTS_SELECTED, new RsqlError("eQA_NO_TESTS_SELECTED", null,
                "No tests was selected by the command line options given"));
            errorTable.Add(RsqlErrorCode.eQA_CASE_DESCRIBED, new RsqlError("eQA_CASE_DESCRIBED", null,
                "T test case have been described"));
            errorTable.Add(RsqlErrorCode.eQA_LOG_BAD_READ, new RsqlError("eQA_LOG_BAD_READ", null,
                "Reading from test log failed"));
            errorTable.Add(RsqlErrorCode.eQA_LOG_BAD_WRITE, new RsqlError("eQA_LOG_BAD_WRITE", null,
                "Writing to test log failed"));
            errorTable.Add(RsqlErrorCode.eQA_LOG_OPEN, new RsqlError("eQA_LOG_OPEN", null, "Opening test log failed"));
            errorTable.Add(RsqlErrorCode.eQA_TFS_PROPERTY_CONFLICT, new RsqlError("eQA_TFS_PROPERTY_CONFLICT", null,
                "TFS property have not been set"));
            errorTable.Add(RsqlErrorCode.eQA_TFS_PROPERTY_UNSET, new RsqlError("eQA_TFS_PROPERTY_UNSET", null,
                "TFS property set inconsistently"));
            errorTable.Add(RsqlErrorCode.eQA_NO_GLOBAL_ENC, new RsqlError("eQA_NO_GLOBAL_ENC", null,
                "There is no global encryption support for legacy"));
            errorTable.Add(RsqlErrorCode.eQA_FORK, new RsqlError("eQA_FORK", null, "Failed to fork child process"));
            errorTable.Add(RsqlErrorCode.eQA_MMAP, new RsqlError("eQA_MMAP", null, "Failed to create shared memory"));
            // One of the longest messages. Like the others, it is stored as given.
            errorTable.Add(RsqlErrorCode.eQA_KILL, new RsqlError("eQA_KILL", null, "The QA Framework detected termination upon a signal while running a test in a child process"));
            errorTable.Add(RsqlErrorCode.eQA_CHILD_EXIT, new RsqlError("eQA_CHILD_EXIT", null,
                "A forked child is done, now we need to cleanup and exit.  No summary output."));
            // Only a message and no state. It is otherwise an ordinary key in the table.
            errorTable.Add(RsqlErrorCode.eQA_END_OF_LIST, new RsqlError("eQA_END_OF_LIST", null, "Used internally to end a list of error or status codes to the QA_S macro"));

            // eQA_RDBC_INVHANDLE and eQA_RDBC_ERROR are placeholder entries with null state, kept
            // as separate keys.
            errorTable.Add(RsqlErrorCode.eQA_RDBC_INVHANDLE, new RsqlError("eQA_RDBC_INVHANDLE", null,
                "A placeholder for 'SQL_INVALID_HANDLE'"));
            // No state, like its placeholder neighbour.
            errorTable.Add(RsqlErrorCode.eQA_RDBC_ERROR, new RsqlError("eQA_RDBC_ERROR", null, "A placeholder for 'SQL_ERROR'"));
            // The embedder entries that end the table all have null states.
            errorTable.Add(RsqlErrorCode.eEMBED_FILE_NOT_FOUND, new RsqlError("eEMBED_FILE_NOT_FOUND", null, "File not found by the embedder"));
            errorTable.Add(RsqlErrorCode.eEMBED_UNKNOWN_COMMAND, new RsqlError("eEMBED_UNKNOWN_COMMAND", null, "Command not supported by the embedder"));
            errorTable.Add(RsqlErrorCode.eEMBED_ILLEGAL_NAMESPACE, new RsqlError("eEMBED_ILLEGAL_NAMESPACE", null, "Illegal namespace provided to the embedder"));
            // The last Add. Anything the two cached properties read must already be registered
            // before the lines that follow.
            errorTable.Add(RsqlErrorCode.eEMBED_CONTENT_MISMATCH, new RsqlError("eEMBED_CONTENT_MISMATCH", null, "Content doesn't match the embedded hash for the file"));

            // Must stay after every Add; run earlier, findError would return null and the property
            // would keep null for the rest of the process.
            notConnectedError = findError(RsqlErrorCode.eDBNOTOPEN);
            // Same ordering rule as the line above, for the connect-failure entry behind
            // CannotConnectError.
            cannotConnectError = findError(RsqlErrorCode.eTX_CONNECT);
        }

        /// <summary>
        /// Hashtable's indexer returns null for a missing key, so this returns null instead of
        /// throwing for an unregistered code. Every GetError overload relies on that null to choose
        /// its fallback.
        /// </summary>
        private static RsqlError findError(RsqlErrorCode err)
        {
            // The enum argument is boxed to match the boxed keys. Lookup compares enum values, so
            // a code cast from any integer is found only if an entry with that exact value exists.
            return (RsqlError)errorTable[err];
        }

        /// <summary>
        /// Stores the entry, replacing one that another thread added for the same code meanwhile;
        /// writers take turns, as the table allows only one at a time.
        /// </summary>
        private static void addError(RsqlErrorCode err, RsqlError error)
        {
            // Only writers take this lock. findError reads without it, depending on Hashtable
            // allowing concurrent readers alongside one writer.
            lock (errorTable.SyncRoot)
            {
                // Assigning through the indexer replaces an existing entry instead of throwing as
                // Add would. If two threads miss the same code and both fetch it, the second store
                // overwrites the first.
                errorTable[err] = error;
            }
        }

        /// <summary>
        /// Set once at the end of the static constructor and never reassigned in this class.
        /// </summary>
        private static RsqlError notConnectedError;
        /// <summary>
        /// Set at the same point as notConnectedError, from the eTX_CONNECT entry.
        /// </summary>
        private static RsqlError cannotConnectError;
        /// <summary>
        /// Returns the cached eDBNOTOPEN entry without a table lookup. It is the same entry
        /// GetError(eDBNOTOPEN) would return.
        /// </summary>
        public static RsqlError NotConnectedError { get { return notConnectedError; } }
        /// <summary>
        /// Returns the cached eTX_CONNECT entry, which has state "08S01".
        /// </summary>
        public static RsqlError CannotConnectError { get { return cannotConnectError; } }

        /// <summary>
        /// Looks up the code and never consults an Rsql or statement. A code that another overload
        /// has already cached is found here too, so the same code can give the fallback before that
        /// caching and the real entry after it.
        /// </summary>
        public static RsqlError GetError(RsqlErrorCode err) {
            // Holds either the registered entry or the fallback.
            RsqlError rsqlErr;

            // For example, a code with no entry makes findError return null, so the next line
            // replaces it with the eSQL_RDMERROR entry.
            if ((rsqlErr = findError(err)) == null) {
                // The fallback is itself a table lookup. It returns null only if eSQL_RDMERROR is
                // not registered, and the constructor registers it.
                rsqlErr = findError(RsqlErrorCode.eSQL_RDMERROR);
            }

            // Returns whichever entry was chosen. The caller cannot tell from the result whether
            // the fallback was used, except by comparing it with the eSQL_RDMERROR entry.
            return rsqlErr;
        }

        /// <summary>
        /// Checks the table first, so rsql is used only for codes not yet registered. A null rsql
        /// throws NullReferenceException only in that case.
        /// </summary>
        public static RsqlError GetError(Rsql rsql, RsqlErrorCode err) {
            RsqlError rsqlErr;

            // For a code registered in the constructor or cached earlier, this returns at once and
            // skips the call on rsql.
            if ((rsqlErr = findError(err)) == null) {
                // Asks the connection for an entry this table does not know. A null answer is not
                // cached, so every later miss for that code asks again.
                if ((rsqlErr = rsql.GetRsqlError(err)) != null) {
                    // Caches the fetched entry. For example, a code X missing at first is fetched
                    // and stored here, and any later call of any overload finds X in the table.
                    addError(err, rsqlErr);
                } else {
                    // Used when neither the table nor rsql knows the code, giving the same
                    // fallback as the single-argument overload.
                    rsqlErr = findError(RsqlErrorCode.eSQL_RDMERROR);
                }
            }

            // Returns the table entry, the fetched entry or the fallback, in that order of
            // preference.
            return rsqlErr;
        }

        /// <summary>
        /// Works like the Rsql overload but asks the statement for missing codes. A code fetched
        /// through a statement becomes visible to every overload afterwards.
        /// </summary>
        public static RsqlError GetError(RsqlStatement rsqlStmt, RsqlErrorCode err) {
            RsqlError rsqlErr;

            // A table hit returns without touching rsqlStmt, so a null statement throws only for
            // codes that are not yet registered.
            if ((rsqlErr = findError(err)) == null) {
                // The statement supplies the entry for a code this table lacks. A null result
                // leaves the table unchanged.
                if ((rsqlErr = rsqlStmt.GetRsqlError(err)) != null) {
                    addError(err, rsqlErr);
                } else {
                    // Falls back to the eSQL_RDMERROR entry when the statement has nothing for the
                    // code.
                    rsqlErr = findError(RsqlErrorCode.eSQL_RDMERROR);
                }
            }

            // Returns the entry chosen above. After a successful fetch it is also the entry stored
            // in the table for that code.
            return rsqlErr;
        }
    }
}
