/*
 * Stand-in for the RDM SQL server: rdmsqld [--port N] [--docroot DIR]. The real server can't be
 * had; this one listens on 127.0.0.1 (port 21553 by default), serves each client in a child
 * process until the client closes, and answers every request of the RPC framing that
 * src/Garrovia/Rdm/Util/Rdm.cs speaks by calling the engine stand-in (engine.c) function of the
 * same role. It prints one line with its port once it listens.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#include "engine.h"

static int client;
static FILE *out;
static unsigned char input[65536];
static size_t inputStart, inputEnd;

/* The client writes a request in many small pieces: each is acknowledged at once, so that its
   next piece is not held back waiting for the acknowledgement. */
static int readByte(void)
{
    if (inputStart == inputEnd) {
        int on = 1;
        setsockopt(client, IPPROTO_TCP, TCP_QUICKACK, &on, sizeof on);
        ssize_t n = recv(client, input, sizeof input, 0);
        if (n <= 0)
            return EOF;
        inputStart = 0;
        inputEnd = (size_t)n;
    }
    return input[inputStart++];
}

static void readExact(void *buffer, size_t n)
{
    for (size_t i = 0; i < n; i++) {
        int ch = readByte();
        if (ch == EOF)
            exit(0); /* the client has gone */
        ((unsigned char *)buffer)[i] = (unsigned char)ch;
    }
}

static uint64_t readNumber(int bytes)
{
    unsigned char b[8];
    uint64_t v = 0;
    readExact(b, bytes);
    for (int i = 0; i < bytes; i++)
        v = v << 8 | b[i];
    return v;
}

#define readI16() ((int16_t)readNumber(2))
#define readI32() ((int32_t)readNumber(4))
#define readU64() readNumber(8)
#define readHandle() ((void *)(uintptr_t)readNumber(8))

/* bytes and strings: an int32 count (-1 a null string), then the bytes; the caller frees them */
static unsigned char *readBytes(int32_t *count)
{
    *count = readI32();
    if (*count < 0)
        return NULL;
    unsigned char *b = malloc((size_t)*count + 1);
    readExact(b, (size_t)*count);
    b[*count] = 0;
    return b;
}

static char *readString(void)
{
    int32_t n;
    return (char *)readBytes(&n);
}

static void writeNumber(uint64_t v, int bytes)
{
    for (int i = bytes - 1; i >= 0; i--)
        fputc((int)(v >> (8 * i) & 0xff), out);
}

static void writeBytes(const void *data, size_t n)
{
    writeNumber(n, 4);
    fwrite(data, 1, n, out);
}

static void writeString(const char *s)
{
    writeBytes(s, strlen(s));
}

/* UTF-8 to UTF-16 and back, for the W functions; the caller frees the result. */
static uint16_t *toUtf16(const char *s)
{
    uint16_t *w = malloc((strlen(s) + 1) * sizeof *w), *p = w;
    for (const unsigned char *u = (const unsigned char *)s; *u; ) {
        uint32_t c = *u++;
        int more = c >= 0xf0 ? 3 : c >= 0xe0 ? 2 : c >= 0xc0 ? 1 : 0;
        c &= more ? 0x3f >> more : 0x7f;
        for (; more && *u; more--)
            c = c << 6 | (*u++ & 0x3f);
        if (c >= 0x10000) {
            *p++ = (uint16_t)(0xd800 + ((c - 0x10000) >> 10));
            c = 0xdc00 + (c & 0x3ff);
        }
        *p++ = (uint16_t)c;
    }
    *p = 0;
    return w;
}

static char *fromUtf16(const uint16_t *w, size_t n)
{
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xd800 && c < 0xdc00 && i + 1 < n)
            c = 0x10000 + ((c - 0xd800) << 10) + (w[++i] - 0xdc00);
        if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800)
            *p++ = (char)(0xc0 | c >> 6), *p++ = (char)(0x80 | (c & 0x3f));
        else if (c < 0x10000)
            *p++ = (char)(0xe0 | c >> 12), *p++ = (char)(0x80 | (c >> 6 & 0x3f)), *p++ = (char)(0x80 | (c & 0x3f));
        else
            *p++ = (char)(0xf0 | c >> 18), *p++ = (char)(0x80 | (c >> 12 & 0x3f)),
            *p++ = (char)(0x80 | (c >> 6 & 0x3f)), *p++ = (char)(0x80 | (c & 0x3f));
    }
    *p = 0;
    return s;
}

static uint16_t columnCount(void *stmt)
{
    uint16_t n = 0;
    while (rdm_stmtGetColDescr(stmt, (int16_t)(n + 1), NULL, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL) == sOKAY)
        n++;
    return n;
}

static void writeColumn(void *stmt, uint16_t col)
{
    int32_t type = 0;
    uint64_t n = 0;
    if (rdm_stmtGetColumnType(stmt, col, &type) != sOKAY || rdm_stmtGetColumnString(stmt, col, NULL, 0, &n) != sOKAY) {
        writeNumber(1, 2);
        return;
    }
    writeNumber(0, 2);
    writeNumber((uint32_t)type, 4);
    union { int8_t i8; int16_t i16; int32_t i32; int64_t i64; float f; double d; uint32_t u32; TimestampVal ts;
            unsigned char b[37]; } v;
    switch (type) {
    case 8: case 0x108: case 0x808: case 0x908: { /* CHAR, WCHAR, VARCHAR, WVARCHAR */
        char *s = malloc(n + 1);
        rdm_stmtGetColumnString(stmt, col, s, n + 1, &n);
        writeBytes(s, n);
        free(s);
        break;
    }
    case 6: case 0x806: { /* BINARY, VARBINARY */
        rdm_stmtGetColumnBinary(stmt, col, NULL, 0, &n);
        unsigned char *b = malloc(n + 1);
        rdm_stmtGetColumnBinary(stmt, col, b, n, &n);
        writeBytes(b, n);
        free(b);
        break;
    }
    case 0x8001: case 2: rdm_stmtGetColumnInt8(stmt, col, &v.i8); writeNumber((uint8_t)v.i8, 1); break;
    case 0x102: rdm_stmtGetColumnInt16(stmt, col, &v.i16); writeNumber((uint16_t)v.i16, 2); break;
    case 0x202: rdm_stmtGetColumnInt32(stmt, col, &v.i32); writeNumber((uint32_t)v.i32, 4); break;
    case 7: case 0x302: rdm_stmtGetColumnInt64(stmt, col, &v.i64); writeNumber((uint64_t)v.i64, 8); break;
    case 0x203: rdm_stmtGetColumnFloat(stmt, col, &v.f); writeNumber(v.u32, 4); break;
    case 0x303: rdm_stmtGetColumnDouble(stmt, col, &v.d); writeNumber((uint64_t)v.i64, 8); break;
    case 0x104: rdm_stmtGetColumnDate(stmt, col, &v.u32); writeNumber(v.u32, 4); break;
    case 0x204: rdm_stmtGetColumnTime(stmt, col, &v.u32); writeNumber(v.u32, 4); break;
    case 0x304:
        rdm_stmtGetColumnTimestamp(stmt, col, &v.ts);
        writeNumber((uint32_t)v.ts.date, 4);
        writeNumber((uint32_t)v.ts.time, 4);
        break;
    case 9: rdm_stmtGetColumnGuid(stmt, col, v.b); fwrite(v.b, 1, 16, out); break;
    case 5: rdm_stmtGetColumnDecimal(stmt, col, v.b); fwrite(v.b, 1, 37, out); break;
    default: break; /* BLOB, CLOB and WCLOB are read by their own requests */
    }
}

/* GetColumnBlob, GetColumnClob and GetColumnWClob: length 0 asks for the whole size. */
static void writeLob(int kind, void *stmt, uint16_t col, uint64_t offset, uint64_t length)
{
    uint64_t n = 0;
    void *buffer = length ? malloc(kind == 'B' ? length : length * 4 + 1) : NULL;
    int code = kind == 'B' ? rdm_stmtGetColumnBlob(stmt, col, offset, buffer, length, &n)
             : kind == 'C' ? rdm_stmtGetColumnClob(stmt, col, offset, buffer, length, &n)
                           : rdm_stmtGetColumnWClob(stmt, col, offset, buffer, length, &n);
    writeNumber((uint32_t)code, 4);
    if (code == sOKAY) {
        writeNumber(n, 8);
        if (kind == 'B' && length)
            writeBytes(buffer, n);
        else if (kind == 'C' && length)
            writeString(buffer);
        else if (length) {
            char *s = fromUtf16(buffer, n);
            writeString(s);
            free(s);
        }
    }
    free(buffer);
}

static void *tfs;

/* The reply's code; requests whose reply is the code alone get it after their call. */
#define REPLY(code) (writeNumber((uint32_t)(code), 4), replied = 1)

static void serve(void)
{
    char id[64];
    for (;;) {
        size_t n = 0;
        int ch;
        while ((ch = readByte()) != EOF && ch != '\n')
            if (ch != '\r' && n < sizeof id - 1)
                id[n++] = (char)ch;
        if (ch == EOF)
            return;
        id[n] = 0;
        int code = sOKAY, replied = 0;
        void *h = NULL, *made = NULL;
        char *name = NULL, *text = NULL;
        int32_t count;
        if (!strcmp(id, "SQL AllocConnect"))
            code = rdm_tfsAllocSql(tfs, &made);
        else if (!strcmp(id, "SQL GetErrorMsg")) {
            const char *state = NULL, *message = NULL;
            REPLY(code = rdm_getErrorMsg(readI32(), &state, &message));
            writeString(state);
            writeString(message);
        } else
            h = readHandle();

        if (!strcmp(id, "SQL AllocConnect") || !strcmp(id, "SQL GetErrorMsg")) {
        } else if (!strcmp(id, "SQL Connect")) {
            code = rdm_sqlConnect(h, "", NULL, 0);
        } else if (!strcmp(id, "SQL Disconnect")) {
            code = rdm_sqlDisconnect(h);
        } else if (!strcmp(id, "SQL FreeConn")) {
            code = rdm_sqlFree(h);
        } else if (!strcmp(id, "SQL OpenDatabase")) {
            name = readString();
            code = rdm_sqlOpenDatabase(h, name, readI32());
        } else if (!strcmp(id, "SQL CloseDB")) {
            name = readString();
            code = rdm_sqlCloseDatabase(h, name);
        } else if (!strcmp(id, "SQL SetOption")) {
            name = readString();
            text = readString();
            code = rdm_sqlSetOption(h, name, text);
        } else if (!strcmp(id, "SQL GetOptionIntoInt32")) {
            char value[64] = "";
            name = readString();
            code = rdm_sqlGetOption(h, name, value, sizeof value, NULL);
            REPLY(code);
            if (code == sOKAY)
                writeNumber((uint32_t)(!strcasecmp(value, "true") ? 1 : atoi(value)), 4);
        } else if (!strcmp(id, "SQL GetDateTimeFormat")) {
            int32_t date = 0, time = 0;
            char separator = 0;
            code = rdm_sqlGetDateTimeFormat(h, &date, &separator, &time);
            REPLY(code);
            if (code == sOKAY)
                writeNumber((uint16_t)date, 2), writeNumber((uint8_t)separator, 2), writeNumber((uint16_t)time, 2);
        } else if (!strcmp(id, "SQL TransStatus")) {
            int32_t type = 0;
            code = rdm_sqlTransStatus(h, &type);
            REPLY(code);
            if (code == sOKAY)
                writeNumber((uint16_t)type, 2);
        } else if (!strcmp(id, "SQL Transact")) {
            int type = readI16(), trType = readI16();
            text = readString();
            code = rdm_sqlTransact(h, type, trType, text);
        } else if (!strcmp(id, "SQL GetLastError") || !strcmp(id, "SQL GetErrorInfo")) {
            uint64_t max = readU64();
            int error = 0, len = max > 4096 ? 4096 : (int)max;
            char *buffer = calloc(1, (size_t)len + 1);
            code = !strcmp(id, "SQL GetLastError") ? rdm_sqlGetLastError(h, &error, buffer, len)
                                                 : rdm_stmtGetLastError(h, &error, buffer, len);
            REPLY(code);
            if (code == sOKAY || code == sTRUNCATE)
                writeNumber((uint32_t)error, 4), writeString(buffer);
            free(buffer);
        } else if (!strcmp(id, "SQL AllocStmt")) {
            code = rdm_sqlAllocStmt(h, &made);
        } else if (!strcmp(id, "SQL CloseStmt")) {
            code = rdm_stmtClose(h);
        } else if (!strcmp(id, "SQL FreeStmt")) {
            code = rdm_stmtFree(h);
        } else if (!strcmp(id, "SQL PrepareJNI") || !strcmp(id, "SQL ExecDirectEx")) {
            int direct = id[4] == 'E';
            int32_t type = 0;
            uint16_t params = 0, columns = 0;
            if (direct)
                readNumber(2);
            text = readString();
            readNumber(direct ? 2 : 6);
            code = direct ? rdm_stmtExecuteDirectEx(h, text, &type, &params, &columns, NULL)
                          : rdm_stmtPrepareEx(h, text, 0, NULL, &type, &params, &columns);
            REPLY(code);
            if (code == sOKAY || code == sTRUNCATE) {
                writeNumber((uint32_t)type, 4);
                writeNumber(params, 2);
                writeNumber(columns, 2);
                for (int i = 0; i < (direct ? 1 : params); i++)
                    writeNumber(0, direct ? 2 : 4); /* out parameters; tNOVAL for each parameter */
            }
        } else if (!strcmp(id, "SQL ExecuteEx")) {
            readNumber(4);
            code = rdm_stmtExecute(h);
            REPLY(code);
            if (code == sOKAY || code == sTRUNCATE)
                writeNumber(columnCount(h), 2), writeNumber(0, 2);
        } else if (!strcmp(id, "SQL ParamData")) {
            uint16_t parno = 0;
            code = rdm_stmtParamData(h, &parno, NULL);
            REPLY(code);
            if (code == sNEEDDATA)
                writeNumber(parno, 2);
        } else if (!strcmp(id, "SQL PutData")) {
            readNumber(4);
            unsigned char *data = readBytes(&count);
            code = rdm_stmtPutData(h, data, count < 0 ? 0 : (uint64_t)count);
            free(data);
        } else if (!strncmp(id, "SQL Assign", 10)) {
            const char *kind = id + 10;
            union { TimestampVal ts; uint32_t u32; uint64_t u64; unsigned char b[37]; } v;
            name = readString();
            uint16_t parno = (uint16_t)readNumber(2);
            if (!strcmp(kind, "NullParam"))
                code = rdm_stmtAssignNullParam(h, name, parno);
            else if (!strcmp(kind, "BlobParam"))
                code = rdm_stmtAssignBlobParam(h, name, parno);
            else if (!strcmp(kind, "ClobParam"))
                code = rdm_stmtAssignClobParam(h, name, parno);
            else if (!strcmp(kind, "StringParam")) {
                text = readString();
                code = rdm_stmtAssignStringParam(h, name, parno, text);
            } else if (!strcmp(kind, "WStringParam")) {
                text = readString();
                uint16_t *w = toUtf16(text ? text : "");
                code = rdm_stmtAssignWStringParam(h, name, parno, w);
                free(w);
            } else if (!strcmp(kind, "BinaryParam")) {
                unsigned char *data = readBytes(&count);
                code = rdm_stmtAssignBinaryParam(h, name, parno, data, count < 0 ? 0 : (uint64_t)count);
                free(data);
            } else if (!strcmp(kind, "Int8Param"))
                code = rdm_stmtAssignInt8Param(h, name, parno, (int8_t)readNumber(1));
            else if (!strcmp(kind, "Int16Param"))
                code = rdm_stmtAssignInt16Param(h, name, parno, readI16());
            else if (!strcmp(kind, "Int32Param"))
                code = rdm_stmtAssignInt32Param(h, name, parno, readI32());
            else if (!strcmp(kind, "Int64Param"))
                code = rdm_stmtAssignInt64Param(h, name, parno, (int64_t)readU64());
            else if (!strcmp(kind, "FloatParam")) {
                float f;
                v.u32 = (uint32_t)readNumber(4);
                memcpy(&f, &v.u32, sizeof f);
                code = rdm_stmtAssignFloatParam(h, name, parno, f);
            } else if (!strcmp(kind, "DoubleParam")) {
                double d;
                v.u64 = readU64();
                memcpy(&d, &v.u64, sizeof d);
                code = rdm_stmtAssignDoubleParam(h, name, parno, d);
            } else if (!strcmp(kind, "DateParam"))
                code = rdm_stmtAssignDateParam(h, name, parno, readI32());
            else if (!strcmp(kind, "TimeParam"))
                code = rdm_stmtAssignTimeParam(h, name, parno, readI32());
            else if (!strcmp(kind, "TimestampParam")) {
                v.ts.date = readI32();
                v.ts.time = readI32();
                code = rdm_stmtAssignTimestampParam(h, name, parno, v.ts);
            } else if (!strcmp(kind, "GuidParam")) {
                readExact(v.b, 16);
                code = rdm_stmtAssignGuidParam(h, name, parno, v.b);
            } else if (!strcmp(kind, "DecimalParam")) {
                readExact(v.b, 37);
                code = rdm_stmtAssignDecimalParam(h, name, parno, v.b);
            } else
                return; /* a request this server does not know: its fields can't be skipped */
        } else if (!strcmp(id, "SQL GetRowCount")) {
            uint64_t total = 0;
            code = rdm_stmtGetRowCount(h, &total);
            REPLY(code);
            if (code == sOKAY)
                writeNumber(total, 8);
        } else if (!strcmp(id, "SQL Fetch")) {
            uint16_t columns = 0;
            code = rdm_stmtFetch(h, NULL, &columns);
            REPLY(code);
            if (code == sOKAY || code == sTRUNCATE) {
                writeNumber(columns, 2);
                for (uint16_t col = 1; col <= columns; col++)
                    writeColumn(h, col);
            }
        } else if (!strcmp(id, "SQL GetColumnBlob") || !strcmp(id, "SQL GetColumnClob") || !strcmp(id, "SQL GetColumnWClob")) {
            uint16_t col = (uint16_t)readNumber(2);
            uint64_t offset = readU64(), length = readU64();
            writeLob(id[13], h, col, offset, length);
            replied = 1;
        } else if (!strcmp(id, "SQL GetColDescr")) {
            int16_t col = readI16(), width = 0, prec = 0, scale = 0, nullable = 0, elts = 0;
            int32_t type = 0;
            uint64_t len = 0;
            code = rdm_stmtGetColDescr(h, col, NULL, 0, &len, NULL, NULL, NULL, NULL, NULL, NULL);
            text = calloc(1, len + 1);
            if (code == sOKAY)
                code = rdm_stmtGetColDescr(h, col, text, len + 1, NULL, &type, &elts, &width, &prec, &scale, &nullable);
            REPLY(code);
            if (code == sOKAY) {
                writeString(text);
                writeNumber((uint32_t)type, 4);
                writeNumber((uint16_t)width, 2), writeNumber((uint16_t)prec, 2);
                writeNumber((uint16_t)scale, 2), writeNumber((uint16_t)nullable, 2);
            }
        } else if (!strcmp(id, "SQL GetTableName")) {
            int16_t col = readI16();
            uint64_t dbLen = 0, tabLen = 0;
            code = rdm_stmtGetTableName(h, col, NULL, 0, &dbLen, NULL, 0, &tabLen);
            name = calloc(1, dbLen + 1);
            text = calloc(1, tabLen + 1);
            if (code == sOKAY)
                code = rdm_stmtGetTableName(h, col, name, dbLen + 1, NULL, text, tabLen + 1, NULL);
            REPLY(code);
            if (code == sOKAY)
                writeString(name), writeString(text);
        } else if (!strcmp(id, "SQL GetCursorName")) {
            char cursor[256] = "";
            code = rdm_stmtGetCursorName(h, cursor, sizeof cursor, NULL);
            REPLY(code);
            if (code == sOKAY)
                writeString(cursor);
        } else if (!strcmp(id, "SQL SetCursorName")) {
            text = readString();
            code = rdm_stmtSetCursorName(h, text);
        } else if (!strcmp(id, "SQL MoreResults")) {
            code = rsqlMoreResults(h);
            REPLY(code);
            if (code == sOKAY)
                writeNumber(columnCount(h), 2);
        } else {
            return; /* a request this server does not know: its fields can't be skipped */
        }

        if (!replied) {
            writeNumber((uint32_t)code, 4);
            if (code == sOKAY && made)
                writeNumber((uint64_t)(uintptr_t)made, 8);
        }
        free(name);
        free(text);
        fflush(out);
    }
}

int main(int argc, char **argv)
{
    int port = 21553;
    const char *docroot = ".";
    for (int i = 1; i + 1 < argc; i += 2) {
        if (!strcmp(argv[i], "--port"))
            port = atoi(argv[i + 1]);
        else if (!strcmp(argv[i], "--docroot"))
            docroot = argv[i + 1];
    }
    int listener = socket(AF_INET, SOCK_STREAM, 0), on = 1;
    setsockopt(listener, SOL_SOCKET, SO_REUSEADDR, &on, sizeof on);
    struct sockaddr_in addr = { .sin_family = AF_INET, .sin_port = htons((uint16_t)port) };
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    socklen_t len = sizeof addr;
    if (bind(listener, (struct sockaddr *)&addr, sizeof addr) || listen(listener, 16) ||
        getsockname(listener, (struct sockaddr *)&addr, &len)) {
        perror("rdmsqld");
        return 1;
    }
    signal(SIGCHLD, SIG_IGN);
    printf("rdmsqld listening on 127.0.0.1 port %d\n", ntohs(addr.sin_port));
    fflush(stdout);
    for (;;) {
        client = accept(listener, NULL, NULL);
        if (client < 0)
            continue;
        if (fork() == 0) {
            close(listener);
            char options[4200];
            snprintf(options, sizeof options, "docroot=%s", docroot);
            if (rdm_rdmAllocTFS(options, &tfs) != sOKAY)
                return 1;
            out = fdopen(client, "wb");
            serve();
            return 0;
        }
        close(client);
    }
}
