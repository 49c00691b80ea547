/*
 * Stand-in for the RDM engine: the native libraries rdmrsql-14, rdmtfs-14 and rdmrdm-14 that
 * src/NativeSql.cs, src/NativeTfs.cs and src/NativeRdm.cs import. The real engine can't be had;
 * this one hands the SQL work to SQLite, as ../../../shared/standin.md sets out (one database is
 * one SQLite file DOCROOT/NAME.db). It holds exactly the functions the three Native*.cs files
 * declare; rdmsqld (server.c) calls the same functions.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <pthread.h>
#include <sqlite3.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#include "engine.h"

#define EXPORT __attribute__((visibility("default")))

/* statement types (StmtType), transaction types (TransactionType), open modes (RdmOpenMode) */
enum { sqlNOSTMT = 0, sqlSELECT = 4, sqlINSERT, sqlUPDATE, sqlDELETE, sqlSTART, sqlCOMMIT,
       sqlSAVEPOINT, sqlRELEASE, sqlROLLBACK, sqlDDL = 51 };
enum { transTypeNone = 0, transTypeUpdate = 2, transTypeRead = 3 };
enum { OPEN_EXCLUSIVE = 1, OPEN_READONLY = 2, OPEN_CREAT = 0x20, OPEN_TRUNC = 0x100, OPEN_EXCL = 0x200 };

/* SQL types (SqlType) */
enum { tBOOL = 0x8001, tINT8 = 2, tINT16 = 0x102, tINT32 = 0x202, tINT64 = 0x302, tFLOAT = 0x203,
       tDOUBLE = 0x303, tBCD = 5, tDATE = 0x104, tTIME = 0x204, tTIMESTAMP = 0x304, tROWID = 7,
       tUUID = 9, tCHAR = 8, tWCHAR = 0x108, tVARCHAR = 0x808, tWVARCHAR = 0x908, tBINARY = 6,
       tVARBINARY = 0x806, tBLOB = 0x1006, tCLOB = 0x1008, tWCLOB = 0x1108 };

/* The declared type of a column gives its SqlType: case-insensitive, the first pattern it holds. */
static const struct { const char *pattern; int type; const char *ado; int size; } typemap[] = {
    { "BOOL", tBOOL, "System.Boolean", 1 },         { "TINYINT", tINT8, "System.SByte", 3 },
    { "SMALLINT", tINT16, "System.Int16", 5 },      { "BIGINT", tINT64, "System.Int64", 19 },
    { "ROWID", tROWID, "System.Int64", 19 },        { "INT", tINT32, "System.Int32", 10 },
    { "REAL", tFLOAT, "System.Single", 7 },         { "FLOAT", tDOUBLE, "System.Double", 15 },
    { "DOUBLE", tDOUBLE, "System.Double", 15 },     { "DEC", tBCD, "System.Decimal", 32 },
    { "NUMERIC", tBCD, "System.Decimal", 32 },      { "TIMESTAMP", tTIMESTAMP, "System.DateTime", 27 },
    { "DATETIME", tTIMESTAMP, "System.DateTime", 27 }, { "DATE", tDATE, "System.DateTime", 10 },
    { "TIME", tTIME, "System.DateTime", 16 },       { "UUID", tUUID, "System.Guid", 16 },
    { "GUID", tUUID, "System.Guid", 16 },           { "WCLOB", tWCLOB, "System.String", 2147483647 },
    { "NCLOB", tWCLOB, "System.String", 2147483647 }, { "CLOB", tCLOB, "System.String", 2147483647 },
    { "BLOB", tBLOB, "System.Byte[]", 2147483647 }, { "VARBINARY", tVARBINARY, "System.Byte[]", 255 },
    { "BINARY", tBINARY, "System.Byte[]", 255 },    { "WVARCHAR", tWVARCHAR, "System.String", 255 },
    { "NVARCHAR", tWVARCHAR, "System.String", 255 }, { "WCHAR", tWCHAR, "System.String", 255 },
    { "NCHAR", tWCHAR, "System.String", 255 },      { "VARCHAR", tVARCHAR, "System.String", 255 },
    { "CHAR", tCHAR, "System.String", 255 },        { "TEXT", tCHAR, "System.String", 255 },
};
#define NTYPES ((int)(sizeof typemap / sizeof typemap[0]))

static int typeIndex(const char *decl)
{
    for (int i = 0; decl && i < NTYPES; i++)
        if (strcasestr(decl, typemap[i].pattern))
            return i;
    return -1;
}

/* ---- handles ---------------------------------------------------------------------------- */

typedef struct { char docroot[4096]; } Tfs;

enum { P_UNSET, P_NULL, P_INT, P_REAL, P_TEXT, P_TEXT16, P_BLOB, P_DAE_BLOB, P_DAE_CLOB };
typedef struct { int kind; int64_t i; double d; unsigned char *data; size_t len; } Param;

enum { ROW_NONE, ROW_PENDING, ROW_ON, ROW_DONE };
typedef struct Conn Conn;
typedef struct {
    int tag;
    Conn *conn;
    char *sql;            /* the text, rewritten */
    const char *next;     /* what follows the current statement in it */
    sqlite3_stmt *st;
    int type, nparams, ncols, row, dae;
    int *storage;         /* the current row's storage classes, taken before any conversion */
    Param *params;
    uint64_t rowcount;
    char cursor[128];
    int errcode;
    char errmsg[1024];
} Stmt;

struct Conn {
    int tag;
    char docroot[4096], dbname[256];
    sqlite3 *db;
    int autocommit, timeout, snapshot, txtype;
    char dateformat[64], openmode[64];
    Stmt **stmts;
    int nstmts;
    int errcode;
    char errmsg[1024];
};

enum { TAG_CONN = 0x434f4e4e, TAG_STMT = 0x53544d54 };

/* Every connection and statement handed out; any other pointer is refused untouched. */
static void **handles;
static int nhandles;
static pthread_mutex_t handleLock = PTHREAD_MUTEX_INITIALIZER;

static int handleIndex(void *h)
{
    for (int i = 0; i < nhandles; i++)
        if (handles[i] == h)
            return i;
    return -1;
}

static void track(void *h)
{
    pthread_mutex_lock(&handleLock);
    handles = realloc(handles, (nhandles + 1) * sizeof *handles);
    handles[nhandles++] = h;
    pthread_mutex_unlock(&handleLock);
}

static void untrack(void *h)
{
    pthread_mutex_lock(&handleLock);
    int i = handleIndex(h);
    if (i >= 0)
        handles[i] = handles[--nhandles];
    pthread_mutex_unlock(&handleLock);
}

static void *known(void *h, int tag)
{
    pthread_mutex_lock(&handleLock);
    int found = h && handleIndex(h) >= 0 && *(int *)h == tag;
    pthread_mutex_unlock(&handleLock);
    return found ? h : NULL;
}

#define CONN(h) Conn *c = known(h, TAG_CONN); if (!c) return eINVHANDLE
#define STMT(h) Stmt *s = known(h, TAG_STMT); if (!s) return eINVHANDLE

static int fail(Conn *c, Stmt *s, int code, const char *msg)
{
    if (s) {
        s->errcode = code;
        snprintf(s->errmsg, sizeof s->errmsg, "%s", msg);
    }
    if (c) {
        c->errcode = code;
        snprintf(c->errmsg, sizeof c->errmsg, "%s", msg);
    }
    return code;
}

/* SQLite's result, as RsqlErrorCode, keeping its message as the last error. */
static int sqlFail(Conn *c, Stmt *s, int rc)
{
    const char *m = sqlite3_errmsg(c->db);
    int code = eSQL_SQLERROR;
    switch (sqlite3_extended_errcode(c->db)) {
    case SQLITE_CONSTRAINT_UNIQUE: case SQLITE_CONSTRAINT_PRIMARYKEY: code = eDUPLICATE; break;
    case SQLITE_CONSTRAINT_NOTNULL: code = eNOTNULL; break;
    case SQLITE_CONSTRAINT_FOREIGNKEY: code = eREFINTEGRITY; break;
    case SQLITE_CONSTRAINT_CHECK: code = eCHECK; break;
    default:
        switch (rc & 0xff) {
        case SQLITE_BUSY: case SQLITE_LOCKED: code = eSQL_TIMEOUT; break;
        case SQLITE_READONLY: code = eREADONLY; break;
        case SQLITE_RANGE: code = eSQL_PARNUMBER; break;
        default:
            if (strstr(m, "no such table"))
                code = eTABNOTFOUND;
            else if (strstr(m, "no such column"))
                code = eCOLNOTFOUND;
            else if (strstr(m, "syntax error") || strstr(m, "incomplete input"))
                code = eSYNTAX;
        }
    }
    return fail(c, s, code, m);
}

static int exec(Conn *c, Stmt *s, const char *sql)
{
    int rc = sqlite3_exec(c->db, sql, NULL, NULL, NULL);
    return rc == SQLITE_OK ? sOKAY : sqlFail(c, s, rc);
}

/* ---- TFS -------------------------------------------------------------------------------- */

EXPORT int rdm_rdmAllocTFS(const char *options, void **tfs)
{
    Tfs *t = calloc(1, sizeof *t);
    snprintf(t->docroot, sizeof t->docroot, ".");
    char *opts = strdup(options ? options : ""), *save = NULL;
    int code = sOKAY;
    for (char *o = strtok_r(opts, ";", &save); o; o = strtok_r(NULL, ";", &save)) {
        if (!strncasecmp(o, "docroot=", 8))
            snprintf(t->docroot, sizeof t->docroot, "%s", o + 8);
        else if (!strncasecmp(o, "tfstype=", 8)) {
            if (strcasecmp(o + 8, "embed") && strcasecmp(o + 8, "hybrid") && strcasecmp(o + 8, "remote"))
                code = eINVOPTIONVALUE;
        } else
            code = eINVOPTION;
    }
    free(opts);
    if (code != sOKAY) {
        free(t);
        return code;
    }
    *tfs = t;
    return sOKAY;
}

EXPORT int rdm_tfsFree(void *tfs)
{
    free(tfs);
    return sOKAY;
}

EXPORT int rdm_tfsAllocSql(void *tfs, void **hConn)
{
    if (!tfs)
        return eINVHANDLE;
    Conn *c = calloc(1, sizeof *c);
    c->tag = TAG_CONN;
    snprintf(c->docroot, sizeof c->docroot, "%s", ((Tfs *)tfs)->docroot);
    c->timeout = 10;
    snprintf(c->dateformat, sizeof c->dateformat, "YYYY-MM-DD");
    track(c);
    *hConn = c;
    return sOKAY;
}

/* ---- connections and databases ---------------------------------------------------------- */

static void releaseStmt(Stmt *s)
{
    sqlite3_finalize(s->st);
    s->st = NULL;
    s->row = ROW_NONE;
}

static void closeDb(Conn *c)
{
    for (int i = 0; i < c->nstmts; i++)
        releaseStmt(c->stmts[i]);
    sqlite3_close(c->db);
    c->db = NULL;
    c->dbname[0] = 0;
    c->txtype = transTypeNone;
}

static void freeParams(Stmt *s)
{
    for (int i = 0; s->params && i < s->nparams; i++)
        free(s->params[i].data);
    free(s->params);
    s->params = NULL;
}

static void freeStmt(Stmt *s)
{
    untrack(s);
    releaseStmt(s);
    freeParams(s);
    free(s->storage);
    free(s->sql);
    free(s);
}

EXPORT int rdm_sqlConnect(void *h, const char *tfsloc, const char *uris, int mode)
{
    CONN(h);
    (void)c; (void)tfsloc; (void)uris; (void)mode;
    return sOKAY;
}

EXPORT int rdm_sqlDisconnect(void *h)
{
    CONN(h);
    closeDb(c);
    return sOKAY;
}

EXPORT int rdm_sqlFree(void *h)
{
    CONN(h);
    closeDb(c);
    for (int i = 0; i < c->nstmts; i++)
        freeStmt(c->stmts[i]);
    free(c->stmts);
    untrack(c);
    free(c);
    return sOKAY;
}

static void dbnameFunction(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    (void)argc; (void)argv;
    sqlite3_result_text(ctx, ((Conn *)sqlite3_user_data(ctx))->dbname, -1, SQLITE_TRANSIENT);
}

static void adoTypeFunction(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    (void)argc;
    int i = typeIndex((const char *)sqlite3_value_text(argv[0]));
    sqlite3_result_text(ctx, i < 0 ? "System.Object" : typemap[i].ado, -1, SQLITE_STATIC);
}

/* The catalog that RdmConnection.GetSchema queries, as TEMP views over SQLite's own. */
static const char *catalog =
    "create temp view \"sys$table\"(dbname, name, type) as select rdm_dbname(), name, upper(type)"
    " from main.sqlite_master where type in ('table', 'view') and name not like 'sqlite%';"
    "create temp view \"sys$column\"(dbname, tabname, name, colno, ado_type, nullable) as"
    " select rdm_dbname(), t.name, p.name, p.cid + 1, rdm_ado_type(p.type), not (p.\"notnull\" or p.pk > 0)"
    " from main.sqlite_master t, pragma_table_info(t.name) p where t.type in ('table', 'view') and t.name not like 'sqlite%';"
    "create temp view \"sys$key\"(dbname, tabname, name, colname, colno, is_primary) as"
    " select rdm_dbname(), t.name, 'PRIMARY', p.name, p.pk, 1 from main.sqlite_master t, pragma_table_info(t.name) p"
    " where t.type = 'table' and p.pk > 0 union all"
    " select rdm_dbname(), t.name, l.name, i.name, i.seqno + 1, 0 from main.sqlite_master t, pragma_index_list(t.name) l,"
    " pragma_index_info(l.name) i where t.type = 'table' and l.origin <> 'pk';"
    "create temp view \"sys$fkey\"(fkdbname, fktabname, fk_name, fkcolname, key_seq, pktabname, pk_name,"
    " update_rule, delete_rule) as select rdm_dbname(), t.name, t.name || '_fk' || f.id, f.\"from\", f.seq + 1,"
    " f.\"table\", 'PRIMARY', f.on_update, f.on_delete from main.sqlite_master t, pragma_foreign_key_list(t.name) f"
    " where t.type = 'table';";

static int createTypeView(Conn *c)
{
    char *sql = sqlite3_mprintf("create temp view \"sys$type_ado\"(type_name, data_type, column_size,"
        " create_format, create_parameters, ado_type, auto_increment, best_match, case_sensitive,"
        " fixed_length, fixed_prec_scale, long_type, nullable, searchable, searchable_like, unsigned,"
        " max_scale, min_scale, concurrency_type, supports_literals, literal_prefix, literal_suffix) as values");
    for (int i = 0; i < NTYPES; i++) {
        int family = typemap[i].type & 0xff, text = family == tCHAR, bin = family == tBINARY;
        int lob = typemap[i].size == 2147483647, sized = (text || bin) && !lob, dec = typemap[i].type == tBCD;
        char *row = sqlite3_mprintf("%s%s(%Q, %d, %d, %Q, %Q, %Q, 0, 1, %d, %d, 0, %d, 1, 1, %d, 0, %d, 0, null, 1, %Q, %Q)",
            sql, i ? "," : "", typemap[i].pattern, typemap[i].type, typemap[i].size,
            sized ? "%s(%d)" : dec ? "%s(%d,%d)" : typemap[i].pattern, sized ? "length" : dec ? "precision,scale" : NULL,
            typemap[i].ado, text, !(sized && strstr(typemap[i].pattern, "VAR")) && !lob, lob, text,
            dec ? 32 : 0, text ? "'" : bin ? "x'" : NULL, text || bin ? "'" : NULL);
        sqlite3_free(sql);
        sql = row;
    }
    int code = exec(c, NULL, sql);
    sqlite3_free(sql);
    return code;
}

EXPORT int rdm_sqlOpenDatabase(void *h, const char *name, int mode)
{
    CONN(h);
    if (!name || !*name)
        return sOKAY;
    if (c->db)
        closeDb(c);
    const char *base = strrchr(name, '/') ? strrchr(name, '/') + 1 : name;
    char path[8192];
    snprintf(path, sizeof path, "%s/%s.db", c->docroot, base);
    int exists = access(path, F_OK) == 0;
    if (exists && (mode & OPEN_EXCL))
        return fail(c, NULL, eDBEXISTS, "database exists");
    if (!exists && !(mode & OPEN_CREAT))
        return fail(c, NULL, eNODB, "database not found");
    int flags = (mode & OPEN_READONLY) ? SQLITE_OPEN_READONLY : SQLITE_OPEN_READWRITE | SQLITE_OPEN_CREATE;
    if (sqlite3_open_v2(path, &c->db, flags, NULL) != SQLITE_OK) {
        fail(c, NULL, eNODB, sqlite3_errmsg(c->db));
        sqlite3_close(c->db);
        c->db = NULL;
        return eNODB;
    }
    snprintf(c->dbname, sizeof c->dbname, "%s", base);
    sqlite3_busy_timeout(c->db, c->timeout * 1000);
    sqlite3_create_function(c->db, "rdm_dbname", 0, SQLITE_UTF8, c, dbnameFunction, NULL, NULL);
    sqlite3_create_function(c->db, "rdm_ado_type", 1, SQLITE_UTF8 | SQLITE_DETERMINISTIC, NULL, adoTypeFunction, NULL, NULL);
    int code = exec(c, NULL, "pragma foreign_keys = on");
    if (code == sOKAY && (mode & OPEN_TRUNC)) {
        sqlite3_db_config(c->db, SQLITE_DBCONFIG_RESET_DATABASE, 1, 0);
        code = exec(c, NULL, "vacuum");
        sqlite3_db_config(c->db, SQLITE_DBCONFIG_RESET_DATABASE, 0, 0);
    }
    if (code == sOKAY && !(mode & OPEN_READONLY))
        code = exec(c, NULL, (mode & OPEN_EXCLUSIVE) ? "pragma locking_mode = exclusive" : "pragma journal_mode = wal");
    if (code == sOKAY)
        code = exec(c, NULL, catalog);
    if (code == sOKAY)
        code = createTypeView(c);
    if (code != sOKAY)
        closeDb(c);
    return code;
}

EXPORT int rdm_sqlCloseDatabase(void *h, const char *name)
{
    CONN(h);
    (void)name;
    closeDb(c);
    return sOKAY;
}

static int parseBool(const char *v)
{
    return !strcasecmp(v, "true") ? 1 : !strcasecmp(v, "false") ? 0 : -1;
}

EXPORT int rdm_sqlSetOption(void *h, const char *key, const char *value)
{
    CONN(h);
    if (!key || !value)
        return eINVARG;
    if (!strcasecmp(key, "AutoCommit") || !strcasecmp(key, "SnapshotMode")) {
        int b = parseBool(value);
        if (b < 0)
            return fail(c, NULL, eINVOPTIONVALUE, "true or false expected");
        *(!strcasecmp(key, "AutoCommit") ? &c->autocommit : &c->snapshot) = b;
    } else if (!strcasecmp(key, "timeout")) {
        char *end;
        long t = strtol(value, &end, 10);
        if (!*value || *end || t < 0 || t > INT32_MAX / 1000)
            return fail(c, NULL, eINVOPTIONVALUE, "timeout must be 0 or more seconds");
        c->timeout = (int)t;
        if (c->db)
            sqlite3_busy_timeout(c->db, c->timeout * 1000);
    } else if (!strcasecmp(key, "dateFormat"))
        snprintf(c->dateformat, sizeof c->dateformat, "%s", value);
    else if (!strcasecmp(key, "DefaultOpenMode"))
        snprintf(c->openmode, sizeof c->openmode, "%s", value);
    else
        return fail(c, NULL, eINVOPTION, "unknown option");
    return sOKAY;
}

EXPORT int rdm_sqlGetOption(void *h, const char *key, char *value, size_t bytesIn, size_t *bytesOut)
{
    CONN(h);
    char v[64];
    if (!strcasecmp(key, "AutoCommit") || !strcasecmp(key, "SnapshotMode"))
        snprintf(v, sizeof v, "%s", (!strcasecmp(key, "AutoCommit") ? c->autocommit : c->snapshot) ? "true" : "false");
    else if (!strcasecmp(key, "timeout"))
        snprintf(v, sizeof v, "%d", c->timeout);
    else if (!strcasecmp(key, "dateFormat") || !strcasecmp(key, "DefaultOpenMode"))
        snprintf(v, sizeof v, "%s", !strcasecmp(key, "dateFormat") ? c->dateformat : c->openmode);
    else
        return eINVOPTION;
    if (value && bytesIn)
        snprintf(value, bytesIn, "%s", v);
    if (bytesOut)
        *bytesOut = strlen(v);
    return strlen(v) < bytesIn ? sOKAY : sTRUNCATE;
}

EXPORT int rdm_sqlGetDateTimeFormat(void *h, int32_t *dateFormat, char *separator, int32_t *timeFormat)
{
    CONN(h);
    (void)c;
    *dateFormat = 2; /* RDM_YYYYMMDD */
    *separator = '-';
    *timeFormat = 7; /* RDM_HHMMSSFFFF */
    return sOKAY;
}

EXPORT int rdm_sqlTransStatus(void *h, int32_t *type)
{
    CONN(h);
    *type = c->db && !sqlite3_get_autocommit(c->db) ? (c->txtype ? c->txtype : transTypeUpdate) : transTypeNone;
    return sOKAY;
}

EXPORT int rdm_sqlTransact(void *h, int type, int trType, const char *id)
{
    CONN(h);
    if (!c->db)
        return fail(c, NULL, eDBNOTOPEN, "database not open");
    int open = !sqlite3_get_autocommit(c->db), code;
    char *sql = NULL;
    if (type == sqlSTART) {
        if (c->txtype)
            return fail(c, NULL, eTRACTIVE, "a transaction is active");
        code = open ? sOKAY : exec(c, NULL, trType == transTypeRead ? "begin" : "begin immediate");
        if (code == sOKAY)
            c->txtype = trType == transTypeRead ? transTypeRead : transTypeUpdate;
        return code;
    }
    if (type == sqlROLLBACK && trType == transTypeNone && id && *id)
        sql = sqlite3_mprintf("rollback to \"%w\"", id);
    else if (type == sqlSAVEPOINT || type == sqlRELEASE)
        sql = sqlite3_mprintf(type == sqlSAVEPOINT ? "savepoint \"%w\"" : "release \"%w\"", id ? id : "");
    else if (type != sqlCOMMIT && type != sqlROLLBACK)
        return fail(c, NULL, eINVARG, "not a transaction statement");
    if (!open) {
        sqlite3_free(sql);
        c->txtype = transTypeNone;
        return fail(c, NULL, eTRNOTACT, "no transaction is active");
    }
    code = exec(c, NULL, sql ? sql : type == sqlCOMMIT ? "commit" : "rollback");
    if (!sql && (code == sOKAY || sqlite3_get_autocommit(c->db)))
        c->txtype = transTypeNone;
    sqlite3_free(sql);
    return code;
}

static int copyError(int errcode, const char *msg, int *code, char *buffer, int len)
{
    *code = errcode;
    if (buffer && len > 0)
        snprintf(buffer, len, "%s", msg);
    return (int)strlen(msg) < len ? sOKAY : sTRUNCATE;
}

EXPORT int rdm_sqlGetLastError(void *h, int *code, char *buffer, int len)
{
    CONN(h);
    return copyError(c->errcode, c->errmsg, code, buffer, len);
}

EXPORT int rdm_stmtGetLastError(void *h, int *code, char *buffer, int len)
{
    STMT(h);
    return copyError(s->errcode, s->errmsg, code, buffer, len);
}

/* The state and message are the engine's own: the caller copies them and never frees them. */
EXPORT int rdm_getErrorMsg(int code, const char **state, const char **message)
{
    static _Thread_local char text[64];
    snprintf(text, sizeof text, "RDM %s %d", code < 0 ? "error" : "status", code);
    *state = code == sOKAY ? "00000" : code > 0 ? "01000" : "HY000";
    *message = text;
    return sOKAY;
}

/* ---- statements ------------------------------------------------------------------------- */

EXPORT int rdm_sqlAllocStmt(void *h, void **hStmt)
{
    CONN(h);
    Stmt *s = calloc(1, sizeof *s);
    s->tag = TAG_STMT;
    s->conn = c;
    c->stmts = realloc(c->stmts, (c->nstmts + 1) * sizeof *c->stmts);
    c->stmts[c->nstmts++] = s;
    snprintf(s->cursor, sizeof s->cursor, "CURSOR_%d", c->nstmts);
    track(s);
    *hStmt = s;
    return sOKAY;
}

EXPORT int rdm_stmtClose(void *h)
{
    STMT(h);
    if (s->st)
        sqlite3_reset(s->st);
    s->row = ROW_NONE;
    s->dae = 0;
    return sOKAY;
}

EXPORT int rdm_stmtFree(void *h)
{
    STMT(h);
    Conn *c = s->conn;
    for (int i = 0; i < c->nstmts; i++)
        if (c->stmts[i] == s)
            c->stmts[i] = c->stmts[--c->nstmts];
    freeStmt(s);
    return sOKAY;
}

static int isIdent(int ch)
{
    return isalnum(ch) || ch == '_' || ch == '$';
}

/* The byte after p, past the whole of a quoted string or name that starts there. */
static const char *skipQuoted(const char *p)
{
    if (*p == '\'' || *p == '"' || *p == '`' || *p == '[') {
        char end = *p == '[' ? ']' : *p;
        for (p++; *p && *p != end; p++)
            ;
        return *p ? p + 1 : p;
    }
    return p + 1;
}

/* The ')' that closes the '(' at open, with the first ',' at its own depth in *comma. */
static const char *closing(const char *open, const char **comma)
{
    int depth = 0;
    for (const char *p = open; *p; ) {
        if (*p == '(')
            depth++;
        else if (*p == ')' && --depth == 0)
            return p;
        else if (*p == ',' && depth == 1 && comma && !*comma)
            *comma = p;
        p = (*p == '(' || *p == ')' || *p == ',') ? p + 1 : skipQuoted(p);
    }
    return NULL;
}

/* RDM's convert(expr, type) is SQLite's cast(expr as type). */
static char *rewriteConvert(char *sql)
{
    for (const char *p = sql; *p; p = skipQuoted(p)) {
        if (strncasecmp(p, "convert", 7) || (p > sql && isIdent((unsigned char)p[-1])))
            continue;
        const char *open = p + 7, *comma = NULL, *close;
        while (isspace((unsigned char)*open))
            open++;
        if (*open != '(' || !(close = closing(open, &comma)) || !comma)
            continue;
        char *out = sqlite3_mprintf("%.*scast(%.*s as %.*s)%s", (int)(p - sql), sql, (int)(comma - open - 1),
                                    open + 1, (int)(close - comma - 1), comma + 1, close + 1);
        char *copy = strdup(out);
        sqlite3_free(out);
        free(sql);
        return rewriteConvert(copy);
    }
    return sql;
}

/* A text that is only name(args), as RdmCommand builds for a stored procedure, runs as a
   table-valued function. */
static char *rewriteCall(char *sql)
{
    const char *p = sql, *name;
    while (isspace((unsigned char)*p))
        p++;
    for (name = p; isIdent((unsigned char)*p) || *p == '.'; p++)
        ;
    if (p == name || sqlite3_keyword_check(name, (int)(p - name)))
        return sql;
    while (isspace((unsigned char)*p))
        p++;
    const char *close = *p == '(' ? closing(p, NULL) : NULL;
    if (!close)
        return sql;
    for (p = close + 1; isspace((unsigned char)*p) || *p == ';'; p++)
        ;
    if (*p)
        return sql;
    char *out = malloc(strlen(sql) + 16);
    sprintf(out, "select * from %s", sql);
    free(sql);
    return out;
}

static int statementType(const char *sql)
{
    static const struct { const char *word; int type; } words[] = {
        { "select", sqlSELECT }, { "with", sqlSELECT }, { "values", sqlSELECT }, { "pragma", sqlSELECT },
        { "insert", sqlINSERT }, { "update", sqlUPDATE }, { "delete", sqlDELETE },
        { "create", sqlDDL }, { "drop", sqlDDL }, { "alter", sqlDDL } };
    while (isspace((unsigned char)*sql) || *sql == '(')
        sql++;
    size_t n = 0;
    while (isalpha((unsigned char)sql[n]))
        n++;
    for (size_t i = 0; i < sizeof words / sizeof words[0]; i++)
        if (n == strlen(words[i].word) && !strncasecmp(sql, words[i].word, n))
            return words[i].type;
    return sqlNOSTMT;
}

/* Prepares the statement that starts at text; an empty one gives sNODATA. */
static int prepareNext(Stmt *s, const char *text)
{
    Conn *c = s->conn;
    releaseStmt(s);
    freeParams(s);
    s->nparams = s->ncols = s->dae = 0;
    s->rowcount = 0;
    while (*text) {
        int rc = sqlite3_prepare_v2(c->db, text, -1, &s->st, &s->next);
        if (rc != SQLITE_OK)
            return sqlFail(c, s, rc);
        if (s->st)
            break;
        text = s->next;
    }
    if (!s->st)
        return sNODATA;
    s->type = statementType(sqlite3_sql(s->st));
    s->nparams = sqlite3_bind_parameter_count(s->st);
    s->ncols = sqlite3_column_count(s->st);
    s->params = calloc(s->nparams + 1, sizeof *s->params);
    s->storage = realloc(s->storage, (s->ncols + 1) * sizeof *s->storage);
    return sOKAY;
}

static int prepare(Stmt *s, const char *query, int32_t *type, uint16_t *nparams, uint16_t *ncols)
{
    Conn *c = s->conn;
    if (!c->db)
        return fail(c, s, eDBNOTOPEN, "database not open");
    free(s->sql);
    s->sql = rewriteCall(rewriteConvert(strdup(query ? query : "")));
    int code = prepareNext(s, s->sql);
    if (code == sNODATA)
        code = fail(c, s, eSYNTAX, "empty statement");
    if (code == sOKAY) {
        *type = s->type;
        *nparams = (uint16_t)s->nparams;
        *ncols = (uint16_t)s->ncols;
    }
    return code;
}

EXPORT int rdm_stmtPrepareEx(void *h, const char *query, unsigned lineno, const char *file,
                             int32_t *type, uint16_t *nparams, uint16_t *ncols)
{
    STMT(h);
    (void)lineno; (void)file;
    return prepare(s, query, type, nparams, ncols);
}

static int bindAll(Stmt *s)
{
    sqlite3_reset(s->st);
    sqlite3_clear_bindings(s->st);
    for (int i = 1; i <= s->nparams; i++) {
        Param *p = &s->params[i - 1];
        int rc = SQLITE_OK;
        switch (p->kind) {
        case P_INT: rc = sqlite3_bind_int64(s->st, i, p->i); break;
        case P_REAL: rc = sqlite3_bind_double(s->st, i, p->d); break;
        case P_TEXT: case P_DAE_CLOB:
            rc = sqlite3_bind_text(s->st, i, p->data ? (char *)p->data : "", (int)p->len, SQLITE_STATIC); break;
        case P_TEXT16: rc = sqlite3_bind_text16(s->st, i, p->data, (int)p->len, SQLITE_STATIC); break;
        case P_BLOB: case P_DAE_BLOB:
            rc = sqlite3_bind_blob(s->st, i, p->data ? (void *)p->data : "", (int)p->len, SQLITE_STATIC); break;
        }
        if (rc != SQLITE_OK)
            return sqlFail(s->conn, s, rc);
    }
    return sOKAY;
}

/* Runs the prepared statement: one with result columns steps once and keeps that row for the
   first Fetch; any other runs to completion. */
static int run(Stmt *s)
{
    Conn *c = s->conn;
    int code = bindAll(s);
    if (code != sOKAY)
        return code;
    if (c->txtype == transTypeRead && !sqlite3_stmt_readonly(s->st))
        return fail(c, s, eREADONLY, "a read transaction refuses writes");
    if (!c->autocommit && sqlite3_get_autocommit(c->db) && (code = exec(c, s, "begin")) != sOKAY)
        return code;
    int rc = sqlite3_step(s->st);
    if (rc == SQLITE_ROW && s->ncols > 0) {
        s->row = ROW_PENDING;
        return sOKAY;
    }
    while (rc == SQLITE_ROW)
        rc = sqlite3_step(s->st);
    if (rc != SQLITE_DONE) {
        code = sqlFail(c, s, rc);
        sqlite3_reset(s->st);
        s->row = ROW_NONE;
        return code;
    }
    s->row = ROW_DONE;
    if (s->type == sqlINSERT || s->type == sqlUPDATE || s->type == sqlDELETE)
        s->rowcount = (uint64_t)sqlite3_changes(c->db);
    return sOKAY;
}

EXPORT int rdm_stmtExecuteDirectEx(void *h, const char *query, int32_t *type, uint16_t *nparams,
                                   uint16_t *ncols, void *gkInfo)
{
    STMT(h);
    (void)gkInfo;
    int code = prepare(s, query, type, nparams, ncols);
    return code == sOKAY ? run(s) : code;
}

EXPORT int rdm_stmtExecute(void *h)
{
    STMT(h);
    if (!s->st)
        return fail(s->conn, s, s->conn->db ? eSQL_INVSTATE : eDBNOTOPEN, "statement not prepared");
    s->rowcount = 0;
    for (int i = 0; i < s->nparams; i++)
        if (s->params[i].kind == P_DAE_BLOB || s->params[i].kind == P_DAE_CLOB) {
            s->dae = 0;
            s->row = ROW_NONE;
            return sNEEDDATA;
        }
    return run(s);
}

EXPORT int rdm_stmtParamData(void *h, uint16_t *parno, void *value)
{
    STMT(h);
    (void)value;
    if (s->dae > 0) {
        Param *p = &s->params[s->dae - 1];
        if (p->kind == P_DAE_CLOB && p->len > 0 && p->data[p->len - 1] == 0)
            p->len--;
    }
    for (int i = s->dae; i < s->nparams; i++)
        if (s->params[i].kind == P_DAE_BLOB || s->params[i].kind == P_DAE_CLOB) {
            s->dae = i + 1;
            free(s->params[i].data);
            s->params[i].data = NULL;
            s->params[i].len = 0;
            *parno = (uint16_t)s->dae;
            return sNEEDDATA;
        }
    s->dae = 0;
    *parno = 0;
    return run(s);
}

EXPORT int rdm_stmtPutData(void *h, const unsigned char *data, uint64_t len)
{
    STMT(h);
    if (s->dae <= 0)
        return fail(s->conn, s, eSQL_INVSTATE, "no parameter is waiting for data");
    Param *p = &s->params[s->dae - 1];
    p->data = realloc(p->data, p->len + len + 1);
    memcpy(p->data + p->len, data, len);
    p->len += len;
    return sOKAY;
}

EXPORT int rsqlMoreResults(void *h)
{
    STMT(h);
    if (!s->st || !s->next)
        return sNODATA;
    const char *next = s->next;
    int code = prepareNext(s, next);
    return code == sOKAY ? run(s) : code;
}

/* ---- parameters ------------------------------------------------------------------------- */

static Param *param(Stmt *s, uint16_t parno)
{
    if (!s->st || parno < 1 || parno > s->nparams) {
        fail(s->conn, s, eSQL_PARNUMBER, "no such parameter");
        return NULL;
    }
    Param *p = &s->params[parno - 1];
    free(p->data);
    memset(p, 0, sizeof *p);
    return p;
}

static int setBytes(Stmt *s, uint16_t parno, int kind, const void *data, size_t len)
{
    Param *p = param(s, parno);
    if (!p)
        return eSQL_PARNUMBER;
    p->kind = kind;
    p->data = malloc(len + 1);
    memcpy(p->data, data, len);
    p->len = len;
    return sOKAY;
}

static int setInt(Stmt *s, uint16_t parno, int64_t v)
{
    Param *p = param(s, parno);
    if (!p)
        return eSQL_PARNUMBER;
    p->kind = P_INT;
    p->i = v;
    return sOKAY;
}

#define ASSIGN_INT(fn, type) \
    EXPORT int fn(void *h, const char *name, uint16_t parno, type v) { STMT(h); (void)name; return setInt(s, parno, v); }
ASSIGN_INT(rdm_stmtAssignInt8Param, int8_t)
ASSIGN_INT(rdm_stmtAssignInt16Param, int16_t)
ASSIGN_INT(rdm_stmtAssignInt32Param, int32_t)
ASSIGN_INT(rdm_stmtAssignInt64Param, int64_t)
ASSIGN_INT(rdm_stmtAssignDateParam, int32_t)
ASSIGN_INT(rdm_stmtAssignTimeParam, int32_t)

EXPORT int rdm_stmtAssignTimestampParam(void *h, const char *name, uint16_t parno, TimestampVal v)
{
    STMT(h);
    (void)name;
    return setInt(s, parno, (int64_t)v.date * 864000000 + v.time);
}

/* A parameter with no value of its own: null, or a blob or clob sent at execution. */
static int setKind(Stmt *s, uint16_t parno, int kind)
{
    Param *p = param(s, parno);
    if (!p)
        return eSQL_PARNUMBER;
    p->kind = kind;
    return sOKAY;
}

static int setReal(Stmt *s, uint16_t parno, double v)
{
    Param *p = param(s, parno);
    if (!p)
        return eSQL_PARNUMBER;
    p->kind = P_REAL;
    p->d = v;
    return sOKAY;
}

EXPORT int rdm_stmtAssignFloatParam(void *h, const char *name, uint16_t parno, float v)
{
    STMT(h);
    (void)name;
    return setReal(s, parno, v);
}

EXPORT int rdm_stmtAssignDoubleParam(void *h, const char *name, uint16_t parno, double v)
{
    STMT(h);
    (void)name;
    return setReal(s, parno, v);
}

EXPORT int rdm_stmtAssignNullParam(void *h, const char *name, uint16_t parno)
{
    STMT(h);
    (void)name;
    return setKind(s, parno, P_NULL);
}

EXPORT int rdm_stmtAssignStringParam(void *h, const char *name, uint16_t parno, const char *data)
{
    STMT(h);
    (void)name;
    return setBytes(s, parno, P_TEXT, data ? data : "", data ? strlen(data) : 0);
}

EXPORT int rdm_stmtAssignWStringParam(void *h, const char *name, uint16_t parno, const uint16_t *data)
{
    STMT(h);
    (void)name;
    size_t n = 0;
    while (data && data[n])
        n++;
    return setBytes(s, parno, P_TEXT16, data ? (const void *)data : "", n * 2);
}

EXPORT int rdm_stmtAssignBinaryParam(void *h, const char *name, uint16_t parno, const void *data, uint64_t len)
{
    STMT(h);
    (void)name;
    return setBytes(s, parno, P_BLOB, data, len);
}

EXPORT int rdm_stmtAssignGuidParam(void *h, const char *name, uint16_t parno, const void *data)
{
    STMT(h);
    (void)name;
    return setBytes(s, parno, P_BLOB, data, 16);
}

/* The 37-byte BCD of DecimalConverter: byte 0 the digit count, byte 0 less byte 1 the scale,
   byte 3 0xff when negative, one digit a byte from byte 5. */
void bcdToText(const unsigned char *bcd, char *text)
{
    int len = bcd[0] > 32 ? 32 : bcd[0], scale = (uint8_t)(bcd[0] - bcd[1]);
    char *t = text;
    if (len == 0) {
        strcpy(text, "0");
        return;
    }
    if (bcd[3] == 0xff)
        *t++ = '-';
    if (scale >= len) {
        t += sprintf(t, "0.");
        for (int i = len; i < scale; i++)
            *t++ = '0';
    }
    for (int i = 0; i < len; i++) {
        if (i == len - scale && scale < len)
            *t++ = '.';
        *t++ = (char)('0' + bcd[5 + i]);
    }
    *t = 0;
}

void textToBcd(const char *text, unsigned char *bcd)
{
    char digits[80];
    int n = 0, scale = 0, point = 0, neg = 0;
    memset(bcd, 0, 37);
    while (isspace((unsigned char)*text))
        text++;
    if (*text == '-' || *text == '+')
        neg = *text++ == '-';
    for (; *text && n < (int)sizeof digits; text++) {
        if (*text == '.')
            point = 1;
        else if (isdigit((unsigned char)*text)) {
            if (n > 0 || *text != '0')
                digits[n++] = *text;
            scale += point;
        } else
            break;
    }
    while (n > 32 && scale > 0)
        n--, scale--;
    bcd[3] = neg && n ? 0xff : 0x01;
    if (n == 0)
        return;
    bcd[0] = (unsigned char)n;
    bcd[1] = (unsigned char)(n - scale);
    for (int i = 0; i < n; i++)
        bcd[5 + i] = (unsigned char)(digits[i] - '0');
}

EXPORT int rdm_stmtAssignDecimalParam(void *h, const char *name, uint16_t parno, const unsigned char *data)
{
    STMT(h);
    (void)name;
    char text[80];
    bcdToText(data, text);
    return setBytes(s, parno, P_TEXT, text, strlen(text));
}

EXPORT int rdm_stmtAssignBlobParam(void *h, const char *name, uint16_t parno)
{
    STMT(h);
    (void)name;
    return setKind(s, parno, P_DAE_BLOB);
}

EXPORT int rdm_stmtAssignClobParam(void *h, const char *name, uint16_t parno)
{
    STMT(h);
    (void)name;
    return setKind(s, parno, P_DAE_CLOB);
}

/* ---- results ---------------------------------------------------------------------------- */

EXPORT int rdm_stmtGetRowCount(void *h, uint64_t *total)
{
    STMT(h);
    *total = s->rowcount;
    return sOKAY;
}

EXPORT int rdm_stmtGetCursorName(void *h, char *name, uint64_t strmax, uint64_t *len)
{
    STMT(h);
    if (name && strmax)
        snprintf(name, strmax, "%s", s->cursor);
    if (len)
        *len = strlen(s->cursor);
    return strlen(s->cursor) < strmax ? sOKAY : sTRUNCATE;
}

EXPORT int rdm_stmtSetCursorName(void *h, const char *name)
{
    STMT(h);
    if (!name || !*name)
        return fail(s->conn, s, eINVARG, "empty cursor name");
    snprintf(s->cursor, sizeof s->cursor, "%s", name);
    return sOKAY;
}

EXPORT int rdm_stmtFetch(void *h, void *result, uint16_t *ncols)
{
    STMT(h);
    (void)result;
    *ncols = (uint16_t)s->ncols;
    if (s->row != ROW_PENDING && s->row != ROW_ON)
        return sNODATA;
    int rc = s->row == ROW_PENDING ? SQLITE_ROW : sqlite3_step(s->st);
    if (rc == SQLITE_ROW) {
        s->row = ROW_ON;
        for (int i = 0; i < s->ncols; i++)
            s->storage[i] = sqlite3_column_type(s->st, i);
        return sOKAY;
    }
    s->row = ROW_DONE;
    return rc == SQLITE_DONE ? sNODATA : sqlFail(s->conn, s, rc);
}

/* The column's SqlType: from its declared type, else from the current value's storage class. */
static int columnType(Stmt *s, int col)
{
    int i = typeIndex(sqlite3_column_decltype(s->st, col));
    if (i >= 0)
        return typemap[i].type;
    switch (s->row == ROW_ON ? s->storage[col] : s->row == ROW_PENDING ? sqlite3_column_type(s->st, col) : SQLITE_NULL) {
    case SQLITE_INTEGER: return tINT64;
    case SQLITE_FLOAT: return tDOUBLE;
    case SQLITE_BLOB: return tVARBINARY;
    default: return tVARCHAR;
    }
}

/* Checks the column number and, for a value, that there is a row and that the value is not null. */
static int column(Stmt *s, uint16_t col, int value)
{
    if (!s->st || col < 1 || col > s->ncols)
        return fail(s->conn, s, eSQL_COLNUMBER, "no such column number");
    if (!value)
        return sOKAY;
    if (s->row != ROW_ON)
        return fail(s->conn, s, eSQL_INVSTATE, "no current row");
    return s->storage[col - 1] == SQLITE_NULL ? sNULLVAL : sOKAY;
}

#define COLUMN(h, col) STMT(h); int code_ = column(s, col, 1); if (code_ != sOKAY) return code_

EXPORT int rdm_stmtGetColumnType(void *h, uint16_t col, int32_t *type)
{
    STMT(h);
    int code = column(s, col, 0);
    if (code == sOKAY)
        *type = columnType(s, col - 1);
    return code;
}

EXPORT int rdm_stmtGetColumnString(void *h, uint16_t col, char *data, uint64_t len, uint64_t *length)
{
    COLUMN(h, col);
    const char *text = (const char *)sqlite3_column_text(s->st, col - 1);
    size_t n = (size_t)sqlite3_column_bytes(s->st, col - 1);
    if (data && len) {
        size_t copy = n < len - 1 ? n : len - 1;
        memcpy(data, text, copy);
        data[copy] = 0;
    }
    *length = n;
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnStringW(void *h, uint16_t col, uint16_t *data, uint64_t len, uint64_t *length)
{
    COLUMN(h, col);
    const uint16_t *text = sqlite3_column_text16(s->st, col - 1);
    size_t n = (size_t)sqlite3_column_bytes16(s->st, col - 1) / 2;
    if (data && len) {
        size_t copy = n < len - 1 ? n : len - 1;
        memcpy(data, text, copy * 2);
        data[copy] = 0;
    }
    *length = n;
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnBinary(void *h, uint16_t col, void *data, uint64_t len, uint64_t *length)
{
    COLUMN(h, col);
    const void *bytes = sqlite3_column_blob(s->st, col - 1);
    size_t n = (size_t)sqlite3_column_bytes(s->st, col - 1);
    if (data)
        memcpy(data, bytes, n < len ? n : len);
    *length = n;
    return sOKAY;
}

#define GET_INT(fn, type) \
    EXPORT int fn(void *h, uint16_t col, type *v) { COLUMN(h, col); *v = (type)sqlite3_column_int64(s->st, col - 1); return sOKAY; }
GET_INT(rdm_stmtGetColumnInt8, int8_t)
GET_INT(rdm_stmtGetColumnInt16, int16_t)
GET_INT(rdm_stmtGetColumnInt32, int32_t)
GET_INT(rdm_stmtGetColumnInt64, int64_t)

EXPORT int rdm_stmtGetColumnFloat(void *h, uint16_t col, float *v)
{
    COLUMN(h, col);
    *v = (float)sqlite3_column_double(s->st, col - 1);
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnDouble(void *h, uint16_t col, double *v)
{
    COLUMN(h, col);
    *v = sqlite3_column_double(s->st, col - 1);
    return sOKAY;
}

/* Day 1 is 1 January 0001, as DateTimeConverter counts. */
static int32_t dayNumber(int y, int m, int d)
{
    static const int before[] = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };
    int leap = (y % 4 == 0 && y % 100 != 0) || y % 400 == 0;
    int32_t n = d + before[(m - 1) % 12] + (m > 2 && leap);
    y--;
    return n + y * 365 + y / 4 - y / 100 + y / 400;
}

/* Ten-thousandths of a second since midnight from HH:MM:SS[.ffff]. */
static int32_t timeNumber(const char *t)
{
    int hh = 0, mm = 0, ss = 0, frac = 0, scale = 1000;
    sscanf(t, "%d:%d:%d", &hh, &mm, &ss);
    const char *dot = strchr(t, '.');
    for (const char *p = dot ? dot + 1 : ""; isdigit((unsigned char)*p) && scale; p++, scale /= 10)
        frac += (*p - '0') * scale;
    return ((hh * 60 + mm) * 60 + ss) * 10000 + frac;
}

static int64_t timestampNumber(Stmt *s, int col)
{
    if (s->storage[col] != SQLITE_TEXT)
        return sqlite3_column_int64(s->st, col);
    const char *t = (const char *)sqlite3_column_text(s->st, col);
    int y = 1, m = 1, d = 1;
    sscanf(t, "%d-%d-%d", &y, &m, &d);
    const char *time = strpbrk(t, " T");
    return (int64_t)dayNumber(y, m, d) * 864000000 + (time ? timeNumber(time + 1) : 0);
}

EXPORT int rdm_stmtGetColumnDate(void *h, uint16_t col, uint32_t *v)
{
    COLUMN(h, col);
    int64_t n = timestampNumber(s, col - 1);
    *v = (uint32_t)(s->storage[col - 1] == SQLITE_TEXT ? n / 864000000 : n);
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnTime(void *h, uint16_t col, uint32_t *v)
{
    COLUMN(h, col);
    *v = (uint32_t)(s->storage[col - 1] == SQLITE_TEXT
                    ? timeNumber((const char *)sqlite3_column_text(s->st, col - 1))
                    : sqlite3_column_int64(s->st, col - 1));
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnTimestamp(void *h, uint16_t col, TimestampVal *v)
{
    COLUMN(h, col);
    int64_t n = timestampNumber(s, col - 1);
    v->date = (int32_t)(n / 864000000);
    v->time = (int32_t)(n % 864000000);
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnGuid(void *h, uint16_t col, unsigned char *data)
{
    COLUMN(h, col);
    if (s->storage[col - 1] == SQLITE_TEXT) {
        const char *t = (const char *)sqlite3_column_text(s->st, col - 1);
        for (int i = 0; i < 16 && *t; t++)
            if (isxdigit((unsigned char)t[0]) && isxdigit((unsigned char)t[1])) {
                sscanf(t, "%2hhx", &data[i++]);
                t++;
            }
        return sOKAY;
    }
    size_t n = (size_t)sqlite3_column_bytes(s->st, col - 1);
    memset(data, 0, 16);
    memcpy(data, sqlite3_column_blob(s->st, col - 1), n < 16 ? n : 16);
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnDecimal(void *h, uint16_t col, unsigned char *data)
{
    COLUMN(h, col);
    char text[64];
    if (s->storage[col - 1] == SQLITE_FLOAT) {
        snprintf(text, sizeof text, "%.15g", sqlite3_column_double(s->st, col - 1));
        if (strchr(text, 'e'))
            snprintf(text, sizeof text, "%.20f", sqlite3_column_double(s->st, col - 1));
    } else
        snprintf(text, sizeof text, "%s", (const char *)sqlite3_column_text(s->st, col - 1));
    textToBcd(text, data);
    return sOKAY;
}

/* Large objects, read in chunks: a NULL buffer asks for the whole size. */
EXPORT int rdm_stmtGetColumnBlob(void *h, uint16_t col, uint64_t offset, void *data, uint64_t len, uint64_t *length)
{
    COLUMN(h, col);
    const unsigned char *bytes = sqlite3_column_blob(s->st, col - 1);
    uint64_t n = (uint64_t)sqlite3_column_bytes(s->st, col - 1);
    if (!data) {
        *length = n;
        return sOKAY;
    }
    if (offset >= n) {
        *length = 0;
        return sNODATA;
    }
    *length = n - offset < len ? n - offset : len;
    memcpy(data, bytes + offset, *length);
    return sOKAY;
}

/* Clob lengths and offsets count UTF-16 units, as .NET does: a four-byte sequence is a pair, two units. */
static size_t utf16Units(unsigned char byte)
{
    return (byte & 0xc0) == 0x80 ? 0 : (byte & 0xf8) == 0xf0 ? 2 : 1;
}

static size_t utf8Chars(const char *t, size_t bytes)
{
    size_t n = 0;
    for (size_t i = 0; i < bytes; i++)
        n += utf16Units((unsigned char)t[i]);
    return n;
}

/* The bytes of at most chars units, ending before a pair that does not fit whole. */
static size_t utf8Skip(const char *t, size_t bytes, uint64_t chars)
{
    size_t i = 0;
    for (; i < bytes && utf16Units((unsigned char)t[i]) <= chars; i++)
        chars -= utf16Units((unsigned char)t[i]);
    return i;
}

EXPORT int rdm_stmtGetColumnClob(void *h, uint16_t col, uint64_t offset, char *data, uint64_t len, uint64_t *length)
{
    COLUMN(h, col);
    const char *text = (const char *)sqlite3_column_text(s->st, col - 1);
    size_t bytes = (size_t)sqlite3_column_bytes(s->st, col - 1), total = utf8Chars(text, bytes);
    if (!data) {
        *length = total;
        return sOKAY;
    }
    if (offset >= total || len < 2) {
        *length = 0;
        if (data && len)
            *data = 0;
        return sNODATA;
    }
    size_t from = utf8Skip(text, bytes, offset), to = from + utf8Skip(text + from, bytes - from, len - 1);
    memcpy(data, text + from, to - from);
    data[to - from] = 0;
    *length = utf8Chars(text + from, to - from);
    return sOKAY;
}

EXPORT int rdm_stmtGetColumnWClob(void *h, uint16_t col, uint64_t offset, uint16_t *data, uint64_t len, uint64_t *length)
{
    COLUMN(h, col);
    const uint16_t *text = sqlite3_column_text16(s->st, col - 1);
    uint64_t total = (uint64_t)sqlite3_column_bytes16(s->st, col - 1) / 2;
    if (!data) {
        *length = total;
        return sOKAY;
    }
    if (offset >= total || len < 2) {
        *length = 0;
        if (len)
            *data = 0;
        return sNODATA;
    }
    *length = total - offset < len - 1 ? total - offset : len - 1;
    if ((text[offset + *length - 1] & 0xfc00) == 0xd800)
        --*length; /* a pair's first half: the pair goes whole into the next chunk */
    memcpy(data, text + offset, *length * 2);
    data[*length] = 0;
    return sOKAY;
}

/* ---- column descriptions ---------------------------------------------------------------- */

static void copyName(const char *name, char *buffer, uint64_t len, uint64_t *actual)
{
    if (!name)
        name = "";
    if (buffer && len)
        snprintf(buffer, len, "%s", name);
    if (actual)
        *actual = strlen(name);
}

EXPORT int rdm_stmtGetColDescr(void *h, int16_t colno, char *name, uint64_t len, uint64_t *actualLen,
                               int32_t *type, int16_t *elts, int16_t *width, int16_t *prec,
                               int16_t *scale, int16_t *nullable)
{
    STMT(h);
    int code = column(s, (uint16_t)colno, 0);
    if (code != sOKAY)
        return code;
    int col = colno - 1, t = columnType(s, col), i = typeIndex(sqlite3_column_decltype(s->st, col));
    const char *decl = sqlite3_column_decltype(s->st, col), *paren = decl ? strchr(decl, '(') : NULL;
    int a = 0, b = 0, notnull = 0, pk = 0;
    if (paren)
        sscanf(paren, "(%d,%d", &a, &b);
    const char *table = sqlite3_column_table_name(s->st, col);
    if (table)
        sqlite3_table_column_metadata(s->conn->db, sqlite3_column_database_name(s->st, col), table,
                                      sqlite3_column_origin_name(s->st, col), NULL, NULL, &notnull, &pk, NULL);
    copyName(sqlite3_column_name(s->st, col), name, len, actualLen);
    if (type)
        *type = t;
    if (elts)
        *elts = 1;
    if (width)
        *width = (int16_t)(paren && t != tBCD ? a : i >= 0 && typemap[i].size < 32767 ? typemap[i].size : 0);
    if (prec)
        *prec = (int16_t)(t == tBCD ? (paren ? a : 32) : 0);
    if (scale)
        *scale = (int16_t)(t == tBCD ? b : 0);
    if (nullable)
        *nullable = (int16_t)!(notnull || pk);
    return sOKAY;
}

EXPORT int rdm_stmtGetTableName(void *h, int16_t colno, char *dbname, uint64_t lenDb, uint64_t *actualDb,
                                char *tabname, uint64_t lenTab, uint64_t *actualTab)
{
    STMT(h);
    int code = column(s, (uint16_t)colno, 0);
    if (code != sOKAY)
        return code;
    const char *table = sqlite3_column_table_name(s->st, colno - 1);
    copyName(table ? s->conn->dbname : "", dbname, lenDb, actualDb);
    copyName(table, tabname, lenTab, actualTab);
    return sOKAY;
}
