/* Stand-in for the chart engine that the report designer's graph object (012: rpGraph, rpGraphColumn,
   rpGraphAxisX/Y, rpGraphLegend, rpGraphFont, through WelnoRix.Functions oNew/oAccess/oAssign/oCopy/
   oDel/bMove/bStabilize) calls: a Windows-only library of its own that is not here. This one keeps
   the chart objects (a graph, its columns, axes, legend and fonts) with the attributes the code sets
   and reads back, saves a graph as text strips and rebuilds it from them, fetches the values through
   the callbacks the code registers, and draws the chart as plain lines, rectangles and texts into the
   device context it is given (GDI of this library, so a metafile DC records it).
   Values travel as 32-bit numbers: strings and REAL8s are passed by the low half of their address
   (widened by the header of VulcanRT's memory block before a string, or w32_ptr), and the addresses
   handed back lie below 4 GB (w32_lowalloc). */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <stdarg.h>

HGDIOBJ CreatePen(int style, int width, COLORREF c);
HGDIOBJ CreateSolidBrush(COLORREF c);
HGDIOBJ SelectObject(HDC h, HGDIOBJ o);
BOOL DeleteObject(HGDIOBJ h);
BOOL MoveToEx(HDC h, int x, int y, POINT *old);
BOOL LineTo(HDC h, int x, int y);
BOOL Rectangle(HDC h, int l, int t, int r, int b);
BOOL TextOutA(HDC h, int x, int y, const char *s, int n);
COLORREF SetTextColor(HDC h, COLORREF c);

/* classes (the high word of a property names its class) */
#define C_ROOT   0x00010000u
#define C_BLOB   0x00040000u
#define C_GRAPH  0x02010000u
#define C_COLUMN 0x02020000u
#define C_AXISX  0x02030000u
#define C_AXISY  0x02040000u
#define C_LEGEND 0x02050000u
#define C_FONT   0x02060000u

/* properties the engine itself reads */
#define P_USERDATA     66561u      /* the caller's own pointer (not saved) */
#define P_ERRORFUNC    66305u
#define G_SKIPFUNC     33620068u
#define G_GOTOPFUNC    33620078u
#define G_GOBOTTOMFUNC 33620088u
#define G_COLUMNCNT    33620288u
#define G_VALUECNT     33620298u
#define G_LEGEND       33620368u
#define G_AXISX        33620468u
#define G_AXISYLEFT    33620478u
#define G_AXISYRIGHT   33620488u
#define G_PMETARC      33620678u
#define G_LEFT         33620768u
#define G_TOP          33620778u
#define G_RIGHT        33620788u
#define G_BOTTOM       33620798u
#define G_TYPE         33621168u
#define G_COLPTR       33621268u
#define G_TITLE        33621468u
#define G_TITLEFONT    33621478u
#define G_COLORBACK    33621671u
#define COL_GETVALUE   33685524u
#define COL_COLOR      33685704u
#define COL_COLORFILL  33685714u
#define COL_TITLE      33685904u
#define COL_TITLEFONT  33685924u
#define COL_POS        33686010u
#define X_LABELFUNC    33751050u
#define X_COLOR        33751140u
#define X_HEADER       33751240u
#define X_HEADERFONT   33751250u
#define X_TITLE        33751340u
#define X_TITLEFONT    33751350u
#define X_LABELFONT    33751440u
#define X_LABELEVERY   33751552u
#define Y_FORMATFUNC   33816686u
#define Y_COLOR        33816776u
#define Y_AUTOSIZE     33816876u
#define Y_MIN          33816896u
#define Y_MAX          33816906u
#define Y_BASE         33816916u
#define Y_AUTOSTEP     33816976u
#define Y_STEPMAJOR    33816996u
#define Y_STEPMINOR    33817026u
#define Y_HEADER       33817076u
#define Y_HEADERFONT   33817086u
#define Y_TITLE        33817176u
#define Y_TITLEFONT    33817186u
#define Y_LABELFONT    33817276u
#define L_DISPLAY      33882132u
#define L_POSITION     33882142u
#define L_COLOROUTLINE 33882144u
#define L_COLORBACK    33882145u
#define F_NAME         33947658u
#define B_STRIPSIZE    0x040010u
#define B_SIZE         0x040020u
#define B_STRIPS       0x040030u
#define B_STRIPLEN     0x040050u
#define B_STRIP        0x040060u

#define GT_BAR 10
#define GT_BAR_STACK 12
#define GT_LINE 20
#define GT_STACKED 30
#define GT_STACKED_PCT 32
#define GT_PIE 40
#define GT_BAR_HORIZ 100
#define GT_BAR_STACK_HORIZ 102

enum { K_NUM, K_STR, K_R8 };
typedef struct { uint32_t id, val; int kind; char *low; } PROP;      /* low: a string or REAL8 below 4 GB */
typedef struct OBJ {
    uint32_t cls, owner;
    PROP *p; int np;
    uint32_t *kids; int nkids;                 /* a graph's columns, in order */
    double *vals; int nrec, ncol;              /* the values fetched by bMove, record by record */
    char **labels;                             /* the X axis label of each record */
    char *text; size_t ntext; uint32_t strip;  /* a blob: the saved graph in strips */
} OBJ;

static OBJ **objs;
static int nobjs;

static const struct { uint32_t id, cls; } SUBOBJ[] = {
    { G_AXISX, C_AXISX }, { G_AXISYLEFT, C_AXISY }, { G_AXISYRIGHT, C_AXISY }, { G_LEGEND, C_LEGEND },
    { G_TITLEFONT, C_FONT }, { COL_TITLEFONT, C_FONT }, { X_TITLEFONT, C_FONT }, { X_HEADERFONT, C_FONT },
    { X_LABELFONT, C_FONT }, { Y_TITLEFONT, C_FONT }, { Y_HEADERFONT, C_FONT }, { Y_LABELFONT, C_FONT } };
static const uint32_t STRS[] = { G_TITLE, COL_TITLE, X_HEADER, X_TITLE, Y_HEADER, Y_TITLE, F_NAME };
static const uint32_t R8S[] = { Y_MIN, Y_MAX, Y_BASE, Y_STEPMAJOR, Y_STEPMINOR };
/* per-session addresses: not saved with a graph */
static const uint32_t TRANSIENT[] = { P_USERDATA, P_ERRORFUNC, G_SKIPFUNC, G_GOTOPFUNC, G_GOBOTTOMFUNC, COL_GETVALUE,
    X_LABELFUNC, Y_FORMATFUNC, G_PMETARC, G_COLPTR };
static const COLORREF PALETTE[] = { 0x0000C0, 0xC00000, 0x00A000, 0x00C0C0, 0xC000C0, 0xC0C000, 0x606060, 0x0080FF };

static int in(const uint32_t *a, size_t n, uint32_t id) { for (size_t i = 0; i < n; i++) if (a[i] == id) return 1; return 0; }
#define IN(a, id) in(a, sizeof a / sizeof *a, id)
static uint32_t subobj_class(uint32_t id) { for (size_t i = 0; i < sizeof SUBOBJ / sizeof *SUBOBJ; i++) if (SUBOBJ[i].id == id) return SUBOBJ[i].cls; return 0; }
static int kind_of(uint32_t id) { return IN(STRS, id) ? K_STR : IN(R8S, id) ? K_R8 : K_NUM; }

static OBJ *get(uint32_t h) { return h >= 1 && (int)h <= nobjs ? objs[h - 1] : NULL; }

/* a copy below 4 GB (its size kept in front of it) */
static char *lowdup(const void *src, size_t n)
{
    size_t *m = w32_lowalloc(n + 1 + sizeof(size_t));
    if (!m) return NULL;
    m[0] = n + 1 + sizeof(size_t);
    char *p = (char *)(m + 1);
    if (src) memcpy(p, src, n);
    p[n] = 0;
    return p;
}
static void lowfree(char *p) { if (p) { size_t *m = (size_t *)p - 1; w32_lowfree(m, m[0]); } }

/* A string the code passes by the low half of its address. It comes from VulcanRT's StringAlloc, whose
   block starts with a header (magic "BMEM", cargo, group, size) just before the string: of the places
   in memory with that low half, the one behind such a header is it (w32_ptr's guess otherwise). */
static const char *string_arg(uint32_t lo)
{
    if (!lo) return NULL;
    FILE *f = fopen("/proc/self/maps", "r");
    char line[512];
    const char *found = NULL;
    while (f && !found && fgets(line, sizeof line, f)) {
        unsigned long long a, b;
        char perm[8] = "";
        if (sscanf(line, "%llx-%llx %7s", &a, &b, perm) != 3 || perm[0] != 'r' || perm[1] != 'w') continue;
        for (unsigned long long hi = a >> 32; hi <= (b - 1) >> 32 && !found; hi++) {
            unsigned long long p = hi << 32 | lo;
            if (p < a + 16 || p >= b) continue;
            const uint32_t *h = (const uint32_t *)(uintptr_t)(p - 16);
            if (h[0] == 0x4D454D42u && h[3] >= 1 && p + h[3] <= b && ((const char *)(uintptr_t)p)[h[3] - 1] == 0)
                found = (const char *)(uintptr_t)p;
        }
    }
    if (f) fclose(f);
    return found ? found : w32_ptr((LPARAM)lo);
}

static uint32_t new_obj(uint32_t cls, uint32_t owner)
{
    OBJ *o = calloc(1, sizeof *o);
    o->cls = cls;
    o->owner = owner;
    for (int i = 0; i < nobjs; i++) if (!objs[i]) { objs[i] = o; return (uint32_t)i + 1; }
    objs = realloc(objs, sizeof *objs * (size_t)(nobjs + 1));
    objs[nobjs++] = o;
    return (uint32_t)nobjs;
}

static PROP *find(OBJ *o, uint32_t id)
{
    for (int i = 0; i < o->np; i++) if (o->p[i].id == id) return &o->p[i];
    return NULL;
}
static PROP *slot_of(OBJ *o, uint32_t id)
{
    PROP *p = find(o, id);
    if (p) return p;
    o->p = realloc(o->p, sizeof *o->p * (size_t)(o->np + 1));
    p = &o->p[o->np++];
    memset(p, 0, sizeof *p);
    p->id = id;
    p->kind = kind_of(id);
    return p;
}
static void set_num(OBJ *o, uint32_t id, uint32_t v) { slot_of(o, id)->val = v; }
static void set_str(OBJ *o, uint32_t id, const char *s)
{
    PROP *p = slot_of(o, id);
    lowfree(p->low);
    p->low = lowdup(s, strlen(s));
    p->val = (uint32_t)(uintptr_t)p->low;
}
static void set_r8(OBJ *o, uint32_t id, double d)
{
    PROP *p = slot_of(o, id);
    if (!p->low) p->low = lowdup(NULL, sizeof(double));
    memcpy(p->low, &d, sizeof d);
    p->val = (uint32_t)(uintptr_t)p->low;
}
static double num_r8(OBJ *o, uint32_t id) { PROP *p = find(o, id); double d = 0; if (p && p->low) memcpy(&d, p->low, sizeof d); return d; }
static const char *str_of(OBJ *o, uint32_t id) { PROP *p = o ? find(o, id) : NULL; return p && p->low ? p->low : ""; }

/* what an attribute reads before anything set it */
static uint32_t dflt(OBJ *o, uint32_t id)
{
    switch (id) {
    case G_TYPE: return GT_BAR;
    case G_COLORBACK: case L_COLORBACK: return 0xFFFFFF;
    case X_LABELEVERY: return 1;
    case Y_AUTOSIZE: case Y_AUTOSTEP: case L_DISPLAY: return 1;
    case L_POSITION: return 3;
    }
    (void)o;
    return 0;
}
static uint32_t num(OBJ *o, uint32_t id) { PROP *p = find(o, id); return p ? p->val : dflt(o, id); }

static void free_data(OBJ *o)
{
    for (int i = 0; o->labels && i < o->nrec; i++) free(o->labels[i]);
    free(o->labels); free(o->vals);
    o->labels = NULL; o->vals = NULL; o->nrec = o->ncol = 0;
}

static void del_obj(uint32_t h)
{
    OBJ *o = get(h);
    if (!o) return;
    objs[h - 1] = NULL;
    for (int i = 0; i < nobjs; i++) if (objs[i] && objs[i]->owner == h) del_obj((uint32_t)i + 1);
    OBJ *ow = get(o->owner);
    if (ow) for (int i = 0; i < ow->nkids; i++) if (ow->kids[i] == h) { memmove(ow->kids + i, ow->kids + i + 1, sizeof *ow->kids * (size_t)(ow->nkids - i - 1)); ow->nkids--; break; }
    for (int i = 0; i < o->np; i++) lowfree(o->p[i].low);
    free(o->p); free(o->kids); free_data(o); lowfree(o->text);
    free(o);
}

static void add_kid(OBJ *g, uint32_t h)
{
    g->kids = realloc(g->kids, sizeof *g->kids * (size_t)(g->nkids + 1));
    g->kids[g->nkids++] = h;
}

/* ---- objects and attributes ---- */

uint32_t LLoNew(uint32_t cls, uint32_t owner, int cargo, uint32_t value, uint32_t extra)
{
    (void)cargo; (void)value; (void)extra;
    uint32_t h = new_obj(cls, owner);
    OBJ *g = get(owner);
    if (cls == C_COLUMN && g) {
        set_num(get(h), COL_COLORFILL, PALETTE[g->nkids % 8]);
        add_kid(g, h);
    }
    return h;
}

uint32_t LLoAccess(uint32_t h, uint32_t id, uint32_t extra)
{
    OBJ *o = get(h);
    if (!o) return 0;
    switch (id) {
    case G_COLPTR: return (int)extra < o->nkids ? o->kids[extra] : 0;
    case B_STRIPSIZE: return o->strip;
    case B_SIZE: return (uint32_t)o->ntext;
    case B_STRIPS: return o->strip ? (uint32_t)((o->ntext + o->strip - 1) / o->strip) : 0;
    case B_STRIPLEN: {
        size_t at = (size_t)extra * o->strip;
        return at < o->ntext ? (uint32_t)(o->ntext - at < o->strip ? o->ntext - at : o->strip) : 0;
    }
    case B_STRIP: return (size_t)extra * o->strip < o->ntext ? (uint32_t)(uintptr_t)(o->text + (size_t)extra * o->strip) : 0;
    }
    PROP *p = find(o, id);
    uint32_t cls = subobj_class(id);
    if (!p && cls) { set_num(o, id, new_obj(cls, h)); p = find(o, id); }
    if (!p && kind_of(id) == K_STR) { set_str(o, id, ""); p = find(o, id); }
    if (!p && kind_of(id) == K_R8) { set_r8(o, id, 0.0); p = find(o, id); }
    return p ? p->val : dflt(o, id);
}

uint32_t LLoAssign(uint32_t h, uint32_t id, uint32_t value, uint32_t extra)
{
    OBJ *o = get(h);
    if (!o) return 0;
    if (id == B_STRIPLEN) { set_num(o, id, value); return 1; }
    if (id == B_STRIP) {                       /* a strip of a blob being read back, in order */
        const char *src = string_arg(value);
        size_t n = num(o, B_STRIPLEN);
        char *t = lowdup(NULL, o->ntext + n);
        if (o->text) memcpy(t, o->text, o->ntext);
        if (src) memcpy(t + o->ntext, src, n);
        lowfree(o->text);
        o->text = t; o->ntext += n; o->text[o->ntext] = 0;
        return 1;
    }
    switch (kind_of(id)) {
    case K_STR: { const char *s = string_arg(value); set_str(o, id, s ? s : ""); return 1; }
    case K_R8: { const double *d = w32_ptr((LPARAM)value); set_r8(o, id, d ? *d : 0.0); return 1; }
    }
    if (id == COL_POS) {                        /* a column moves to that place among its graph's columns */
        OBJ *g = get(o->owner);
        if (g) {
            int at = -1;
            for (int i = 0; i < g->nkids; i++) if (g->kids[i] == h) at = i;
            if (at >= 0) {
                memmove(g->kids + at, g->kids + at + 1, sizeof *g->kids * (size_t)(g->nkids - at - 1));
                int to = (int)value < g->nkids - 1 ? (int)value : g->nkids - 1;
                memmove(g->kids + to + 1, g->kids + to, sizeof *g->kids * (size_t)(g->nkids - 1 - to));
                g->kids[to] = h;
            }
        }
    }
    set_num(o, id, value);
    return 1;
}

uint32_t LLoDel(uint32_t h) { OBJ *o = get(h); del_obj(h); return o != NULL; }

/* ---- saving a graph as text and reading it back ---- */

typedef struct { char *s; size_t n, cap; } BUF;
static void put(BUF *b, const char *fmt, ...)
{
    va_list ap;
    char tmp[512];
    va_start(ap, fmt);
    int n = vsnprintf(tmp, sizeof tmp, fmt, ap);
    va_end(ap);
    if (b->n + (size_t)n + 1 > b->cap) { b->cap = (b->n + (size_t)n + 1) * 2; b->s = realloc(b->s, b->cap); }
    memcpy(b->s + b->n, tmp, (size_t)n + 1);
    b->n += (size_t)n;
}

/* "O local class owner-local" then "P local property kind value" (strings in hex), children after
   their owner, a graph's columns in their order */
static void save_obj(BUF *b, uint32_t h, int local, int owner_local, int *next)
{
    OBJ *o = get(h);
    put(b, "O %d %u %d\n", local, o->cls, owner_local);
    for (int i = 0; i < o->np; i++) {
        PROP *p = &o->p[i];
        if (IN(TRANSIENT, p->id) || subobj_class(p->id)) continue;
        if (p->kind == K_STR) {
            put(b, "P %d %u s ", local, p->id);
            for (const unsigned char *c = (const unsigned char *)(p->low ? p->low : ""); *c; c++) put(b, "%02x", *c);
            put(b, "\n");
        } else if (p->kind == K_R8) put(b, "P %d %u r %.17g\n", local, p->id, num_r8(o, p->id));
        else put(b, "P %d %u n %u\n", local, p->id, p->val);
    }
    for (int i = 0; i < o->np; i++) {
        PROP *p = &o->p[i];
        if (subobj_class(p->id)) { int me = (*next)++; put(b, "S %d %u %d\n", local, p->id, me); save_obj(b, p->val, me, local, next); }
    }
    for (int i = 0; i < o->nkids; i++) { int me = (*next)++; put(b, "K %d %d\n", local, me); save_obj(b, o->kids[i], me, local, next); }
}

static uint32_t load(const char *text, uint32_t owner)
{
    static uint32_t map[4096];
    int bind_owner = -1, bind_kid = 0;        /* the next object is a sub-object (S) or a column (K) */
    uint32_t bind_prop = 0;
    char line[2048];
    memset(map, 0, sizeof map);
    for (const char *s = text; *s; ) {
        size_t n = strcspn(s, "\n");
        size_t k = n < sizeof line - 1 ? n : sizeof line - 1;
        memcpy(line, s, k); line[k] = 0;
        s += n; if (*s) s++;
        int a, c; unsigned id; char kind, val[1024] = "";
        if (sscanf(line, "O %d %u %d", &a, &id, &c) == 3 && a >= 0 && a < 4096) {
            map[a] = new_obj(id, a == 0 ? owner : (c >= 0 && c < 4096 ? map[c] : 0));
            if (bind_owner >= 0 && get(map[bind_owner])) {
                if (bind_kid) add_kid(get(map[bind_owner]), map[a]);
                else set_num(get(map[bind_owner]), bind_prop, map[a]);
            }
            bind_owner = -1;
        } else if (sscanf(line, "S %d %u %d", &a, &id, &c) == 3 && a >= 0 && a < 4096) {
            bind_owner = a; bind_prop = id; bind_kid = 0;
        } else if (sscanf(line, "K %d %d", &a, &c) == 2 && a >= 0 && a < 4096) {
            bind_owner = a; bind_kid = 1;
        } else if (sscanf(line, "P %d %u %c %1023s", &a, &id, &kind, val) >= 3 && a >= 0 && a < 4096 && get(map[a])) {
            OBJ *o = get(map[a]);
            if (kind == 's') {
                char str[512]; size_t m = 0;
                for (const char *h = val; h[0] && h[1] && m < sizeof str - 1; h += 2) { unsigned x = 0; sscanf(h, "%2x", &x); str[m++] = (char)x; }
                str[m] = 0;
                set_str(o, id, str);
            } else if (kind == 'r') set_r8(o, id, strtod(val, NULL));
            else set_num(o, id, (uint32_t)strtoul(val, NULL, 10));
        }
    }
    return map[0];
}

uint32_t LLoCopy(uint32_t owner, uint32_t h, uint32_t action, uint32_t p1, uint32_t p2, uint32_t p3)
{
    (void)p1; (void)p3;
    OBJ *o = get(h);
    if (!o) return 0;
    if (action == 10) {                         /* the graph into a new blob, in strips of p2 bytes */
        BUF b = { 0 };
        int next = 1;
        save_obj(&b, h, 0, -1, &next);
        uint32_t hb = new_obj(C_BLOB, owner);
        OBJ *bo = get(hb);
        bo->text = lowdup(b.s, b.n);
        bo->ntext = b.n;
        bo->strip = p2 ? p2 : 2048;
        free(b.s);
        return hb;
    }
    if (action == 11 && o->text)                /* a blob back into a new graph */
        return load(o->text, owner);
    return 0;
}

/* ---- fetching and drawing ---- */

typedef short (*SKIPFN)(uint32_t, short);
typedef short (*GOTOPFN)(uint32_t);
typedef double *(*VALUEFN)(uint32_t);
typedef char *(*LABELFN)(uint32_t);

int LLbMove(uint32_t h, int direction, int repeat)
{
    (void)repeat;
    OBJ *g = get(h);
    if (!g || g->cls != C_GRAPH || direction != 10) return 0;   /* 10: recalculate the graph */
    free_data(g);
    int n = (int)num(g, G_VALUECNT), nc = g->nkids;
    if (n <= 0 || nc <= 0) return 1;
    GOTOPFN top = w32_code_ptr((LPARAM)num(g, G_GOTOPFUNC));
    SKIPFN skip = w32_code_ptr((LPARAM)num(g, G_SKIPFUNC));
    OBJ *ax = get(find(g, G_AXISX) ? find(g, G_AXISX)->val : 0);
    LABELFN label = ax ? w32_code_ptr((LPARAM)num(ax, X_LABELFUNC)) : NULL;
    g->vals = calloc((size_t)(n * nc), sizeof(double));
    g->labels = calloc((size_t)n, sizeof(char *));
    g->nrec = n; g->ncol = nc;
    if (top) top(h);
    for (int i = 0; i < n; i++) {
        for (int c = 0; c < nc; c++) {
            OBJ *col = get(g->kids[c]);
            VALUEFN value = col ? w32_code_ptr((LPARAM)num(col, COL_GETVALUE)) : NULL;
            double *q = value ? value(g->kids[c]) : NULL;
            g->vals[i * nc + c] = q ? q[0] : 0.0;
        }
        char *l = label ? label(find(g, G_AXISX)->val) : NULL;
        g->labels[i] = strdup(l ? l : "");
        if (i + 1 < n && skip) skip(h, 1);
    }
    return 1;
}

static void text(HDC dc, int x, int y, const char *s) { if (s && *s) TextOutA(dc, x, y, s, (int)strlen(s)); }
static void box(HDC dc, int l, int t, int r, int b, COLORREF fill)
{
    HGDIOBJ br = CreateSolidBrush(fill), old = SelectObject(dc, br);
    Rectangle(dc, l, t, r, b);
    SelectObject(dc, old);
    DeleteObject(br);
}
static void line(HDC dc, int x1, int y1, int x2, int y2) { MoveToEx(dc, x1, y1, NULL); LineTo(dc, x2, y2); }

int LLbStabilize(uint32_t h, int all)
{
    (void)all;
    OBJ *g = get(h);
    if (!g || g->cls != C_GRAPH) return 0;
    HDC dc = (HDC)(uintptr_t)num(g, G_PMETARC);
    int L = (int)num(g, G_LEFT), T = (int)num(g, G_TOP), R = (int)num(g, G_RIGHT), B = (int)num(g, G_BOTTOM);
    if (!dc || R <= L || B <= T) return 0;
    uint32_t type = num(g, G_TYPE);
    OBJ *ax = get(find(g, G_AXISX) ? find(g, G_AXISX)->val : 0);
    OBJ *ay = get(find(g, G_AXISYLEFT) ? find(g, G_AXISYLEFT)->val : 0);
    OBJ *lg = get(find(g, G_LEGEND) ? find(g, G_LEGEND)->val : 0);
    HGDIOBJ pen = CreatePen(0, 1, 0), oldpen = SelectObject(dc, pen);
    SetTextColor(dc, 0);
    box(dc, L, T, R, B, num(g, G_COLORBACK));
    int w = R - L, hgt = B - T;
    text(dc, L + 4, T + 2, str_of(g, G_TITLE));
    int n = g->nrec, nc = g->ncol;
    int legend = lg && num(lg, L_DISPLAY) && nc > 0;
    int pl = L + w / 8, pr = R - w / 16 - (legend ? w / 4 : 0), pt = T + hgt / 8, pb = B - hgt / 8;
    if (pr <= pl || pb <= pt) { SelectObject(dc, oldpen); DeleteObject(pen); return 1; }

    int stacked = type == GT_STACKED || type == GT_BAR_STACK || type == GT_BAR_STACK_HORIZ || type == GT_STACKED_PCT || type == GT_PIE;
    int pct = type == GT_STACKED_PCT || type == GT_PIE;
    int horiz = type == GT_BAR_HORIZ || type == GT_BAR_STACK_HORIZ || type == GT_PIE;
    if (type == GT_PIE && n > 1) n = 1;        /* a pie: the shares of the first record, as one 100% bar */
    double vmin = 0, vmax = 0;
    for (int i = 0; i < n; i++) {
        double pos = 0, neg = 0;
        for (int c = 0; c < nc; c++) {
            double v = g->vals[i * nc + c];
            if (stacked) { if (v >= 0) pos += v; else neg += v; }
            else { if (v > vmax) vmax = v; if (v < vmin) vmin = v; }
        }
        if (stacked) { if (pos > vmax) vmax = pos; if (neg < vmin) vmin = neg; }
    }
    if (pct) { vmin = 0; vmax = 100; }
    else if (ay && !num(ay, Y_AUTOSIZE) && num_r8(ay, Y_MAX) > num_r8(ay, Y_MIN)) { vmin = num_r8(ay, Y_MIN); vmax = num_r8(ay, Y_MAX); }
    if (vmax <= vmin) vmax = vmin + 1;

    /* value v at a length along the value axis: up from pb, or right from pl */
    int span = horiz ? pr - pl : pb - pt;
#define AT(v) ((int)(((v) - vmin) * span / (vmax - vmin)))
    HGDIOBJ apen = CreatePen(0, 1, ay ? num(ay, Y_COLOR) : 0), prev = SelectObject(dc, apen);
    line(dc, pl, pt, pl, pb);
    line(dc, pl, pb, pr, pb);
    if (vmin < 0) { if (horiz) line(dc, pl + AT(0), pt, pl + AT(0), pb); else line(dc, pl, pb - AT(0), pr, pb - AT(0)); }
    SelectObject(dc, prev); DeleteObject(apen);

    int every = ax && num(ax, X_LABELEVERY) ? (int)num(ax, X_LABELEVERY) : 1;
    for (int i = 0; i < n; i++) {
        int g0 = horiz ? pt + i * (pb - pt) / n : pl + i * (pr - pl) / n;
        int g1 = horiz ? pt + (i + 1) * (pb - pt) / n : pl + (i + 1) * (pr - pl) / n;
        int gap = (g1 - g0) / 10;
        double total = 0;
        for (int c = 0; c < nc; c++) total += g->vals[i * nc + c] > 0 ? g->vals[i * nc + c] : 0;
        double base_pos = 0, base_neg = 0;
        for (int c = 0; c < nc; c++) {
            double v = g->vals[i * nc + c];
            COLORREF fill = num(get(g->kids[c]), COL_COLORFILL);
            if (type == GT_LINE) continue;
            double from, to;
            int a0, a1;
            if (stacked) {
                if (pct) v = total > 0 && v > 0 ? v * 100 / total : 0;
                if (v >= 0) { from = base_pos; to = base_pos += v; } else { from = base_neg; to = base_neg += v; }
                a0 = g0 + gap; a1 = g1 - gap;
            } else {
                from = vmin < 0 ? 0 : vmin; to = v;
                a0 = g0 + gap + c * (g1 - g0 - 2 * gap) / nc; a1 = g0 + gap + (c + 1) * (g1 - g0 - 2 * gap) / nc;
            }
            if (horiz) box(dc, pl + AT(from < to ? from : to), a0, pl + AT(from < to ? to : from), a1, fill);
            else box(dc, a0, pb - AT(from < to ? to : from), a1, pb - AT(from < to ? from : to), fill);
        }
        if (i % every == 0 && g->labels) text(dc, horiz ? L + 2 : g0 + gap, horiz ? g0 : pb + 2, g->labels[i]);
    }
    if (type == GT_LINE)
        for (int c = 0; c < nc; c++) {
            HGDIOBJ lp = CreatePen(0, 2, num(get(g->kids[c]), COL_COLORFILL)), old = SelectObject(dc, lp);
            for (int i = 0; i < n; i++) {
                int x = pl + (2 * i + 1) * (pr - pl) / (2 * n), y = pb - AT(g->vals[i * nc + c]);
                if (i == 0) MoveToEx(dc, x, y, NULL); else LineTo(dc, x, y);
            }
            SelectObject(dc, old); DeleteObject(lp);
        }
#undef AT
    if (ax) { text(dc, (pl + pr) / 2, B - hgt / 16, str_of(ax, X_TITLE)); text(dc, pl, pt - hgt / 16, str_of(ax, X_HEADER)); }
    if (ay) text(dc, L + 2, pt, str_of(ay, Y_TITLE));
    if (legend) {
        int lx = pr + w / 32, ly = pt, step = (pb - pt) / (nc + 1) > 0 ? (pb - pt) / (nc + 1) : 1;
        box(dc, lx - 2, ly - 2, R - 2, ly + nc * step + 2, num(lg, L_COLORBACK));
        for (int c = 0; c < nc; c++) {
            OBJ *col = get(g->kids[c]);
            box(dc, lx, ly + c * step, lx + step / 2 + 1, ly + c * step + step / 2 + 1, num(col, COL_COLORFILL));
            text(dc, lx + step, ly + c * step, str_of(col, COL_TITLE));
        }
    }
    SelectObject(dc, oldpen);
    DeleteObject(pen);
    return 1;
}
