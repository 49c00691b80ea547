namespace Garrovia.Rdm.Sql {
    /// <summary>
    /// Provides a map of SQL SQLTYPE values as they appear in RDM, which are consistent with SQLTYPE values defined in SQL/CLI (database interface).  
    /// When retrieving data through the InputColumn and InputParameter functions, cast the data to this type before comparison purposes.
    /// </summary>
    public enum SqlType {
        /// <summary>
        /// The low byte is the base type family, the next bits pick a variant, and 0x8000 marks
        /// unsigned. For example, tINT32 = (2 &lt;&lt; 8) + 2 = 0x202 and tUINT32 = 0x8202.
        /// </summary>
        tNOVAL = 0,
        tBOOL = 1 | 0x8000,
        tINT8 = 2,
        tUINT8 = (tINT8 | 0x8000),
        tINT16 = (1 << 8) + tINT8,
        tUINT16 = (tINT16 | 0x8000),
        tINT32 = (2 << 8) + tINT8,
        tUINT32 = (tINT32 | 0x8000),
        tINT64 = (3 << 8) + tINT8,
        tUINT64 = (tINT64 | 0x8000),
        /// <summary>
        /// tFLOAT and tDOUBLE share base 3, with sizes told apart by the shifted field: (2 &lt;&lt;
        /// 8) + 3 = 0x203.
        /// </summary>
        tFLOAT = (2 << 8) + 3,
        tDOUBLE = (3 << 8) + 3,
        tBCD = 5,
        tDATE = (1 << 8) + 4,
        tTIME = (2 << 8) + 4,
        tTIMETZ = (4 << 8) + 4,
        tTIMESTAMP = (3 << 8) + 4,
        tTIMESTAMPTZ = (5 << 8) + 4,
        tROWID = 7,
        tUUID = 9,
        tCHAR = 8,
        tWCHAR = ((1 << 8) + tCHAR),
        tWCHAR_UTF8 = ((2 << 8) + tCHAR),
        tVARCHAR = ((8 << 8) + tCHAR),
        tWVARCHAR = ((9 << 8) + tCHAR),
        tWVARCHAR_UTF8 = ((10 << 8) + tCHAR),
        tBINARY = 6,
        tVARBINARY = ((8 << 8) + tBINARY),
        tBLOB = ((16 << 8) + tBINARY),
        tCLOB = ((16 << 8) + tCHAR),
        tWCLOB = ((17 << 8) + tCHAR),
        tWCLOB_UTF8 = ((18 << 8) + tCHAR),

        /// <summary>
        /// These codes step by 16 from 27 (27, 43, 59 and so on), so they never clash with the
        /// shifted type codes above.
        /// </summary>
        tSUBQUERY = 27,
        tOUTERREF = (tSUBQUERY + 16),
        tPARAMREF = (tOUTERREF + 16),
        tRDMVALUE = (tPARAMREF + 16),
        tAUTOGEN = (tRDMVALUE + 16),
        tPROCVAR = (tAUTOGEN + 16),
        tZERODIV = (tPROCVAR + 16),
        tRESULTCOL = (tZERODIV + 16),
        tCOLREF = (tRESULTCOL + 16),
        tDEFAULT = (tCOLREF + 16),
        /// <summary>
        /// The default-value kinds put their variant in bits 12 and up over base 11, so
        /// tDEFAULT_AUTO = 0x100B.
        /// </summary>
        tDEFAULT_AUTO = ((1 << 12) + 11),
        tDEFAULT_CURRENT = ((2 << 12) + 11),
        tDEFAULT_CURRDATE = ((3 << 12) + 11),
        tDEFAULT_CURRTIME = ((4 << 12) + 11),
        tDEFAULT_CURRTIMESTAMP = ((5 << 12) + 11),
        tGLOBALVAR = ((6 << 12) + 11)
    }

    /// <summary>
    /// This provides a complete rundown of statement types that the RDM SQL interface supports, or handles.  Each value holds significance in certain context, depending on 
    /// the statement executed.  For example, the results from executing a statement via InputStatementType could contain sqlNOSTMT, if the statement was prepared/translated.  
    /// This function in conjunction with sqlDIRECT would return sqlOPEN if the statement was a select type, and return sqlNOSTMT if the command was an update or insert.
    /// </summary>
    public enum StmtType {
        /// <summary>
        /// Values are implicit and sequential, so inserting a member shifts every later code and
        /// breaks agreement with the native engine.
        /// </summary>
        sqlNOSTMT = 0,
        sqlOPEN,
        sqlDBUNION,
        sqlCLOSE,
        sqlSELECT,
        sqlINSERT,
        sqlUPDATE,
        sqlDELETE,
        sqlSTART,
        sqlCOMMIT,
        sqlSAVEPOINT,
        sqlRELEASE,
        sqlROLLBACK,
        sqlPRECOMMIT,
        sqlCRPROC,
        sqlDRPROC,
        sqlCALL,
        sqlSET,
        sqlUNSET,
        sqlSETSTATS,
        sqlUNSETSTATS,
        sqlLOCK,
        sqlUNLOCK,
        sqlINITDB,
        sqlIMPORT,
        sqlEXPORT,
        sqlDROPDB,
        sqlUPDSTATS,
        sqlSETDBENC,
        sqlDECLAREVAR,
        sqlDECLAREROW,
        sqlDECLARECOND,
        sqlDECLARECUR,
        sqlDECLAREHLR,
        sqlBEGIN,
        sqlEND,
        sqlASSIGN,
        sqlIF,
        sqlGOTO,
        sqlCUROPEN,
        sqlCURFETCH,
        sqlCURCLOSE,
        sqlSIGNAL,
        sqlRESIGNAL,
        sqlRETURN,
        sqlGETDIAGS,
        sqlPREPARE,
        sqlEXECUTE,
        sqlDEALLOC,
        sqlCRTRIG,
        sqlDRTRIG,
        sqlDDL,
        sqlMAXSTMT
    }
}
