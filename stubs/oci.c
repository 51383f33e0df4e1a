/* Stand-in for Oracle's client library (libclntsh.so) and its server together, which can't be
 * had here: only the OCI calls that System.Data.OracleClient makes for Open, ExecuteNonQuery
 * with or without bound names, and Close. The Data Source is the path of a SQLite file, which
 * holds the data; each statement runs there, with `truncate table` turned into a DELETE and
 * to_date(text, 'mm/dd/yyyy') registered as a function. Any user and password are accepted. */
#include <sqlite3.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

enum { OCI_SUCCESS = 0, OCI_ERROR = -1, OCI_NO_DATA = 100 };
enum { HTYPE_ENV = 1, HTYPE_SVCCTX = 3, HTYPE_BIND = 5 };
enum { ATTR_SERVER = 6, ATTR_ROW_COUNT = 9, ATTR_STMT_TYPE = 24 };
enum { SQLT_STR = 5, MAX_BINDS = 16 };

typedef struct { char *name, *value; } Bind;

typedef struct Handle {
	int type;
	sqlite3 *db;            /* server: the attached SQLite file */
	struct Handle *server;  /* service context: its server */
	char *sql;              /* statement: the prepared text */
	int changes, nbinds;
	Bind binds[MAX_BINDS];
	int code;               /* error handle: the last error */
	char message[512];
} Handle;

static int fail(Handle *err, int code, const char *message)
{
	if (err) {
		err->code = code;
		snprintf(err->message, sizeof err->message, "%s", message);
	}
	return OCI_ERROR;
}

/* to_date(text, 'mm/dd/yyyy'), for example to_date('7/14/2003', 'mm/dd/yyyy') = 2003-07-14 */
static void to_date(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
	static const int days[] = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	const char *text = (const char *)sqlite3_value_text(argv[0]);
	const char *mask = (const char *)sqlite3_value_text(argv[1]);
	int m, d, y;
	char out[32];
	if (!text || !mask || strcasecmp(mask, "mm/dd/yyyy") != 0)
		return sqlite3_result_error(ctx, "to_date: only the mask mm/dd/yyyy is known", -1);
	if (sscanf(text, "%d/%d/%d", &m, &d, &y) != 3 || m < 1 || m > 12 || d < 1 || d > days[m - 1] ||
	    (m == 2 && d == 29 && (y % 4 != 0 || (y % 100 == 0 && y % 400 != 0))))
		return sqlite3_result_error(ctx, "to_date: not a valid date", -1);
	snprintf(out, sizeof out, "%04d-%02d-%02d", y, m, d);
	sqlite3_result_text(ctx, out, -1, SQLITE_TRANSIENT);
}

int OCIEnvCreate(Handle **envp, unsigned mode, void *ctx, void *m, void *r, void *f, size_t extra, void **usrmem)
{
	*envp = calloc(1, sizeof(Handle));
	(*envp)->type = HTYPE_ENV;
	return OCI_SUCCESS;
}

int OCIHandleAlloc(Handle *parent, Handle **hndlpp, unsigned type, size_t extra, void **usrmem)
{
	*hndlpp = calloc(1, sizeof(Handle));
	(*hndlpp)->type = type;
	return OCI_SUCCESS;
}

int OCIHandleFree(Handle *h, unsigned type)
{
	if (type == HTYPE_BIND) /* a bind belongs to its statement */
		return OCI_SUCCESS;
	for (int i = 0; i < h->nbinds; i++) {
		free(h->binds[i].name);
		free(h->binds[i].value);
	}
	if (h->db)
		sqlite3_close(h->db);
	free(h->sql);
	free(h);
	return OCI_SUCCESS;
}

int OCIServerAttach(Handle *srv, Handle *err, const char *dblink, int len, unsigned mode)
{
	char path[4096];
	snprintf(path, sizeof path, "%.*s", len, dblink);
	if (sqlite3_open_v2(path, &srv->db, SQLITE_OPEN_READWRITE, NULL) != SQLITE_OK) {
		fail(err, 12154, sqlite3_errmsg(srv->db));
		sqlite3_close(srv->db);
		srv->db = NULL;
		return OCI_ERROR;
	}
	sqlite3_create_function(srv->db, "to_date", 2, SQLITE_UTF8, NULL, to_date, NULL, NULL);
	return OCI_SUCCESS;
}

int OCIServerDetach(Handle *srv, Handle *err, unsigned mode)
{
	sqlite3_close(srv->db);
	srv->db = NULL;
	return OCI_SUCCESS;
}

int OCISessionBegin(Handle *svc, Handle *err, Handle *session, unsigned credt, unsigned mode) { return OCI_SUCCESS; }
int OCISessionEnd(Handle *svc, Handle *err, Handle *session, unsigned mode) { return OCI_SUCCESS; }

int OCIAttrSet(Handle *h, unsigned type, void *attr, unsigned size, unsigned attrtype, Handle *err)
{
	if (type == HTYPE_SVCCTX && attrtype == ATTR_SERVER)
		h->server = attr;
	return OCI_SUCCESS;
}

int OCIAttrGet(Handle *h, unsigned type, void *attr, unsigned *size, unsigned attrtype, Handle *err)
{
	static const char *kinds[] = { "select", "update", "delete", "insert", "create", "drop", "alter", "begin", "declare" };
	if (attrtype == ATTR_ROW_COUNT)
		*(uint32_t *)attr = h->changes;
	else if (attrtype == ATTR_STMT_TYPE) {
		uint16_t kind = 0;
		const char *sql = h->sql + strspn(h->sql, " \t\r\n(");
		for (int i = 0; i < 9; i++)
			if (strncasecmp(sql, kinds[i], strlen(kinds[i])) == 0)
				kind = i + 1;
		*(uint16_t *)attr = kind;
	}
	return OCI_SUCCESS;
}

/* UTF-16 text to UTF-8 bytes; with dst NULL, only the size is returned */
int OCIUnicodeToCharSet(void *env, unsigned char *dst, size_t dstlen, const uint16_t *src, size_t srclen, size_t *rsize)
{
	size_t n = 0;
	for (size_t i = 0; i < srclen; i++) {
		unsigned c = src[i];
		unsigned char b[3];
		int k = c < 0x80 ? (b[0] = c, 1)
			: c < 0x800 ? (b[0] = 0xC0 | c >> 6, b[1] = 0x80 | (c & 0x3F), 2)
			: (b[0] = 0xE0 | c >> 12, b[1] = 0x80 | (c >> 6 & 0x3F), b[2] = 0x80 | (c & 0x3F), 3);
		for (int j = 0; j < k; j++, n++)
			if (dst && n < dstlen)
				dst[n] = b[j];
	}
	*rsize = n;
	return OCI_SUCCESS;
}

/* UTF-8 bytes, up to the first NUL, to UTF-16 text; with dst NULL, only the size is returned */
int OCICharSetToUnicode(void *env, uint16_t *dst, size_t dstlen, const unsigned char *src, size_t srclen, size_t *rsize)
{
	size_t n = 0;
	for (size_t i = 0; i < srclen && src[i]; n++) {
		unsigned c = src[i++];
		if (c >= 0xE0 && i + 1 < srclen)
			c = (c & 0x0F) << 12 | (src[i] & 0x3F) << 6 | (src[i + 1] & 0x3F), i += 2;
		else if (c >= 0xC0 && i < srclen)
			c = (c & 0x1F) << 6 | (src[i++] & 0x3F);
		if (dst && n < dstlen)
			dst[n] = c;
	}
	if (dst && n < dstlen)
		dst[n] = 0;
	*rsize = n;
	return OCI_SUCCESS;
}

int OCIStmtPrepare(Handle *stmt, Handle *err, const char *text, unsigned len, unsigned language, unsigned mode)
{
	free(stmt->sql);
	stmt->sql = strndup(text, len);
	return OCI_SUCCESS;
}

/* The value is copied at once: the caller's buffer need not stay put until the execute. */
int OCIBindByName(Handle *stmt, Bind **bindpp, Handle *err, const char *name, int namelen, const char *value,
		  int size, uint16_t dty, const int16_t *ind, void *alen, void *rcode, unsigned maxarr, void *curel, unsigned mode)
{
	char *key = namelen && name[0] == ':' ? strndup(name, namelen) : calloc(1, namelen + 2);
	Bind *b = NULL;
	if (key[0] != ':')
		key[0] = ':', memcpy(key + 1, name, namelen);
	for (int i = 0; i < stmt->nbinds; i++)
		if (strcmp(stmt->binds[i].name, key) == 0)
			b = &stmt->binds[i];
	if (b)
		free(key), free(b->value);
	else if (stmt->nbinds == MAX_BINDS)
		return free(key), fail(err, 1036, "too many bound names");
	else
		b = &stmt->binds[stmt->nbinds++], b->name = key;
	b->value = !value || size <= 0 || (ind && *ind == -1) ? NULL
		: strndup(value, dty == SQLT_STR ? strnlen(value, size) : (size_t)size);
	*bindpp = b;
	return OCI_SUCCESS;
}

int OCIStmtExecute(Handle *svc, Handle *stmt, Handle *err, unsigned iters, unsigned rowoff, void *in, void *out, unsigned mode)
{
	sqlite3 *db = svc->server ? svc->server->db : NULL;
	const char *sql = stmt->sql + strspn(stmt->sql, " \t\r\n");
	char *text = strncasecmp(sql, "truncate table ", 15) == 0 ? sqlite3_mprintf("DELETE FROM %s", sql + 15)
		: sqlite3_mprintf("%s", sql);
	sqlite3_stmt *st = NULL;
	int rc = db ? sqlite3_prepare_v2(db, text, -1, &st, NULL) : SQLITE_MISUSE;
	sqlite3_free(text);
	if (!db)
		return fail(err, 3114, "not connected");
	for (int i = 0; rc == SQLITE_OK && i < stmt->nbinds; i++) {
		int at = sqlite3_bind_parameter_index(st, stmt->binds[i].name);
		if (!at) {
			sqlite3_finalize(st);
			return fail(err, 1036, "illegal variable name/number");
		}
		rc = sqlite3_bind_text(st, at, stmt->binds[i].value, -1, SQLITE_TRANSIENT);
	}
	if (rc == SQLITE_OK)
		rc = sqlite3_step(st);
	sqlite3_finalize(st);
	if (rc != SQLITE_DONE && rc != SQLITE_ROW)
		return fail(err, sqlite3_extended_errcode(db), sqlite3_errmsg(db));
	stmt->changes = sqlite3_changes(db);
	return OCI_SUCCESS;
}

int OCIErrorGet(Handle *err, unsigned record, char *sqlstate, int *code, char *buf, unsigned size, unsigned type)
{
	if (record != 1 || !err->code)
		return OCI_NO_DATA;
	*code = err->code;
	snprintf(buf, size, "%s", err->message);
	return OCI_SUCCESS;
}
