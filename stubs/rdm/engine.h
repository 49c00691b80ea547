/*
 * Stand-in for the RDM engine (see engine.c): the RsqlErrorCode values it answers with, and the
 * functions that rdmsqld (server.c) calls.
 */
#ifndef RDM_ENGINE_H
#define RDM_ENGINE_H

#include <stddef.h>
#include <stdint.h>

enum {
    sOKAY = 0, sNEEDDATA = 10008, sNODATA = 10009, sTRUNCATE = 10012, sNULLVAL = 10025,
    eDBNOTOPEN = -0x2711, eTRACTIVE = -0x2716, eTRNOTACT = -0x2717, eDUPLICATE = -0x271D,
    eREFINTEGRITY = -0x271E, eCHECK = -0x271F, eNODB = -0x2720, eNOTNULL = -0x272B,
    eREADONLY = -0x273C, eSYNTAX = -0x2740, eINVOPTION = -0x274D, eINVOPTIONVALUE = -0x274E,
    eINVARG = -0x2750, eDBEXISTS = -0x2757, eINVHANDLE = -0x2766, eTABNOTFOUND = -0x276D,
    eCOLNOTFOUND = -0x276E, eSQL_SQLERROR = -0x3A98, eSQL_COLNUMBER = -0x3A9C,
    eSQL_PARNUMBER = -0x3A9D, eSQL_INVSTATE = -0x3AA9, eSQL_TIMEOUT = -0x3AC3
};

/* Util.TimestampVal */
typedef struct { int32_t date, time; } TimestampVal;

void bcdToText(const unsigned char *bcd, char *text);
void textToBcd(const char *text, unsigned char *bcd);

int rdm_rdmAllocTFS(const char *options, void **tfs);
int rdm_tfsFree(void *tfs);
int rdm_tfsAllocSql(void *tfs, void **hConn);
int rdm_sqlFree(void *h);
int rdm_sqlConnect(void *h, const char *tfsloc, const char *uris, int mode);
int rdm_sqlDisconnect(void *h);
int rdm_sqlOpenDatabase(void *h, const char *name, int mode);
int rdm_sqlCloseDatabase(void *h, const char *name);
int rdm_sqlGetOption(void *h, const char *key, char *value, size_t bytesIn, size_t *bytesOut);
int rdm_sqlGetDateTimeFormat(void *h, int32_t *dateFormat, char *separator, int32_t *timeFormat);
int rdm_sqlSetOption(void *h, const char *key, const char *value);
int rdm_sqlTransStatus(void *h, int32_t *type);
int rdm_sqlTransact(void *h, int type, int trType, const char *id);
int rdm_getErrorMsg(int code, const char **state, const char **message);
int rdm_sqlGetLastError(void *h, int *code, char *buffer, int len);
int rdm_stmtGetLastError(void *h, int *code, char *buffer, int len);
int rdm_sqlAllocStmt(void *h, void **hStmt);
int rdm_stmtClose(void *h);
int rdm_stmtFree(void *h);
int rdm_stmtPrepareEx(void *h, const char *query, unsigned lineno, const char *file, int32_t *type,
                      uint16_t *nparams, uint16_t *ncols);
int rdm_stmtExecuteDirectEx(void *h, const char *query, int32_t *type, uint16_t *nparams,
                            uint16_t *ncols, void *gkInfo);
int rdm_stmtExecute(void *h);
int rdm_stmtParamData(void *h, uint16_t *parno, void *value);
int rdm_stmtPutData(void *h, const unsigned char *data, uint64_t len);
int rsqlMoreResults(void *h);
int rdm_stmtAssignNullParam(void *h, const char *name, uint16_t parno);
int rdm_stmtAssignStringParam(void *h, const char *name, uint16_t parno, const char *data);
int rdm_stmtAssignWStringParam(void *h, const char *name, uint16_t parno, const uint16_t *data);
int rdm_stmtAssignBinaryParam(void *h, const char *name, uint16_t parno, const void *data, uint64_t len);
int rdm_stmtAssignInt8Param(void *h, const char *name, uint16_t parno, int8_t v);
int rdm_stmtAssignInt16Param(void *h, const char *name, uint16_t parno, int16_t v);
int rdm_stmtAssignInt32Param(void *h, const char *name, uint16_t parno, int32_t v);
int rdm_stmtAssignInt64Param(void *h, const char *name, uint16_t parno, int64_t v);
int rdm_stmtAssignFloatParam(void *h, const char *name, uint16_t parno, float v);
int rdm_stmtAssignDoubleParam(void *h, const char *name, uint16_t parno, double v);
int rdm_stmtAssignDateParam(void *h, const char *name, uint16_t parno, int32_t v);
int rdm_stmtAssignTimeParam(void *h, const char *name, uint16_t parno, int32_t v);
int rdm_stmtAssignTimestampParam(void *h, const char *name, uint16_t parno, TimestampVal v);
int rdm_stmtAssignGuidParam(void *h, const char *name, uint16_t parno, const void *data);
int rdm_stmtAssignDecimalParam(void *h, const char *name, uint16_t parno, const unsigned char *data);
int rdm_stmtAssignClobParam(void *h, const char *name, uint16_t parno);
int rdm_stmtAssignBlobParam(void *h, const char *name, uint16_t parno);
int rdm_stmtGetRowCount(void *h, uint64_t *total);
int rdm_stmtGetCursorName(void *h, char *name, uint64_t strmax, uint64_t *len);
int rdm_stmtSetCursorName(void *h, const char *name);
int rdm_stmtGetColumnString(void *h, uint16_t col, char *data, uint64_t len, uint64_t *length);
int rdm_stmtGetColumnStringW(void *h, uint16_t col, uint16_t *data, uint64_t len, uint64_t *length);
int rdm_stmtGetColumnBinary(void *h, uint16_t col, void *data, uint64_t len, uint64_t *length);
int rdm_stmtGetColumnInt8(void *h, uint16_t col, int8_t *v);
int rdm_stmtGetColumnInt16(void *h, uint16_t col, int16_t *v);
int rdm_stmtGetColumnInt32(void *h, uint16_t col, int32_t *v);
int rdm_stmtGetColumnInt64(void *h, uint16_t col, int64_t *v);
int rdm_stmtGetColumnFloat(void *h, uint16_t col, float *v);
int rdm_stmtGetColumnDouble(void *h, uint16_t col, double *v);
int rdm_stmtGetColumnDate(void *h, uint16_t col, uint32_t *v);
int rdm_stmtGetColumnTime(void *h, uint16_t col, uint32_t *v);
int rdm_stmtGetColumnTimestamp(void *h, uint16_t col, TimestampVal *v);
int rdm_stmtGetColumnGuid(void *h, uint16_t col, unsigned char *data);
int rdm_stmtGetColumnDecimal(void *h, uint16_t col, unsigned char *data);
int rdm_stmtGetColumnBlob(void *h, uint16_t col, uint64_t offset, void *data, uint64_t len, uint64_t *length);
int rdm_stmtGetColumnClob(void *h, uint16_t col, uint64_t offset, char *data, uint64_t len, uint64_t *length);
int rdm_stmtGetColumnWClob(void *h, uint16_t col, uint64_t offset, uint16_t *data, uint64_t len, uint64_t *length);
int rdm_stmtGetColumnType(void *h, uint16_t col, int32_t *type);
int rdm_stmtFetch(void *h, void *result, uint16_t *ncols);
int rdm_stmtGetColDescr(void *h, int16_t colno, char *name, uint64_t len, uint64_t *actualLen,
                        int32_t *type, int16_t *elts, int16_t *width, int16_t *prec, int16_t *scale,
                        int16_t *nullable);
int rdm_stmtGetTableName(void *h, int16_t colno, char *dbname, uint64_t lenDb, uint64_t *actualDb,
                         char *tabname, uint64_t lenTab, uint64_t *actualTab);

#endif
