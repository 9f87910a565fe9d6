/* Stand-in for gdi32.dll (and the drawing parts of user32.dll): GDI objects and device contexts are
   handles with their state; what is drawn on a window, memory or printer DC is dropped, since
   nothing is shown; what is drawn on an enhanced-metafile DC is recorded as EMF records, which
   EnumEnhMetaFile hands back record by record and PlayEnhMetaFileRecord plays onto a DC.
   The printer is one stand-in at 300 dots per inch, A4 unless the DEVMODE it is created with names
   another paper or landscape; between StartPage and EndPage a printer DC records like a metafile DC,
   and EndPage hands the page, an enhanced metafile, to printer.c, which keeps it as an .emf file. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>

const char w32_printer_name[] = "Stand-in Printer";

typedef struct { LONG x, y; } POINTL;
typedef struct { int16_t x, y; } POINTS;
typedef struct { LONG bmType, bmWidth, bmHeight, bmWidthBytes; WORD bmPlanes, bmBitsPixel; void *bmBits; } BITMAP;
typedef struct GOBJ { int stock, stockidx; LOGPEN pen; LOGBRUSH brush; LOGFONTA font; RECT rgn; int bw, bh; } GOBJ;
/* a closed metafile lies below 2 GB: callers pass the address of its records in 32-bit integers */
typedef struct EMF { unsigned char *data; size_t size; } EMF;

static EMF *new_emf(const void *data, size_t n)
{
    EMF *m = calloc(1, sizeof *m);
    m->data = w32_lowalloc(n);
    memcpy(m->data, data, n);
    m->size = n;
    return m;
}
typedef struct DCSTATE { HGDIOBJ pen, brush, font, bitmap, pal; COLORREF text, bk; int bkmode, rop2, align, mapmode, stretch;
                         POINT cur, worg, vorg; SIZE wext, vext; } DCSTATE;
typedef struct DC {
    int kind;                                      /* 0 window/screen, 1 memory, 2 printer, 3 information, 4 metafile */
    HWND hwnd; DCSTATE s; DCSTATE saved[16]; int nsaved;
    unsigned char *buf; size_t len, cap; DWORD nrec; HGDIOBJ objs[256]; int nobjs;
    char *file; RECT frame, bounds; int hasbounds, refprinter, page, indoc, inpage, job, pw10, ph10;   /* paper in 1/10 mm */
} DC;

/* ---- objects ---- */
HGDIOBJ *w32_stock(void);          /* stock objects live in user32.c's shared state */
#define STOCK (w32_stock())
static HGDIOBJ newobj(int type, GOBJ *o) { return w32_handle_new(type, o); }
static GOBJ *obj(HGDIOBJ h) { int t = w32_handle_type(h); return t >= H_PEN && t <= H_REGION ? w32_handle_get(h, t) : NULL; }
static DC *dc(HDC h) { DC *d = w32_handle_get(h, H_DC); return d ? d : w32_handle_get(h, H_ENHMETADC); }

static void init_stock(void)
{
    if (STOCK[0]) return;
    static const COLORREF bc[] = { 0xFFFFFF, 0xC0C0C0, 0x808080, 0x404040, 0x000000 };
    for (int i = 0; i < 20; i++) {
        GOBJ *o = calloc(1, sizeof *o);
        o->stock = 1; o->stockidx = i;
        int t = H_BRUSH;
        if (i <= 4) o->brush.lbColor = bc[i];
        else if (i == 5) o->brush.lbStyle = 1;                 /* NULL_BRUSH */
        else if (i == 6 || i == 7 || i == 8 || i == 19) {      /* pens */
            t = H_PEN; o->pen.lopnColor = i == 6 ? 0xFFFFFF : 0; o->pen.lopnStyle = i == 8 ? 5 : 0; o->pen.lopnWidth.x = 1;
        } else if (i == 15) t = H_PAL;
        else if (i != 18) { t = H_FONT; o->font.lfHeight = 16; strcpy(o->font.lfFaceName, "System"); }
        STOCK[i] = newobj(t, o);
    }
}

HGDIOBJ GetStockObject(int i) { init_stock(); return i >= 0 && i < 20 && i != 9 ? STOCK[i] : NULL; }

HGDIOBJ CreatePenIndirect(const LOGPEN *lp) { GOBJ *o = calloc(1, sizeof *o); o->pen = *lp; return newobj(H_PEN, o); }
HGDIOBJ CreatePen(int style, int width, COLORREF c) { LOGPEN lp = { (UINT)style, { width, 0 }, c }; return CreatePenIndirect(&lp); }
HGDIOBJ CreateBrushIndirect(const LOGBRUSH *lb) { GOBJ *o = calloc(1, sizeof *o); o->brush = *lb; return newobj(H_BRUSH, o); }
HGDIOBJ CreateSolidBrush(COLORREF c) { LOGBRUSH lb = { 0, c, 0 }; return CreateBrushIndirect(&lb); }
HGDIOBJ CreateHatchBrush(int hatch, COLORREF c) { LOGBRUSH lb = { 2, c, (uint32_t)hatch }; return CreateBrushIndirect(&lb); }
HGDIOBJ CreatePatternBrush(HGDIOBJ bmp) { LOGBRUSH lb = { 3, 0, 0 }; return CreateBrushIndirect(&lb); }
HGDIOBJ GetSysColorBrush(int i) { extern DWORD GetSysColor(int); return CreateSolidBrush(GetSysColor(i)); }
HGDIOBJ CreateFontIndirectA(const LOGFONTA *lf) { GOBJ *o = calloc(1, sizeof *o); o->font = *lf; return newobj(H_FONT, o); }

HGDIOBJ CreateFontA(int h, int w, int esc, int orient, int weight, DWORD italic, DWORD underline, DWORD strike,
                    DWORD charset, DWORD outprec, DWORD clipprec, DWORD quality, DWORD pitch, const char *face)
{
    LOGFONTA lf = { h, w, esc, orient, weight, (BYTE)italic, (BYTE)underline, (BYTE)strike, (BYTE)charset,
                    (BYTE)outprec, (BYTE)clipprec, (BYTE)quality, (BYTE)pitch, "" };
    if (face) snprintf(lf.lfFaceName, sizeof lf.lfFaceName, "%s", face);
    return CreateFontIndirectA(&lf);
}

HGDIOBJ CreateRectRgn(int l, int t, int r, int b)
{
    GOBJ *o = calloc(1, sizeof *o);
    o->rgn.left = l; o->rgn.top = t; o->rgn.right = r; o->rgn.bottom = b;
    return newobj(H_REGION, o);
}
HGDIOBJ CreateRectRgnIndirect(const RECT *r) { return CreateRectRgn(r->left, r->top, r->right, r->bottom); }

static int rgn_empty(const RECT *r) { return r->right <= r->left || r->bottom <= r->top; }

/* regions are kept as their bounding rectangle */
int CombineRgn(HGDIOBJ dst, HGDIOBJ a, HGDIOBJ b, int mode)
{
    GOBJ *d = w32_handle_get(dst, H_REGION), *x = w32_handle_get(a, H_REGION), *y = w32_handle_get(b, H_REGION);
    if (!d || !x || (mode != 5 && !y)) return 0;
    RECT r = x->rgn;
    if (mode == 1) {                               /* RGN_AND */
        if (y->rgn.left > r.left) r.left = y->rgn.left;
        if (y->rgn.top > r.top) r.top = y->rgn.top;
        if (y->rgn.right < r.right) r.right = y->rgn.right;
        if (y->rgn.bottom < r.bottom) r.bottom = y->rgn.bottom;
    } else if (mode == 2 || mode == 3) {           /* RGN_OR, RGN_XOR */
        if (rgn_empty(&r)) r = y->rgn;
        else if (!rgn_empty(&y->rgn)) {
            if (y->rgn.left < r.left) r.left = y->rgn.left;
            if (y->rgn.top < r.top) r.top = y->rgn.top;
            if (y->rgn.right > r.right) r.right = y->rgn.right;
            if (y->rgn.bottom > r.bottom) r.bottom = y->rgn.bottom;
        }
    } else if (mode == 4) {                        /* RGN_DIFF: empty when b covers a */
        if (y->rgn.left <= r.left && y->rgn.top <= r.top && y->rgn.right >= r.right && y->rgn.bottom >= r.bottom)
            memset(&r, 0, sizeof r);
    }
    if (rgn_empty(&r)) memset(&r, 0, sizeof r);
    d->rgn = r;
    return rgn_empty(&r) ? 1 : 2;                  /* NULLREGION, SIMPLEREGION */
}

int GetRgnBox(HGDIOBJ h, RECT *r)
{
    GOBJ *o = w32_handle_get(h, H_REGION);
    if (!o) return 0;
    *r = o->rgn;
    return rgn_empty(&o->rgn) ? 1 : 2;
}

HGDIOBJ CreateCompatibleBitmap(HDC h, int w, int hgt) { GOBJ *o = calloc(1, sizeof *o); o->bw = w; o->bh = hgt; return newobj(H_BITMAP, o); }
HGDIOBJ CreateBitmap(int w, int h, UINT planes, UINT bpp, const void *bits) { return CreateCompatibleBitmap(NULL, w, h); }
HGDIOBJ CreatePalette(const void *lp) { return newobj(H_PAL, calloc(1, sizeof(GOBJ))); }
HGDIOBJ CreateHalftonePalette(HDC h) { return CreatePalette(NULL); }
HGDIOBJ SelectPalette(HDC h, HGDIOBJ pal, BOOL bg) { DC *d = dc(h); if (!d) return NULL; HGDIOBJ o = d->s.pal; d->s.pal = pal; return o; }
UINT RealizePalette(HDC h) { return 0; }

BOOL DeleteObject(HGDIOBJ h)
{
    GOBJ *o = obj(h);
    if (!o) return 0;
    if (!o->stock) { w32_handle_free(h); free(o); }
    return 1;
}

int GetObjectType(HGDIOBJ h) { int t = w32_handle_type(h); return t == H_DC ? 3 : (t >= H_PEN && t <= H_ENHMETAFILE ? t : 0); }

int GetObjectA(HGDIOBJ h, int n, void *buf)
{
    GOBJ *o = obj(h);
    if (!o) return 0;
    const void *src; int sz;
    BITMAP bm = { 0, o->bw, o->bh, ((o->bw * 24 + 15) / 16) * 2, 1, 24, NULL };
    switch (w32_handle_type(h)) {
    case H_PEN: src = &o->pen; sz = sizeof(LOGPEN); break;
    case H_BRUSH: src = &o->brush; sz = sizeof(LOGBRUSH); break;
    case H_FONT: src = &o->font; sz = sizeof(LOGFONTA); break;
    case H_BITMAP: src = &bm; sz = sizeof bm; break;
    default: return 0;
    }
    if (!buf) return sz;
    if (n < sz) sz = n;
    memcpy(buf, src, sz);
    return sz;
}

/* ---- device contexts ---- */
static HDC new_dc(int kind, HWND hwnd)
{
    init_stock();
    DC *d = calloc(1, sizeof *d);
    d->kind = kind; d->hwnd = hwnd;
    d->s.pen = STOCK[7]; d->s.brush = STOCK[0]; d->s.font = STOCK[13]; d->s.pal = STOCK[15];
    d->s.text = 0; d->s.bk = 0xFFFFFF; d->s.bkmode = 2; d->s.rop2 = 13; d->s.mapmode = 1; d->s.stretch = 1;
    d->s.wext.cx = d->s.wext.cy = d->s.vext.cx = d->s.vext.cy = 1;
    if (kind == 1) d->s.bitmap = CreateCompatibleBitmap(NULL, 1, 1);
    w32_paper_size(9, &d->pw10, &d->ph10);
    return w32_handle_new(kind == 4 ? H_ENHMETADC : H_DC, d);
}

HDC w32_new_dc(HWND hwnd, int printer) { return new_dc(printer ? 2 : 0, hwnd); }
HDC GetDC(HWND h) { return new_dc(0, h); }
HDC GetWindowDC(HWND h) { return new_dc(0, h); }
HDC CreateCompatibleDC(HDC h) { return new_dc(1, NULL); }

static int printerish(DC *d) { return d->kind == 2 || d->kind == 3 || (d->kind == 4 && d->refprinter); }

static int is_printer(const char *driver, const char *device)
{
    return (device && !strcasecmp(device, w32_printer_name)) || (driver && !strcasecmp(driver, "WINSPOOL"));
}
/* the paper of a DEVMODEA: dmOrientation at 44, dmPaperSize 46, dmPaperLength 48, dmPaperWidth 50 (1/10 mm) */
static void dc_paper(DC *d, const void *dm)
{
    if (!d || !dm) return;
    const unsigned char *b = dm;
    DWORD fields; int16_t v[4];
    memcpy(&fields, b + 40, 4); memcpy(v, b + 44, 8);
    if (fields & 0x2) w32_paper_size(v[1], &d->pw10, &d->ph10);
    if ((fields & 0x4) && v[2] > 0) d->ph10 = v[2];
    if ((fields & 0x8) && v[3] > 0) d->pw10 = v[3];
    if ((fields & 0x1) && v[0] == 2) { int t = d->pw10; d->pw10 = d->ph10; d->ph10 = t; }   /* DMORIENT_LANDSCAPE */
}
HDC CreateDCA(const char *driver, const char *device, const char *port, const void *dm)
{
    if (driver && !strcasecmp(driver, "DISPLAY")) return new_dc(0, NULL);
    if (!is_printer(driver, device)) return NULL;
    HDC h = new_dc(2, NULL);
    dc_paper(dc(h), dm);
    return h;
}
HDC ResetDCA(HDC h, const void *dm)
{
    DC *d = dc(h);
    if (!d || !printerish(d) || d->inpage) return NULL;
    w32_paper_size(9, &d->pw10, &d->ph10);
    dc_paper(d, dm);
    return h;
}
HDC CreateICA(const char *driver, const char *device, const char *port, const void *dm)
{
    HDC h = CreateDCA(driver, device, port, dm);
    DC *d = dc(h);
    if (d && d->kind == 2) d->kind = 3;
    return h;
}

BOOL DeleteDC(HDC h)
{
    DC *d = dc(h);
    if (!d) return 0;
    if (d->kind == 1) DeleteObject(d->s.bitmap);
    w32_handle_free(h);
    free(d->buf); free(d->file); free(d);
    return 1;
}

int ReleaseDC(HWND w, HDC h) { return DeleteDC(h); }

HDC BeginPaint(HWND w, PAINTSTRUCT *ps)
{
    extern BOOL GetClientRect(HWND, RECT *);
    memset(ps, 0, sizeof *ps);
    ps->hdc = GetDC(w);
    GetClientRect(w, &ps->rcPaint);
    return ps->hdc;
}
BOOL EndPaint(HWND w, const PAINTSTRUCT *ps) { DeleteDC(ps->hdc); return 1; }


static int dots(int mm10) { return (mm10 * 300 + 127) / 254; }   /* 1/10 mm at 300 dpi */

int GetDeviceCaps(HDC h, int i)
{
    DC *d = dc(h);
    if (!d) return 0;
    int p = printerish(d);
    switch (i) {
    case 2: return d->kind == 4 ? 5 : p ? 2 : 1;   /* TECHNOLOGY */
    case 4: return p ? (dots(d->pw10) - 100) * 254 / 3000 : 320;   /* HORZSIZE (mm) */
    case 6: return p ? (dots(d->ph10) - 100) * 254 / 3000 : 240;   /* VERTSIZE */
    case 8: return p ? dots(d->pw10) - 100 : 1024;                 /* HORZRES: the page less 50 dots each side */
    case 10: return p ? dots(d->ph10) - 100 : 768;                 /* VERTRES */
    case 12: return 24;                            /* BITSPIXEL */
    case 14: return 1;                             /* PLANES */
    case 24: return -1;                            /* NUMCOLORS */
    case 38: return 0x7E99;                        /* RASTERCAPS */
    case 88: case 90: return p ? 300 : 96;         /* LOGPIXELSX/Y */
    case 110: return p ? dots(d->pw10) : 0;        /* PHYSICALWIDTH */
    case 111: return p ? dots(d->ph10) : 0;        /* PHYSICALHEIGHT */
    case 112: case 113: return p ? 50 : 0;         /* PHYSICALOFFSETX/Y */
    }
    return 0;
}

/* ---- metafile recording ---- */
static void *rec(DC *d, DWORD type, size_t size)
{
    size = (size + 3) & ~(size_t)3;
    if (d->len + size > d->cap) { d->cap = (d->len + size) * 2; d->buf = realloc(d->buf, d->cap); }
    EMR *e = (EMR *)(d->buf + d->len);
    memset(e, 0, size);
    e->iType = type; e->nSize = (DWORD)size;
    d->len += size; d->nrec++;
    return e;
}

#define RECORDING(d) ((d)->kind == 4 || (d)->inpage)    /* a metafile DC, or a printer DC inside a page */
static DC *mf(HDC h) { DC *d = dc(h); return d && RECORDING(d) ? d : NULL; }

static void bound(DC *d, LONG l, LONG t, LONG r, LONG b)
{
    if (!d || !RECORDING(d)) return;
    if (!d->hasbounds) { d->bounds.left = l; d->bounds.top = t; d->bounds.right = r; d->bounds.bottom = b; d->hasbounds = 1; return; }
    if (l < d->bounds.left) d->bounds.left = l;
    if (t < d->bounds.top) d->bounds.top = t;
    if (r > d->bounds.right) d->bounds.right = r;
    if (b > d->bounds.bottom) d->bounds.bottom = b;
}

static void rec_dword(HDC h, DWORD type, DWORD v) { DC *d = mf(h); if (d) ((DWORD *)rec(d, type, 12))[2] = v; }
static void rec_2long(HDC h, DWORD type, LONG a, LONG b) { DC *d = mf(h); if (d) { LONG *p = rec(d, type, 16); p[2] = a; p[3] = b; } }

/* the metafile's index of an object, written into the metafile the first time */
static DWORD mf_index(DC *d, HGDIOBJ h)
{
    GOBJ *o = obj(h);
    if (!o) return 0;
    if (o->stock) return 0x80000000u | (DWORD)o->stockidx;
    for (int i = 0; i < d->nobjs; i++) if (d->objs[i] == h) return (DWORD)i + 1;
    if (d->nobjs >= 255) return 0;
    d->objs[d->nobjs++] = h;
    DWORD ih = (DWORD)d->nobjs;
    switch (w32_handle_type(h)) {
    case H_PEN: { DWORD *p = rec(d, 38, 12 + sizeof(LOGPEN)); p[2] = ih; memcpy(p + 3, &o->pen, sizeof(LOGPEN)); break; }
    case H_BRUSH: { DWORD *p = rec(d, 39, 24); p[2] = ih; p[3] = o->brush.lbStyle; p[4] = o->brush.lbColor; p[5] = o->brush.lbHatch; break; }
    case H_FONT: {                                 /* EMR_EXTCREATEFONTINDIRECTW holding a LOGFONTW */
        DWORD *p = rec(d, 82, 12 + 92); p[2] = ih;
        unsigned char *lf = (unsigned char *)(p + 3);
        memcpy(lf, &o->font, 28);
        for (int i = 0; i < 32 && o->font.lfFaceName[i]; i++) lf[28 + i * 2] = (unsigned char)o->font.lfFaceName[i];
        break;
    }
    default: d->nobjs--; return 0;
    }
    return ih;
}

HGDIOBJ SelectObject(HDC h, HGDIOBJ o)
{
    DC *d = dc(h);
    if (!d) return NULL;
    HGDIOBJ *slotp;
    switch (w32_handle_type(o)) {
    case H_PEN: slotp = &d->s.pen; break;
    case H_BRUSH: slotp = &d->s.brush; break;
    case H_FONT: slotp = &d->s.font; break;
    case H_BITMAP: slotp = &d->s.bitmap; break;
    case H_REGION: return (HGDIOBJ)(intptr_t)(rgn_empty(&obj(o)->rgn) ? 1 : 2);
    default: return NULL;
    }
    HGDIOBJ old = *slotp;
    *slotp = o;
    if (RECORDING(d) && w32_handle_type(o) != H_BITMAP) { DWORD ih = mf_index(d, o); rec_dword(h, 37, ih); }
    return old;
}

HGDIOBJ GetCurrentObject(HDC h, UINT type)
{
    DC *d = dc(h);
    if (!d) return NULL;
    switch (type) { case 1: return d->s.pen; case 2: return d->s.brush; case 6: return d->s.font; case 7: return d->s.bitmap; case 5: return d->s.pal; }
    return NULL;
}

#define SETTER(name, field, type, emr) \
    int name(HDC h, int v) { DC *d = dc(h); if (!d) return 0; int o = d->s.field; d->s.field = v; if (emr) rec_dword(h, emr, (DWORD)v); return o; }
SETTER(SetBkMode, bkmode, 18, 18)
SETTER(SetROP2, rop2, 20, 20)
SETTER(SetMapMode, mapmode, 17, 17)
SETTER(SetStretchBltMode, stretch, 21, 21)
int GetBkMode(HDC h) { DC *d = dc(h); return d ? d->s.bkmode : 0; }
int GetROP2(HDC h) { DC *d = dc(h); return d ? d->s.rop2 : 0; }
int GetMapMode(HDC h) { DC *d = dc(h); return d ? d->s.mapmode : 0; }
UINT SetTextAlign(HDC h, UINT v) { DC *d = dc(h); if (!d) return 0xFFFFFFFF; UINT o = (UINT)d->s.align; d->s.align = (int)v; rec_dword(h, 22, v); return o; }
UINT GetTextAlign(HDC h) { DC *d = dc(h); return d ? (UINT)d->s.align : 0; }
COLORREF SetTextColor(HDC h, COLORREF c) { DC *d = dc(h); if (!d) return 0xFFFFFFFF; COLORREF o = d->s.text; d->s.text = c; rec_dword(h, 24, c); return o; }
COLORREF GetTextColor(HDC h) { DC *d = dc(h); return d ? d->s.text : 0; }
COLORREF SetBkColor(HDC h, COLORREF c) { DC *d = dc(h); if (!d) return 0xFFFFFFFF; COLORREF o = d->s.bk; d->s.bk = c; rec_dword(h, 25, c); return o; }
COLORREF GetBkColor(HDC h) { DC *d = dc(h); return d ? d->s.bk : 0; }

#define ORGEXT(name, field, T, emr) \
    BOOL name(HDC h, int a, int b, T *old) { DC *d = dc(h); if (!d) return 0; if (old) memcpy(old, &d->s.field, sizeof(T)); \
        memcpy(&d->s.field, (LONG[2]){ a, b }, sizeof(T)); rec_2long(h, emr, a, b); return 1; }
ORGEXT(SetWindowExtEx, wext, SIZE, 9)
ORGEXT(SetWindowOrgEx, worg, POINT, 10)
ORGEXT(SetViewportExtEx, vext, SIZE, 11)
ORGEXT(SetViewportOrgEx, vorg, POINT, 12)
BOOL GetWindowOrgEx(HDC h, POINT *p) { DC *d = dc(h); if (!d) return 0; *p = d->s.worg; return 1; }
BOOL GetViewportOrgEx(HDC h, POINT *p) { DC *d = dc(h); if (!d) return 0; *p = d->s.vorg; return 1; }
BOOL GetWindowExtEx(HDC h, SIZE *p) { DC *d = dc(h); if (!d) return 0; *p = d->s.wext; return 1; }
BOOL GetViewportExtEx(HDC h, SIZE *p) { DC *d = dc(h); if (!d) return 0; *p = d->s.vext; return 1; }

int SaveDC(HDC h)
{
    DC *d = dc(h);
    if (!d || d->nsaved >= 16) return 0;
    d->saved[d->nsaved++] = d->s;
    if (RECORDING(d)) rec(d, 33, 8);
    return d->nsaved;
}

BOOL RestoreDC(HDC h, int n)
{
    DC *d = dc(h);
    if (!d) return 0;
    int to = n < 0 ? d->nsaved + n : n - 1;
    if (to < 0 || to >= d->nsaved) return 0;
    d->s = d->saved[to];
    d->nsaved = to;
    if (RECORDING(d)) { LONG *p = rec(d, 34, 12); p[2] = n < 0 ? n : -1; }
    return 1;
}

int SelectClipRgn(HDC h, HGDIOBJ rgn) { return dc(h) ? (rgn ? 2 : 1) : 0; }
int IntersectClipRect(HDC h, int l, int t, int r, int b)
{
    DC *d = mf(h);
    if (d) { LONG *p = rec(d, 30, 24); p[2] = l; p[3] = t; p[4] = r; p[5] = b; }
    return dc(h) ? 2 : 0;
}

/* ---- drawing: recorded on metafile DCs, dropped elsewhere ---- */
BOOL MoveToEx(HDC h, int x, int y, POINT *old)
{
    DC *d = dc(h);
    if (!d) return 0;
    if (old) *old = d->s.cur;
    d->s.cur.x = x; d->s.cur.y = y;
    rec_2long(h, 27, x, y);
    return 1;
}

BOOL LineTo(HDC h, int x, int y)
{
    DC *d = dc(h);
    if (!d) return 0;
    bound(d, d->s.cur.x < x ? d->s.cur.x : x, d->s.cur.y < y ? d->s.cur.y : y, d->s.cur.x > x ? d->s.cur.x : x, d->s.cur.y > y ? d->s.cur.y : y);
    d->s.cur.x = x; d->s.cur.y = y;
    rec_2long(h, 54, x, y);
    return 1;
}

static BOOL box(HDC h, DWORD type, int l, int t, int r, int b, int cw, int ch)
{
    DC *d = dc(h);
    if (!d) return 0;
    bound(d, l, t, r - 1, b - 1);
    if (RECORDING(d)) {
        LONG *p = rec(d, type, type == 44 ? 32 : 24);
        p[2] = l; p[3] = t; p[4] = r; p[5] = b;
        if (type == 44) { p[6] = cw; p[7] = ch; }
    }
    return 1;
}
BOOL Rectangle(HDC h, int l, int t, int r, int b) { return box(h, 43, l, t, r, b, 0, 0); }
BOOL Ellipse(HDC h, int l, int t, int r, int b) { return box(h, 42, l, t, r, b, 0, 0); }
BOOL RoundRect(HDC h, int l, int t, int r, int b, int cw, int ch) { return box(h, 44, l, t, r, b, cw, ch); }

static BOOL poly(HDC h, DWORD type, const POINT *pt, int n)
{
    DC *d = dc(h);
    if (!d || n < 1) return 0;
    LONG l = pt[0].x, t = pt[0].y, r = l, b = t;
    for (int i = 1; i < n; i++) {
        if (pt[i].x < l) l = pt[i].x;
        if (pt[i].x > r) r = pt[i].x;
        if (pt[i].y < t) t = pt[i].y;
        if (pt[i].y > b) b = pt[i].y;
    }
    bound(d, l, t, r, b);
    if (RECORDING(d)) {
        LONG *p = rec(d, type, 28 + 8 * (size_t)n);
        p[2] = l; p[3] = t; p[4] = r; p[5] = b; p[6] = n;
        memcpy(p + 7, pt, 8 * (size_t)n);
    }
    return 1;
}
BOOL Polygon(HDC h, const POINT *pt, int n) { return poly(h, 3, pt, n); }
BOOL Polyline(HDC h, const POINT *pt, int n) { return poly(h, 4, pt, n); }

static BOOL blt(HDC h, int x, int y, int cx, int cy, DWORD rop)
{
    DC *d = dc(h);
    if (!d) return 0;
    bound(d, x, y, x + cx - 1, y + cy - 1);
    if (RECORDING(d)) {                            /* EMR_BITBLT without a source bitmap */
        LONG *p = rec(d, 76, 100);
        p[2] = x; p[3] = y; p[4] = x + cx - 1; p[5] = y + cy - 1;
        p[6] = x; p[7] = y; p[8] = cx; p[9] = cy; p[10] = (LONG)rop;
        float one = 1.0f; memcpy(p + 13, &one, 4); memcpy(p + 16, &one, 4);
    }
    return 1;
}
BOOL PatBlt(HDC h, int x, int y, int cx, int cy, DWORD rop) { return blt(h, x, y, cx, cy, rop); }
BOOL BitBlt(HDC h, int x, int y, int cx, int cy, HDC src, int sx, int sy, DWORD rop) { return blt(h, x, y, cx, cy, rop); }
BOOL StretchBlt(HDC h, int x, int y, int cx, int cy, HDC src, int sx, int sy, int scx, int scy, DWORD rop) { return blt(h, x, y, cx, cy, rop); }

static DWORD bmi_size(const void *bmi, UINT usage)
{
    const DWORD *bh = bmi;                         /* BITMAPINFOHEADER: biSize, ..., biBitCount at 14, biClrUsed at 32 */
    if (!bh) return 0;
    WORD bits; memcpy(&bits, (const char *)bmi + 14, 2);
    DWORD used = bh[8], colors = used ? used : (bits <= 8 ? 1u << bits : 0);
    DWORD compression = bh[4];
    if (compression == 3) colors = 3;
    return bh[0] + colors * (usage == 1 ? 2 : 4);
}

static DWORD bits_size(const void *bmi, DWORD lines)
{
    const DWORD *bh = bmi;
    WORD bits; memcpy(&bits, (const char *)bmi + 14, 2);
    if (bh[5]) return bh[5];                       /* biSizeImage */
    return ((bh[1] * bits + 31) / 32) * 4 * lines;
}

int StretchDIBits(HDC h, int x, int y, int cx, int cy, int sx, int sy, int scx, int scy, const void *bits, const void *bmi, UINT usage, DWORD rop)
{
    DC *d = dc(h);
    if (!d) return 0;
    bound(d, x, y, x + cx - 1, y + cy - 1);
    if (RECORDING(d)) {
        LONG hgt = bmi ? ((const LONG *)bmi)[2] : 0;
        DWORD cbBmi = bmi_size(bmi, usage), cbBits = bits && bmi ? bits_size(bmi, (DWORD)(hgt < 0 ? -hgt : hgt)) : 0;
        cbBmi = (cbBmi + 3) & ~3u;
        LONG *p = rec(d, 81, 80 + cbBmi + cbBits);
        p[2] = x; p[3] = y; p[4] = x + cx - 1; p[5] = y + cy - 1;
        p[6] = x; p[7] = y; p[8] = sx; p[9] = sy; p[10] = scx; p[11] = scy;
        p[12] = 80; p[13] = (LONG)cbBmi; p[14] = (LONG)(80 + cbBmi); p[15] = (LONG)cbBits; p[16] = (LONG)usage; p[17] = (LONG)rop;
        p[18] = cx; p[19] = cy;
        if (cbBmi) memcpy((char *)p + 80, bmi, bmi_size(bmi, usage));
        if (cbBits) memcpy((char *)p + 80 + cbBmi, bits, cbBits);
    }
    return scy;
}

int SetDIBitsToDevice(HDC h, int x, int y, DWORD cx, DWORD cy, int sx, int sy, UINT start, UINT lines, const void *bits, const void *bmi, UINT usage)
{
    return StretchDIBits(h, x, y, (int)cx, (int)cy, sx, sy, (int)cx, (int)cy, bits, bmi, usage, 0x00CC0020) ? (int)lines : 0;
}

static int font_height(DC *d)
{
    GOBJ *f = obj(d->s.font);
    int hgt = f ? f->font.lfHeight : 16;
    if (hgt < 0) hgt = -hgt;
    return hgt ? hgt : 16;
}

BOOL GetTextExtentPoint32A(HDC h, const char *s, int n, SIZE *sz)
{
    DC *d = dc(h);
    if (!d || !sz) return 0;
    int hgt = font_height(d);
    sz->cx = n * (hgt / 2 ? hgt / 2 : 1); sz->cy = hgt;   /* every character half as wide as high */
    return 1;
}
BOOL GetTextExtentPointA(HDC h, const char *s, int n, SIZE *sz) { return GetTextExtentPoint32A(h, s, n, sz); }

BOOL GetTextMetricsA(HDC h, void *tm)
{
    DC *d = dc(h);
    if (!d || !tm) return 0;
    int hgt = font_height(d);
    GOBJ *f = obj(d->s.font);
    LONG v[11] = { hgt, hgt * 4 / 5, hgt - hgt * 4 / 5, 0, 0, hgt / 2, hgt, f && f->font.lfWeight ? f->font.lfWeight : 400, 0, 96, 96 };
    memset(tm, 0, 56);
    memcpy(tm, v, sizeof v);
    unsigned char *b = (unsigned char *)tm + 44;
    b[0] = 32; b[1] = 255; b[2] = 31; b[3] = 32;
    if (f) { b[4] = f->font.lfItalic; b[5] = f->font.lfUnderline; b[6] = f->font.lfStrikeOut; b[7] = f->font.lfPitchAndFamily; b[8] = f->font.lfCharSet; }
    return 1;
}

int GetTextFaceA(HDC h, int n, char *buf)
{
    DC *d = dc(h);
    GOBJ *f = d ? obj(d->s.font) : NULL;
    if (!f || n <= 0 || !buf) return 0;
    snprintf(buf, n, "%s", f->font.lfFaceName);
    return (int)strlen(buf) + 1;
}

BOOL ExtTextOutA(HDC h, int x, int y, UINT opts, const RECT *rc, const char *s, UINT n, const int *dx)
{
    DC *d = dc(h);
    if (!d) return 0;
    SIZE sz;
    GetTextExtentPoint32A(h, s, (int)n, &sz);
    bound(d, x, y, x + sz.cx, y + sz.cy);
    if (RECORDING(d)) {                            /* EMR_EXTTEXTOUTW: the text in UTF-16, then the widths */
        size_t offs = 76, offdx = offs + ((n * 2 + 3) & ~3u);
        LONG *p = rec(d, 84, offdx + 4 * (size_t)n);
        p[2] = x; p[3] = y; p[4] = x + sz.cx; p[5] = y + sz.cy;
        p[6] = 1; float one = 1.0f; memcpy(p + 7, &one, 4); memcpy(p + 8, &one, 4);
        p[9] = x; p[10] = y; p[11] = (LONG)n; p[12] = (LONG)offs; p[13] = (LONG)opts;
        if (rc) { p[14] = rc->left; p[15] = rc->top; p[16] = rc->right; p[17] = rc->bottom; }
        p[18] = (LONG)offdx;
        uint16_t *w = (uint16_t *)((char *)p + offs);
        for (UINT i = 0; i < n; i++) w[i] = (unsigned char)s[i];
        LONG *wd = (LONG *)((char *)p + offdx);
        for (UINT i = 0; i < n; i++) wd[i] = dx ? dx[i] : (n ? sz.cx / (LONG)n : 0);
    }
    if (d->s.align & 1) d->s.cur.x = x + sz.cx;    /* TA_UPDATECP */
    return 1;
}
BOOL TextOutA(HDC h, int x, int y, const char *s, int n) { return ExtTextOutA(h, x, y, 0, NULL, s, (UINT)n, NULL); }

BOOL GdiComment(HDC h, UINT n, const BYTE *data)
{
    DC *d = dc(h);
    if (!d) return 0;
    if (RECORDING(d)) { DWORD *p = rec(d, 70, 12 + n); p[2] = n; memcpy(p + 3, data, n); }
    return 1;
}

static BOOL fill(HDC h, const RECT *r, HGDIOBJ br)
{
    DC *d = dc(h);
    if (!d) return 0;
    bound(d, r->left, r->top, r->right - 1, r->bottom - 1);
    if (RECORDING(d)) {                            /* EMR_FILLRGN with one rectangle */
        DWORD ih = mf_index(d, br);
        LONG *p = rec(d, 71, 32 + 48);
        p[2] = r->left; p[3] = r->top; p[4] = r->right - 1; p[5] = r->bottom - 1; p[6] = 48; p[7] = (LONG)ih;
        LONG *rd = p + 8;                          /* RGNDATAHEADER: dwSize, iType, nCount, nRgnSize, rcBound; one RECT */
        rd[0] = 32; rd[1] = 1; rd[2] = 1; rd[3] = 16; memcpy(rd + 4, r, 16); memcpy(rd + 8, r, 16);
    }
    return 1;
}
BOOL FillRgn(HDC h, HGDIOBJ rgn, HGDIOBJ br) { GOBJ *o = w32_handle_get(rgn, H_REGION); return o ? fill(h, &o->rgn, br) : 0; }
int FillRect(HDC h, const RECT *r, HGDIOBJ br)
{
    if ((uintptr_t)br <= 31) { extern DWORD GetSysColor(int); HGDIOBJ b = CreateSolidBrush(GetSysColor((int)(uintptr_t)br - 1)); int k = fill(h, r, b); DeleteObject(b); return k; }
    return fill(h, r, br);
}
int FrameRect(HDC h, const RECT *r, HGDIOBJ br) { return dc(h) != NULL; }
BOOL InvertRect(HDC h, const RECT *r) { return dc(h) != NULL; }
BOOL DrawFocusRect(HDC h, const RECT *r) { return dc(h) != NULL; }
BOOL DrawEdge(HDC h, RECT *r, UINT edge, UINT flags) { return dc(h) != NULL; }

int DrawTextA(HDC h, const char *s, int n, RECT *r, UINT fmt)
{
    DC *d = dc(h);
    if (!d || !s) return 0;
    if (n < 0) n = (int)strlen(s);
    SIZE sz;
    GetTextExtentPoint32A(h, s, n, &sz);
    if (fmt & 0x400) { r->right = r->left + sz.cx; r->bottom = r->top + sz.cy; return sz.cy; }   /* DT_CALCRECT */
    int x = r->left;
    if (fmt & 1) x = (r->left + r->right - sz.cx) / 2;     /* DT_CENTER */
    else if (fmt & 2) x = r->right - sz.cx;                 /* DT_RIGHT */
    ExtTextOutA(h, x, r->top, 0, NULL, s, (UINT)n, NULL);
    return sz.cy;
}

/* ---- enhanced metafiles ---- */
HDC CreateEnhMetaFileA(HDC ref, const char *file, const RECT *frame, const char *desc)
{
    HDC h = new_dc(4, NULL);
    DC *d = dc(h), *r = dc(ref);
    d->refprinter = r && printerish(r);
    if (d->refprinter) { d->pw10 = r->pw10; d->ph10 = r->ph10; }
    if (file) d->file = strdup(file);
    if (frame) d->frame = *frame;
    rec(d, 1, 108);                                /* EMR_HEADER, completed when the file is closed */
    return h;
}

/* ends the records of a metafile or printer page: EMR_EOF, the header completed; the records stay in d */
static void finish_records(DC *d)
{
    DWORD *e = rec(d, 14, 20);                     /* EMR_EOF */
    e[4] = 20; e[3] = 16;
    unsigned char *hd = d->buf;
    LONG *bounds = (LONG *)(hd + 8), *fr = (LONG *)(hd + 24);
    if (d->hasbounds) memcpy(bounds, &d->bounds, 16);
    int p = printerish(d);
    int pxx = p ? dots(d->pw10) - 100 : 1024, pxy = p ? dots(d->ph10) - 100 : 768;
    int mmx = p ? pxx * 254 / 3000 : 320, mmy = p ? pxy * 254 / 3000 : 240;
    if (d->frame.right || d->frame.bottom) memcpy(fr, &d->frame, 16);
    else { fr[0] = bounds[0] * mmx * 100 / pxx; fr[1] = bounds[1] * mmy * 100 / pxy; fr[2] = bounds[2] * mmx * 100 / pxx; fr[3] = bounds[3] * mmy * 100 / pxy; }
    DWORD *hw = (DWORD *)hd;
    hw[10] = 0x464D4520;                           /* " EMF" */
    hw[11] = 0x10000;
    hw[12] = (DWORD)d->len; hw[13] = d->nrec;
    WORD nh = (WORD)(d->nobjs + 1); memcpy(hd + 56, &nh, 2);
    hw[18] = (DWORD)pxx; hw[19] = (DWORD)pxy; hw[20] = (DWORD)mmx; hw[21] = (DWORD)mmy;
    hw[25] = (DWORD)mmx * 1000; hw[26] = (DWORD)mmy * 1000;
}

HENHMETAFILE CloseEnhMetaFile(HDC h)
{
    DC *d = mf(h);
    if (!d || d->kind != 4) return NULL;
    finish_records(d);
    EMF *m = new_emf(d->buf, d->len);
    if (d->file) { FILE *f = fopen(d->file, "wb"); if (f) { fwrite(m->data, 1, m->size, f); fclose(f); } }
    DeleteDC(h);
    return w32_handle_new(H_ENHMETAFILE, m);
}

static EMF *emf(HENHMETAFILE h) { return w32_handle_get(h, H_ENHMETAFILE); }

BOOL DeleteEnhMetaFile(HENHMETAFILE h)
{
    EMF *m = emf(h);
    if (!m) return 0;
    w32_handle_free(h); w32_lowfree(m->data, m->size); free(m);
    return 1;
}

HENHMETAFILE SetEnhMetaFileBits(UINT n, const BYTE *data)
{
    if (n < 108 || ((const DWORD *)data)[0] != 1) return NULL;
    return w32_handle_new(H_ENHMETAFILE, new_emf(data, n));
}

UINT GetEnhMetaFileBits(HENHMETAFILE h, UINT n, BYTE *buf)
{
    EMF *m = emf(h);
    if (!m) return 0;
    if (!buf) return (UINT)m->size;
    if (n < m->size) return 0;
    memcpy(buf, m->data, m->size);
    return (UINT)m->size;
}

UINT GetEnhMetaFileHeader(HENHMETAFILE h, UINT n, void *buf)
{
    EMF *m = emf(h);
    if (!m) return 0;
    UINT sz = ((DWORD *)m->data)[1];
    if (!buf) return sz;
    if (n < sz) sz = n;
    memcpy(buf, m->data, sz);
    return sz;
}

HENHMETAFILE GetEnhMetaFileA(const char *file)
{
    FILE *f = fopen(file, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    BYTE *b = malloc(n > 0 ? (size_t)n : 1);
    size_t got = fread(b, 1, n > 0 ? (size_t)n : 0, f);
    fclose(f);
    HENHMETAFILE h = SetEnhMetaFileBits((UINT)got, b);
    free(b);
    return h;
}

HENHMETAFILE CopyEnhMetaFileA(HENHMETAFILE h, const char *file)
{
    EMF *m = emf(h);
    if (!m) return NULL;
    if (file) { FILE *f = fopen(file, "wb"); if (!f) return NULL; fwrite(m->data, 1, m->size, f); fclose(f); }
    return SetEnhMetaFileBits((UINT)m->size, m->data);
}

BOOL PlayEnhMetaFileRecord(HDC h, HANDLETABLE *ht, const ENHMETARECORD *r, UINT n)
{
    const LONG *p = (const LONG *)r;
    const DWORD ih = (DWORD)p[2];
    switch (r->emr.iType) {
    case 9: SetWindowExtEx(h, p[2], p[3], NULL); break;
    case 10: SetWindowOrgEx(h, p[2], p[3], NULL); break;
    case 11: SetViewportExtEx(h, p[2], p[3], NULL); break;
    case 12: SetViewportOrgEx(h, p[2], p[3], NULL); break;
    case 17: SetMapMode(h, p[2]); break;
    case 18: SetBkMode(h, p[2]); break;
    case 20: SetROP2(h, p[2]); break;
    case 21: SetStretchBltMode(h, p[2]); break;
    case 22: SetTextAlign(h, (UINT)p[2]); break;
    case 24: SetTextColor(h, (COLORREF)p[2]); break;
    case 25: SetBkColor(h, (COLORREF)p[2]); break;
    case 27: MoveToEx(h, p[2], p[3], NULL); break;
    case 54: LineTo(h, p[2], p[3]); break;
    case 30: IntersectClipRect(h, p[2], p[3], p[4], p[5]); break;
    case 33: SaveDC(h); break;
    case 34: RestoreDC(h, p[2]); break;
    case 37: SelectObject(h, (ih & 0x80000000u) ? GetStockObject((int)(ih & 0x7FFFFFFF)) : (ih < n ? ht->objectHandle[ih] : NULL)); break;
    case 38: if (ih < n) ht->objectHandle[ih] = CreatePenIndirect((const LOGPEN *)(p + 3)); break;
    case 39: if (ih < n) { LOGBRUSH lb = { (UINT)p[3], (COLORREF)p[4], (uint32_t)p[5] }; ht->objectHandle[ih] = CreateBrushIndirect(&lb); } break;
    case 40: if (ih < n) { DeleteObject(ht->objectHandle[ih]); ht->objectHandle[ih] = NULL; } break;
    case 82: if (ih < n) {
        LOGFONTA lf; const unsigned char *w = (const unsigned char *)(p + 3);
        memcpy(&lf, w, 28);
        for (int i = 0; i < 32; i++) lf.lfFaceName[i] = (char)w[28 + i * 2];
        lf.lfFaceName[31] = 0;
        ht->objectHandle[ih] = CreateFontIndirectA(&lf);
    } break;
    case 42: Ellipse(h, p[2], p[3], p[4], p[5]); break;
    case 43: Rectangle(h, p[2], p[3], p[4], p[5]); break;
    case 44: RoundRect(h, p[2], p[3], p[4], p[5], p[6], p[7]); break;
    case 3: case 4: case 86: case 87: {
        int cnt = p[6], wide = r->emr.iType < 10;
        POINT *pt = malloc(sizeof(POINT) * (cnt > 0 ? cnt : 1));
        for (int i = 0; i < cnt; i++) {
            if (wide) { pt[i].x = p[7 + 2 * i]; pt[i].y = p[8 + 2 * i]; }
            else { const POINTS *s = (const POINTS *)(p + 7); pt[i].x = s[i].x; pt[i].y = s[i].y; }
        }
        if (r->emr.iType == 3 || r->emr.iType == 86) Polygon(h, pt, cnt); else Polyline(h, pt, cnt);
        free(pt);
        break;
    }
    case 70: GdiComment(h, (UINT)p[2], (const BYTE *)(p + 3)); break;
    case 71: {
        const RECT *rc = (const RECT *)(p + 16);
        if ((DWORD)p[7] < n || ((DWORD)p[7] & 0x80000000u))
            FillRect(h, rc, ((DWORD)p[7] & 0x80000000u) ? GetStockObject(p[7] & 0x7FFFFFFF) : ht->objectHandle[p[7]]);
        break;
    }
    case 76: PatBlt(h, p[6], p[7], p[8], p[9], (DWORD)p[10]); break;
    case 81: StretchDIBits(h, p[6], p[7], p[18], p[19], p[8], p[9], p[10], p[11], p[15] ? (const char *)r + p[14] : NULL,
                           p[13] ? (const char *)r + p[12] : NULL, (UINT)p[16], (DWORD)p[17]); break;
    case 83: case 84: {
        UINT cnt = (UINT)p[11];
        char *s = malloc(cnt + 1);
        const char *src = (const char *)r + p[12];
        for (UINT i = 0; i < cnt; i++) s[i] = r->emr.iType == 84 ? (char)((const uint16_t *)src)[i] : src[i];
        s[cnt] = 0;
        ExtTextOutA(h, p[9], p[10], (UINT)p[13], (const RECT *)(p + 14), s, cnt, p[18] ? (const int *)((const char *)r + p[18]) : NULL);
        free(s);
        break;
    }
    }
    return 1;
}

BOOL EnumEnhMetaFile(HDC h, HENHMETAFILE hemf, ENHMFENUMPROC proc, void *data, const RECT *rc)
{
    EMF *m = emf(hemf);
    if (!m || !proc) return 0;
    WORD nh; memcpy(&nh, m->data + 56, 2);
    if (!nh) nh = 1;
    HANDLETABLE *ht = calloc(nh, sizeof(HGDIOBJ));
    ht->objectHandle[0] = hemf;
    int ok = 1;
    for (size_t off = 0; off + 8 <= m->size; ) {
        const ENHMETARECORD *r = (const ENHMETARECORD *)(m->data + off);
        if (r->emr.nSize < 8) break;
        if (!proc(h, ht, r, nh, data)) { ok = 0; break; }
        if (r->emr.iType == 14) break;
        off += r->emr.nSize;
    }
    for (int i = 1; i < nh; i++) if (ht->objectHandle[i]) DeleteObject(ht->objectHandle[i]);
    free(ht);
    return ok;
}

static int play_one(HDC h, HANDLETABLE *ht, const ENHMETARECORD *r, int n, void *data) { return PlayEnhMetaFileRecord(h, ht, r, (UINT)n); }
BOOL PlayEnhMetaFile(HDC h, HENHMETAFILE hemf, const RECT *rc) { return EnumEnhMetaFile(h, hemf, play_one, NULL, rc); }

/* ---- printing onto the stand-in printer: each page is recorded as an enhanced metafile, which
   printer.c keeps as a file of the printer's folder ---- */
int StartDocA(HDC h, const void *docinfo)
{
    DC *d = dc(h);
    if (!d || d->kind != 2 || d->indoc) return 0;
    const char *name = docinfo ? *(const char *const *)((const char *)docinfo + sizeof(void *)) : NULL;   /* DOCINFOA.lpszDocName */
    d->indoc = 1; d->page = 0;
    d->job = w32_printer_startdoc(name);
    return d->job;
}

int StartPage(HDC h)
{
    DC *d = dc(h);
    if (!d || !d->indoc || d->inpage) return 0;
    d->page++;
    d->len = 0; d->nrec = 0; d->nobjs = 0; d->hasbounds = 0;
    memset(&d->frame, 0, sizeof d->frame);
    rec(d, 1, 108);                                /* EMR_HEADER, completed by EndPage */
    d->inpage = 1;
    HGDIOBJ sel[3] = { d->s.pen, d->s.brush, d->s.font };   /* the page starts with the objects selected */
    for (int i = 0; i < 3; i++) if (sel[i]) { DWORD ih = mf_index(d, sel[i]); rec_dword(h, 37, ih); }
    return 1;
}

int EndPage(HDC h)
{
    DC *d = dc(h);
    if (!d || !d->indoc || !d->inpage) return 0;
    finish_records(d);
    d->inpage = 0;
    w32_printer_savepage(d->job, d->page, d->buf, d->len);
    d->len = 0; d->nrec = 0;
    return 1;
}

int EndDoc(HDC h)
{
    DC *d = dc(h);
    if (!d || !d->indoc) return 0;
    if (d->inpage) EndPage(h);
    d->indoc = 0;
    return 1;
}

int AbortDoc(HDC h)
{
    DC *d = dc(h);
    if (!d || !d->indoc) return 0;
    d->inpage = 0; d->indoc = 0; d->len = 0; d->nrec = 0;     /* the page begun is dropped */
    return 1;
}
int SetAbortProc(HDC h, void *proc) { return dc(h) ? 1 : 0; }
