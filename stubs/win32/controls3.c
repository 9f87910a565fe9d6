/* Stand-in for comctl32's toolbar (ToolbarWindow32), status bar (msctls_statusbar32), progress bar
   (msctls_progress32), trackbar (msctls_trackbar32), up-down (msctls_updown32), date-time picker
   (SysDateTimePick32), month calendar (SysMonthCal32) and rebar (ReBarWindow32): buttons, parts, texts,
   ranges, positions, dates and bands as their messages set them, and what Windows tells the parent when a
   user clicks or types (WM_COMMAND, WM_NOTIFY, WM_HSCROLL/WM_VSCROLL). Nothing is drawn. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <time.h>

#define LP2PTR(l) ((void *)(uintptr_t)(uint32_t)(l))
#define PTR2LP(p) ((LPARAM)(uint32_t)(uintptr_t)(p))
#define LOWORD(l) ((WORD)((DWORD)(l) & 0xFFFF))
#define HIWORD(l) ((WORD)((DWORD)(l) >> 16))
#define MAKELONG(a, b) ((LONG)(((DWORD)(a) & 0xFFFF) | ((DWORD)(b) << 16)))
#define XPOS(l) ((int)(short)LOWORD(l))
#define YPOS(l) ((int)(short)HIWORD(l))
#define CLR_DEFAULT 0xFF000000u

LRESULT DefWindowProcA(HWND, UINT, WPARAM, LPARAM);
LRESULT SendMessageA(HWND, UINT, WPARAM, LPARAM);
HWND GetParent(HWND);
HWND SetParent(HWND, HWND);
LONG GetWindowLongA(HWND, int);
HWND SetFocus(HWND);
HWND SetCapture(HWND);
HWND GetCapture(void);
BOOL ReleaseCapture(void);
BOOL GetClientRect(HWND, RECT *);
BOOL MoveWindow(HWND, int, int, int, int, BOOL);
BOOL ShowWindow(HWND, int);
BOOL IsWindow(HWND);
HWND GetWindow(HWND, UINT);
BOOL SetWindowTextA(HWND, const char *);
int GetWindowTextA(HWND, char *, int);

static void *state(HWND h, size_t n)
{
    void *s = w32_ctl(h);
    if (!s && IsWindow(h)) { s = calloc(1, n); w32_set_ctl(h, s); }
    return s;
}
static DWORD style_of(HWND h) { return (DWORD)GetWindowLongA(h, -16); }
static int client_h(HWND h) { RECT r; GetClientRect(h, &r); return r.bottom; }
static int client_w(HWND h) { RECT r; GetClientRect(h, &r); return r.right; }
static void copy_out(char *dst, int max, const char *src) { if (dst && max > 0) snprintf(dst, (size_t)max, "%s", src ? src : ""); }

/* CCS_TOP 1 / CCS_BOTTOM 3 bars line up with their parent's client area unless CCS_NORESIZE 4 or CCS_NOPARENTALIGN 8 */
static void align_to_parent(HWND h, int height, int bottom)
{
    DWORD st = style_of(h);
    HWND p = GetParent(h);
    if (!p || (st & 0xC)) return;
    RECT r;
    GetClientRect(p, &r);
    if ((st & 3) == 3) bottom = 1; else if ((st & 3) == 1) bottom = 0;
    MoveWindow(h, 0, bottom ? r.bottom - height : 0, r.right, height, 1);
}

/* NMMOUSE of comctl32 (dwItemSpec, dwItemData and dwHitInfo pointer-sized) */
typedef struct { NMHDR hdr; uintptr_t dwItemSpec, dwItemData; POINT pt; intptr_t dwHitInfo; } NMMOUSE;
static LRESULT mouse_notify(HWND to, HWND h, int code, uintptr_t item, uintptr_t data, LPARAM lp)
{
    NMMOUSE nm;
    memset(&nm, 0, sizeof nm);
    nm.dwItemSpec = item; nm.dwItemData = data; nm.pt.x = XPOS(lp); nm.pt.y = YPOS(lp);
    return w32_notify_to(to, h, code, &nm, sizeof nm);
}

/* ======================= toolbar ======================= */
typedef struct { int bitmap, cmd; BYTE state, style; DWORD data; int string; } TBB;
typedef struct {
    TBB *b; int n, cap; char **str; int nstr; int bitmaps, bsize, bw, bh, bmw, bmh, rows, indent, maxrows, pressed;
    HWND notify; HANDLE il, hotil, disil, tips; DWORD ex;
} TB;
enum { TBSTATE_CHECKED = 1, TBSTATE_PRESSED = 2, TBSTATE_ENABLED = 4, TBSTATE_HIDDEN = 8, TBSTATE_INDETERMINATE = 0x10,
       TBSTATE_WRAP = 0x20, TBSTATE_MARKED = 0x80 };
enum { TBSTYLE_SEP = 1, TBSTYLE_CHECK = 2, TBSTYLE_GROUP = 4 };

static TB *tb_of(HWND h) { return w32_ctl(h); }

/* a TBBUTTON as VeltaTro declares it (20 bytes), or as the 64-bit SDK does (32 bytes) after TB_BUTTONSTRUCTSIZE */
static void tb_read(TB *t, const BYTE *p, TBB *o)
{
    memcpy(&o->bitmap, p, 4); memcpy(&o->cmd, p + 4, 4);
    o->state = p[8]; o->style = p[9];
    if (t->bsize >= 32) { uint64_t d, s; memcpy(&d, p + 16, 8); memcpy(&s, p + 24, 8); o->data = (DWORD)d; o->string = (int)s; }
    else { memcpy(&o->data, p + 12, 4); memcpy(&o->string, p + 16, 4); }
}

static void tb_write(TB *t, const TBB *o, BYTE *p)
{
    memset(p, 0, t->bsize >= 32 ? 32 : 20);
    memcpy(p, &o->bitmap, 4); memcpy(p + 4, &o->cmd, 4);
    p[8] = o->state; p[9] = o->style;
    if (t->bsize >= 32) { uint64_t d = o->data, s = (uint64_t)(int64_t)o->string; memcpy(p + 16, &d, 8); memcpy(p + 24, &s, 8); }
    else { memcpy(p + 12, &o->data, 4); memcpy(p + 16, &o->string, 4); }
}

static int tb_index(TB *t, int cmd) { for (int i = 0; i < t->n; i++) if (t->b[i].cmd == cmd && !(t->b[i].style & TBSTYLE_SEP)) return i; return -1; }
static int tb_w(TB *t, int i) { return (t->b[i].state & TBSTATE_HIDDEN) ? 0 : (t->b[i].style & TBSTYLE_SEP) ? (t->b[i].bitmap > 0 ? t->b[i].bitmap : 8) : t->bw; }

static void tb_rect(TB *t, int i, RECT *r)
{
    int x = t->indent, y = 0;
    for (int k = 0; k < i; k++) { x += tb_w(t, k); if (t->b[k].state & TBSTATE_WRAP) { x = t->indent; y += t->bh; } }
    r->left = x; r->top = y; r->right = x + tb_w(t, i); r->bottom = y + t->bh;
}

static int tb_at(TB *t, int x, int y)
{
    for (int i = 0; i < t->n; i++) { RECT r; tb_rect(t, i, &r); if (x >= r.left && x < r.right && y >= r.top && y < r.bottom && r.right > r.left) return i; }
    return -1;
}

static int tb_rows(TB *t) { int r = 1; for (int i = 0; i < t->n; i++) if (t->b[i].state & TBSTATE_WRAP) r++; return r; }
static int tb_height(HWND h, TB *t) { return tb_rows(t) * t->bh + ((style_of(h) & 0x40) ? 0 : 6); }   /* CCS_NODIVIDER */

static int tb_insert(TB *t, int at, const BYTE *p)
{
    if (t->n == t->cap) { t->cap = t->cap ? t->cap * 2 : 16; t->b = realloc(t->b, t->cap * sizeof(TBB)); }
    if (at < 0 || at > t->n) at = t->n;
    memmove(&t->b[at + 1], &t->b[at], (t->n - at) * sizeof(TBB));
    tb_read(t, p, &t->b[at]);
    t->n++;
    return 1;
}

/* a button's state bit set or cleared by TB_ENABLEBUTTON, TB_CHECKBUTTON, ... */
static LRESULT tb_flag(TB *t, int cmd, BYTE bit, int on)
{
    int i = tb_index(t, cmd);
    if (i < 0) return 0;
    if (bit == TBSTATE_ENABLED ? !on : on) t->b[i].state |= bit; else t->b[i].state &= ~bit;
    if (bit == TBSTATE_ENABLED) { if (on) t->b[i].state |= bit; else t->b[i].state &= ~bit; }
    if (bit == TBSTATE_CHECKED && on && (t->b[i].style & TBSTYLE_GROUP))     /* one checked button in a check group */
        for (int k = i - 1; k >= 0 && (t->b[k].style & TBSTYLE_GROUP) && !(t->b[k].style & TBSTYLE_SEP); k--) t->b[k].state &= ~TBSTATE_CHECKED;
    if (bit == TBSTATE_CHECKED && on && (t->b[i].style & TBSTYLE_GROUP))
        for (int k = i + 1; k < t->n && (t->b[k].style & TBSTYLE_GROUP) && !(t->b[k].style & TBSTYLE_SEP); k++) t->b[k].state &= ~TBSTATE_CHECKED;
    return 1;
}

LRESULT w32_toolbar_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    TB *t = state(h, sizeof(TB));
    if (!t) return 0;
    if (!t->bsize) { t->bsize = 20; t->bw = 23; t->bh = 22; t->bmw = 16; t->bmh = 15; t->pressed = -1; t->maxrows = 1; t->notify = GetParent(h); }
    int i;
    switch (msg) {
    case WM_CREATE: { CREATESTRUCTA *cs = LP2PTR(lp); if (cs && cs->hwndParent) t->notify = cs->hwndParent; break; }
    case 0x401: return tb_flag(t, (int)wp, TBSTATE_ENABLED, LOWORD(lp) != 0);         /* TB_ENABLEBUTTON */
    case 0x402: return tb_flag(t, (int)wp, TBSTATE_CHECKED, LOWORD(lp) != 0);         /* TB_CHECKBUTTON */
    case 0x403: return tb_flag(t, (int)wp, TBSTATE_PRESSED, LOWORD(lp) != 0);         /* TB_PRESSBUTTON */
    case 0x404: return tb_flag(t, (int)wp, TBSTATE_HIDDEN, LOWORD(lp) != 0);          /* TB_HIDEBUTTON */
    case 0x405: return tb_flag(t, (int)wp, TBSTATE_INDETERMINATE, LOWORD(lp) != 0);   /* TB_INDETERMINATE */
    case 0x406: return tb_flag(t, (int)wp, TBSTATE_MARKED, LOWORD(lp) != 0);          /* TB_MARKBUTTON */
    case 0x409: case 0x40A: case 0x40B: case 0x40C: case 0x40D: case 0x40E: {         /* TB_ISBUTTONENABLED ... TB_ISBUTTONHIGHLIGHTED */
        static const BYTE bits[] = { TBSTATE_ENABLED, TBSTATE_CHECKED, TBSTATE_PRESSED, TBSTATE_HIDDEN, TBSTATE_INDETERMINATE, 0x80 };
        i = tb_index(t, (int)wp);
        return i < 0 ? 0 : (t->b[i].state & bits[msg - 0x409]) != 0;
    }
    case 0x411: i = tb_index(t, (int)wp); if (i < 0) return 0; t->b[i].state = (BYTE)LOWORD(lp); return 1;   /* TB_SETSTATE */
    case 0x412: i = tb_index(t, (int)wp); return i < 0 ? -1 : t->b[i].state;   /* TB_GETSTATE */
    case 0x413: { int o = t->bitmaps; t->bitmaps += (int)wp; return o; }       /* TB_ADDBITMAP */
    case 0x414: {                                                              /* TB_ADDBUTTONSA */
        BYTE *p = w32_ptr(lp);
        if (!p) return 0;
        for (UINT k = 0; k < wp; k++) tb_insert(t, t->n, p + k * (t->bsize >= 32 ? 32 : 20));
        return 1;
    }
    case 0x415: { BYTE *p = w32_ptr(lp); return p ? tb_insert(t, (int)wp, p) : 0; }   /* TB_INSERTBUTTONA */
    case 0x416:                                                                /* TB_DELETEBUTTON */
        i = (int)wp;
        if (i < 0 || i >= t->n) return 0;
        memmove(&t->b[i], &t->b[i + 1], (t->n - i - 1) * sizeof(TBB));
        t->n--;
        return 1;
    case 0x417: {                                                              /* TB_GETBUTTON */
        BYTE *p = w32_ptr(lp);
        i = (int)wp;
        if (!p || i < 0 || i >= t->n) return 0;
        tb_write(t, &t->b[i], p);
        return 1;
    }
    case 0x418: return t->n;                                                   /* TB_BUTTONCOUNT */
    case 0x419: return tb_index(t, (int)wp);                                   /* TB_COMMANDTOINDEX */
    case 0x41B: return 0;                                                      /* TB_CUSTOMIZE: no dialog here */
    case 0x41C: {                                                              /* TB_ADDSTRINGA: a list ending in two zeros */
        if (wp) return -1;                                                     /* strings from resources: none here */
        const char *s = w32_ptr(lp);
        if (!s) return -1;
        int first = t->nstr;
        for (; *s; s += strlen(s) + 1) { t->str = realloc(t->str, (t->nstr + 1) * sizeof(char *)); t->str[t->nstr++] = strdup(s); }
        return first;
    }
    case 0x41D: case 0x433: {                                                  /* TB_GETITEMRECT (index), TB_GETRECT (command) */
        RECT *r = w32_ptr(lp);
        i = msg == 0x41D ? (int)wp : tb_index(t, (int)wp);
        if (!r || i < 0 || i >= t->n) return 0;
        tb_rect(t, i, r);
        return 1;
    }
    case 0x41E: t->bsize = (int)wp; return 0;                                  /* TB_BUTTONSTRUCTSIZE */
    case 0x41F: if (LOWORD(lp)) t->bw = LOWORD(lp); if (HIWORD(lp)) t->bh = HIWORD(lp); return 1;   /* TB_SETBUTTONSIZE */
    case 0x420: t->bmw = LOWORD(lp); t->bmh = HIWORD(lp); if (t->bw < t->bmw + 7) t->bw = t->bmw + 7; if (t->bh < t->bmh + 7) t->bh = t->bmh + 7; return 1;   /* TB_SETBITMAPSIZE */
    case 0x421: case WM_SIZE: align_to_parent(h, tb_height(h, t), 0); if (msg == WM_SIZE) break; return 0;   /* TB_AUTOSIZE */
    case 0x423: return PTR2LP(t->tips);                                        /* TB_GETTOOLTIPS */
    case 0x424: t->tips = LP2PTR(wp); return 0;                                /* TB_SETTOOLTIPS */
    case 0x425: { HWND o = t->notify; t->notify = LP2PTR(wp); return PTR2LP(o); }   /* TB_SETPARENT */
    case 0x427: {                                                              /* TB_SETROWS */
        int rows = LOWORD(wp) < 1 ? 1 : LOWORD(wp), per = (t->n + rows - 1) / rows, k = 0;
        for (i = 0; i < t->n; i++) { t->b[i].state &= ~TBSTATE_WRAP; if (++k == per && i + 1 < t->n) { t->b[i].state |= TBSTATE_WRAP; k = 0; } }
        RECT *r = w32_ptr(lp);
        if (r) { r->left = 0; r->top = 0; r->right = client_w(h); r->bottom = tb_rows(t) * t->bh; }
        return 0;
    }
    case 0x428: return tb_rows(t);                                             /* TB_GETROWS */
    case 0x42A: i = (int)wp; if (i < 0 || i >= t->n) return 0; t->b[i].cmd = (int)lp; return 1;   /* TB_SETCMDID */
    case 0x42B: i = tb_index(t, (int)wp); if (i < 0) return 0; t->b[i].bitmap = (int)lp; return 1;   /* TB_CHANGEBITMAP */
    case 0x42C: i = tb_index(t, (int)wp); return i < 0 ? 0 : t->b[i].bitmap;   /* TB_GETBITMAP */
    case 0x42D: {                                                              /* TB_GETBUTTONTEXTA */
        i = tb_index(t, (int)wp);
        if (i < 0) return -1;
        const char *s = t->b[i].string >= 0 && t->b[i].string < t->nstr ? t->str[t->b[i].string] : "";
        char *buf = w32_ptr(lp);
        if (buf) strcpy(buf, s);
        return (LRESULT)strlen(s);
    }
    case 0x42E: return 1;                                                      /* TB_REPLACEBITMAP */
    case 0x42F: t->indent = (int)wp; return 1;                                 /* TB_SETINDENT */
    case 0x430: { HANDLE o = t->il; t->il = LP2PTR(lp); return PTR2LP(o); }   /* TB_SETIMAGELIST */
    case 0x431: return PTR2LP(t->il);                                          /* TB_GETIMAGELIST */
    case 0x432: return 0;                                                      /* TB_LOADIMAGES */
    case 0x434: { HANDLE o = t->hotil; t->hotil = LP2PTR(lp); return PTR2LP(o); }   /* TB_SETHOTIMAGELIST */
    case 0x435: return PTR2LP(t->hotil);
    case 0x436: { HANDLE o = t->disil; t->disil = LP2PTR(lp); return PTR2LP(o); }   /* TB_SETDISABLEDIMAGELIST */
    case 0x437: return PTR2LP(t->disil);
    case 0x438: { extern LONG SetWindowLongA(HWND, int, LONG); SetWindowLongA(h, -16, (LONG)lp); return 0; }   /* TB_SETSTYLE */
    case 0x439: return (LRESULT)style_of(h);                                   /* TB_GETSTYLE */
    case 0x43A: return MAKELONG(t->bw, t->bh);                                 /* TB_GETBUTTONSIZE */
    case 0x43B: if (HIWORD(lp) && t->bw > HIWORD(lp)) t->bw = HIWORD(lp); if (LOWORD(lp) > t->bw) t->bw = LOWORD(lp); return 1;   /* TB_SETBUTTONWIDTH */
    case 0x43C: t->maxrows = (int)wp; return 1;                                /* TB_SETMAXTEXTROWS */
    case 0x43D: return t->maxrows;                                             /* TB_GETTEXTROWS */
    case 0x454: { DWORD o = t->ex; t->ex = (DWORD)lp; return (LRESULT)o; }     /* TB_SETEXTENDEDSTYLE */
    case 0x455: return (LRESULT)t->ex;                                         /* TB_GETEXTENDEDSTYLE */
    case 0x201: case 0x203:                                                    /* WM_LBUTTONDOWN, WM_LBUTTONDBLCLK */
        i = tb_at(t, XPOS(lp), YPOS(lp));
        if (i < 0 || (t->b[i].style & TBSTYLE_SEP) || !(t->b[i].state & TBSTATE_ENABLED)) return 0;
        t->pressed = i;
        t->b[i].state |= TBSTATE_PRESSED;
        SetCapture(h);
        return 0;
    case 0x202: {                                                              /* WM_LBUTTONUP: the click */
        int k = t->pressed;
        t->pressed = -1;
        if (GetCapture() == h) ReleaseCapture();
        if (k < 0 || k >= t->n) return 0;
        t->b[k].state &= ~TBSTATE_PRESSED;
        if (tb_at(t, XPOS(lp), YPOS(lp)) != k) return 0;
        int cmd = t->b[k].cmd;
        if (t->b[k].style & TBSTYLE_CHECK) tb_flag(t, cmd, TBSTATE_CHECKED, (t->b[k].style & TBSTYLE_GROUP) ? 1 : !(t->b[k].state & TBSTATE_CHECKED));
        HWND to = t->notify;
        mouse_notify(to, h, -2, (uintptr_t)cmd, t->b[k].data, lp);            /* NM_CLICK */
        if (IsWindow(h)) SendMessageA(to, WM_COMMAND, (WPARAM)MAKELONG(cmd, 0), PTR2LP(h));
        return 0;
    }
    case 0x205: {                                                              /* WM_RBUTTONUP: NM_RCLICK */
        i = tb_at(t, XPOS(lp), YPOS(lp));
        if (!mouse_notify(t->notify, h, -5, i >= 0 ? (uintptr_t)t->b[i].cmd : (uintptr_t)-1, i >= 0 ? t->b[i].data : 0, lp)) DefWindowProcA(h, msg, wp, lp);
        return 0;
    }
    case WM_NCDESTROY:
        for (i = 0; i < t->nstr; i++) free(t->str[i]);
        free(t->str); free(t->b); free(t); w32_set_ctl(h, NULL);
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= status bar ======================= */
typedef struct { char *text, *tip; int type; HANDLE icon; } SBP;
typedef struct { SBP part[257]; int right[256], nparts, simple, minh; COLORREF bk; } SB;   /* part[256]: the simple mode's text */

static SBP *sb_part(SB *s, int i) { return i == 255 ? &s->part[256] : i >= 0 && i < 256 ? &s->part[i] : NULL; }
static int sb_height(SB *s) { return s->minh > 22 ? s->minh : 22; }

LRESULT w32_statusbar_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    SB *s = state(h, sizeof(SB));
    if (!s) return 0;
    if (!s->nparts) { s->nparts = 1; s->right[0] = -1; s->bk = CLR_DEFAULT; }
    SBP *p;
    int i = (int)(wp & 0xFF);
    switch (msg) {
    case 0x401: {                                                              /* SB_SETTEXTA */
        if (!(p = sb_part(s, i))) return 0;
        const char *t = (wp & 0x1000) ? "" : lp ? (const char *)w32_ptr(lp) : "";   /* SBT_OWNERDRAW: lParam is data */
        free(p->text); p->text = strdup(t ? t : "");
        p->type = (int)(wp & 0xFF00);
        if (i == 0) w32_put_text(h, p->text);
        return 1;
    }
    case 0x402: case 0x403: {                                                  /* SB_GETTEXTA, SB_GETTEXTLENGTHA */
        if (!(p = sb_part(s, i))) return 0;
        const char *t = p->text ? p->text : "";
        if (msg == 0x402) { char *buf = w32_ptr(lp); if (buf) strcpy(buf, t); }
        return MAKELONG(strlen(t), p->type);
    }
    case 0x404: {                                                              /* SB_SETPARTS */
        int *r = w32_ptr(lp);
        if (!r || wp == 0 || wp > 256) return 0;
        s->nparts = (int)wp;
        memcpy(s->right, r, wp * sizeof(int));
        return 1;
    }
    case 0x406: {                                                              /* SB_GETPARTS */
        int *r = w32_ptr(lp);
        if (r) memcpy(r, s->right, ((int)wp < s->nparts ? (int)wp : s->nparts) * sizeof(int));
        return s->nparts;
    }
    case 0x407: { int *b = w32_ptr(lp); if (!b) return 0; b[0] = 0; b[1] = 2; b[2] = 2; return 1; }   /* SB_GETBORDERS */
    case 0x408: s->minh = (int)wp; return 0;                                   /* SB_SETMINHEIGHT */
    case 0x409: s->simple = wp != 0; return 0;                                 /* SB_SIMPLE */
    case 0x40E: return s->simple;                                              /* SB_ISSIMPLE */
    case 0x40A: {                                                              /* SB_GETRECT */
        RECT *r = w32_ptr(lp);
        if (!r || i >= s->nparts) return 0;
        r->left = i ? s->right[i - 1] : 0; r->right = s->right[i] < 0 ? client_w(h) : s->right[i];
        r->top = 2; r->bottom = client_h(h) - 2;
        return 1;
    }
    case 0x40F: if (!(p = sb_part(s, (int)wp == -1 ? 255 : i))) return 0; p->icon = LP2PTR(lp); return 1;   /* SB_SETICON */
    case 0x414: return (p = sb_part(s, (int)wp == -1 ? 255 : i)) ? PTR2LP(p->icon) : 0;   /* SB_GETICON */
    case 0x410: {                                                              /* SB_SETTIPTEXTA */
        if (!(p = sb_part(s, i))) return 0;
        const char *t = w32_ptr(lp);
        free(p->tip); p->tip = strdup(t ? t : "");
        return 0;
    }
    case 0x412: {                                                              /* SB_GETTIPTEXTA: LOWORD index, HIWORD size */
        if (!(p = sb_part(s, LOWORD(wp)))) return 0;
        copy_out(w32_ptr(lp), HIWORD(wp), p->tip);
        return 0;
    }
    case 0x2001: { COLORREF o = s->bk; s->bk = (COLORREF)lp; return (LRESULT)o; }   /* SB_SETBKCOLOR */
    case WM_SETTEXT:
        p = sb_part(s, 0);
        free(p->text); p->text = strdup(lp ? (const char *)LP2PTR(lp) : "");
        break;
    case WM_SIZE: align_to_parent(h, sb_height(s), 1); break;
    case 0x202: case 0x203: case 0x205: case 0x206: {                          /* mouse up / double clicks */
        int k = 0, x = XPOS(lp);
        while (k + 1 < s->nparts && s->right[k] >= 0 && x >= s->right[k]) k++;
        int code = msg == 0x202 ? -2 : msg == 0x203 ? -3 : msg == 0x205 ? -5 : -6;   /* NM_CLICK, NM_DBLCLK, NM_RCLICK, NM_RDBLCLK */
        if (!mouse_notify(GetParent(h), h, code, s->simple ? 255 : (uintptr_t)k, 0, lp) && msg == 0x205) DefWindowProcA(h, msg, wp, lp);
        return 0;
    }
    case WM_NCDESTROY:
        for (int k = 0; k < 257; k++) { free(s->part[k].text); free(s->part[k].tip); }
        free(s); w32_set_ctl(h, NULL);
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= progress bar ======================= */
typedef struct { int init, min, max, pos, step; COLORREF bar, bk; } PB;
typedef struct { int iLow, iHigh; } PBRANGE;

LRESULT w32_progress_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    PB *b = state(h, sizeof(PB));
    if (!b) return 0;
    if (!b->init) { b->init = 1; b->max = 100; b->step = 10; b->bar = b->bk = CLR_DEFAULT; }
    int old = b->pos, r;
    switch (msg) {
    case 0x401: r = MAKELONG(b->min, b->max); b->min = LOWORD(lp); b->max = HIWORD(lp); goto clamp;   /* PBM_SETRANGE */
    case 0x406: r = MAKELONG(b->min, b->max); b->min = (int)wp; b->max = (int)lp; goto clamp;         /* PBM_SETRANGE32 */
    case 0x402: b->pos = (int)wp; r = old; goto clamp;                         /* PBM_SETPOS */
    case 0x403: b->pos += (int)wp; r = old; goto clamp;                        /* PBM_DELTAPOS */
    case 0x404: r = b->step; b->step = (int)wp; return r;                      /* PBM_SETSTEP */
    case 0x405: b->pos += b->step; if (b->pos > b->max) b->pos = b->min + (b->pos - b->max); r = old; goto clamp;   /* PBM_STEPIT wraps */
    case 0x407: { PBRANGE *p = w32_ptr(lp); if (p) { p->iLow = b->min; p->iHigh = b->max; } return wp ? b->min : b->max; }   /* PBM_GETRANGE */
    case 0x408: return b->pos;                                                 /* PBM_GETPOS */
    case 0x409: r = (int)b->bar; b->bar = (COLORREF)lp; return r;              /* PBM_SETBARCOLOR */
    case 0x2001: r = (int)b->bk; b->bk = (COLORREF)lp; return r;               /* PBM_SETBKCOLOR */
    case WM_NCDESTROY: free(b); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
clamp:
    if (b->pos < b->min) b->pos = b->min;
    if (b->pos > b->max) b->pos = b->max;
    return r;
}

/* ======================= trackbar ======================= */
typedef struct { int init, min, max, pos, line, page, freq, selmin, selmax, thumb, ntics, dragging; int tics[256]; HWND buddy[2], tips; } TK;
enum { TB_LINEUP, TB_LINEDOWN, TB_PAGEUP, TB_PAGEDOWN, TB_THUMBPOSITION, TB_THUMBTRACK, TB_TOP, TB_BOTTOM, TB_ENDTRACK };

static int tk_clamp(TK *k, int p) { return p < k->min ? k->min : p > k->max ? k->max : p; }
static int tk_len(HWND h) { return (style_of(h) & 2) ? client_h(h) : client_w(h); }   /* TBS_VERT */
static int tk_x(HWND h, TK *k, int p) { int len = tk_len(h) - 16; return 8 + (k->max > k->min && len > 0 ? (int)((long long)(p - k->min) * len / (k->max - k->min)) : 0); }
static int tk_pos_at(HWND h, TK *k, int x) { int len = tk_len(h) - 16; return tk_clamp(k, k->min + (len > 0 ? (int)(((long long)(x - 8) * (k->max - k->min) + len / 2) / len) : 0)); }

static void tk_notify(HWND h, int code, int pos)
{
    HWND p = GetParent(h);
    int withpos = code == TB_THUMBPOSITION || code == TB_THUMBTRACK;
    if (p) SendMessageA(p, (style_of(h) & 2) ? 0x115 : 0x114, (WPARAM)MAKELONG(code, withpos ? pos : 0), PTR2LP(h));
}

LRESULT w32_trackbar_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    TK *k = state(h, sizeof(TK));
    if (!k) return 0;
    if (!k->init) { k->init = 1; k->max = 100; k->line = 1; k->page = 20; k->freq = 1; k->thumb = 20; }
    int r;
    switch (msg) {
    case 0x400: return k->pos;                                                 /* TBM_GETPOS */
    case 0x401: return k->min;                                                 /* TBM_GETRANGEMIN */
    case 0x402: return k->max;                                                 /* TBM_GETRANGEMAX */
    case 0x403: return (int)wp >= 0 && (int)wp < k->ntics ? k->tics[wp] : -1;  /* TBM_GETTIC */
    case 0x404:                                                                /* TBM_SETTIC */
        if ((int)lp < k->min || (int)lp > k->max || k->ntics >= 256) return 0;
        k->tics[k->ntics++] = (int)lp;
        return 1;
    case 0x405: k->pos = tk_clamp(k, (int)lp); return 0;                       /* TBM_SETPOS */
    case 0x406: k->min = (short)LOWORD(lp); k->max = (short)HIWORD(lp); k->pos = tk_clamp(k, k->pos); return 0;   /* TBM_SETRANGE */
    case 0x407: k->min = (int)lp; k->pos = tk_clamp(k, k->pos); return 0;      /* TBM_SETRANGEMIN */
    case 0x408: k->max = (int)lp; k->pos = tk_clamp(k, k->pos); return 0;      /* TBM_SETRANGEMAX */
    case 0x409: k->ntics = 0; return 0;                                        /* TBM_CLEARTICS */
    case 0x40A: k->selmin = (short)LOWORD(lp); k->selmax = (short)HIWORD(lp); return 0;   /* TBM_SETSEL */
    case 0x40B: k->selmin = (int)lp; return 0;                                 /* TBM_SETSELSTART */
    case 0x40C: k->selmax = (int)lp; return 0;                                 /* TBM_SETSELEND */
    case 0x40F: return (int)wp >= 0 && (int)wp < k->ntics ? tk_x(h, k, k->tics[wp]) : -1;   /* TBM_GETTICPOS */
    case 0x410:                                                                /* TBM_GETNUMTICS */
        if (style_of(h) & 0x10) return 0;                                      /* TBS_NOTICKS */
        return 2 + ((style_of(h) & 1) && k->freq > 0 ? (k->max - k->min - 1) / k->freq : k->ntics);   /* TBS_AUTOTICKS */
    case 0x411: return k->selmin;                                              /* TBM_GETSELSTART */
    case 0x412: return k->selmax;                                              /* TBM_GETSELEND */
    case 0x413: k->selmin = k->selmax = 0; return 0;                           /* TBM_CLEARSEL */
    case 0x414: k->freq = (int)wp; return 0;                                   /* TBM_SETTICFREQ */
    case 0x415: r = k->page; k->page = (int)lp; return r;                      /* TBM_SETPAGESIZE */
    case 0x416: return k->page;
    case 0x417: r = k->line; k->line = (int)lp; return r;                      /* TBM_SETLINESIZE */
    case 0x418: return k->line;
    case 0x419: case 0x41A: {                                                  /* TBM_GETTHUMBRECT, TBM_GETCHANNELRECT */
        RECT *c = w32_ptr(lp);
        if (!c) return 0;
        int vert = (style_of(h) & 2) != 0, a = msg == 0x419 ? tk_x(h, k, k->pos) - 5 : 8, z = msg == 0x419 ? a + 11 : tk_len(h) - 8;
        int across = vert ? client_w(h) : client_h(h), t0 = msg == 0x419 ? (across - k->thumb) / 2 : across / 2 - 2, t1 = msg == 0x419 ? t0 + k->thumb : t0 + 4;
        if (vert) { c->top = a; c->bottom = z; c->left = t0; c->right = t1; } else { c->left = a; c->right = z; c->top = t0; c->bottom = t1; }
        return 0;
    }
    case 0x41B: k->thumb = (int)wp; return 0;                                  /* TBM_SETTHUMBLENGTH */
    case 0x41C: return k->thumb;                                               /* TBM_GETTHUMBLENGTH */
    case 0x41D: k->tips = LP2PTR(wp); return 0;                                /* TBM_SETTOOLTIPS */
    case 0x41E: return PTR2LP(k->tips);                                        /* TBM_GETTOOLTIPS */
    case 0x41F: return 0;                                                      /* TBM_SETTIPSIDE */
    case 0x420: { HWND o = k->buddy[wp ? 0 : 1]; k->buddy[wp ? 0 : 1] = LP2PTR(lp); return PTR2LP(o); }   /* TBM_SETBUDDY */
    case 0x421: return PTR2LP(k->buddy[wp ? 0 : 1]);                           /* TBM_GETBUDDY */
    case 0x87: return 0x01;                                                    /* DLGC_WANTARROWS */
    case 0x100: {                                                              /* WM_KEYDOWN */
        int code, to;
        switch (wp) {
        case 0x25: case 0x26: code = TB_LINEUP; to = k->pos - k->line; break;
        case 0x27: case 0x28: code = TB_LINEDOWN; to = k->pos + k->line; break;
        case 0x21: code = TB_PAGEUP; to = k->pos - k->page; break;
        case 0x22: code = TB_PAGEDOWN; to = k->pos + k->page; break;
        case 0x24: code = TB_TOP; to = k->min; break;
        case 0x23: code = TB_BOTTOM; to = k->max; break;
        default: return 0;
        }
        k->pos = tk_clamp(k, to);
        tk_notify(h, code, k->pos);
        return 0;
    }
    case 0x101: if (wp >= 0x21 && wp <= 0x28) tk_notify(h, TB_ENDTRACK, k->pos); return 0;   /* WM_KEYUP */
    case 0x201: {                                                              /* WM_LBUTTONDOWN: the thumb follows the mouse */
        SetFocus(h);
        int at = (style_of(h) & 2) ? YPOS(lp) : XPOS(lp), thumb = tk_x(h, k, k->pos);
        if (at < thumb - 5 || at > thumb + 5) {                                /* on the channel: a page toward the mouse */
            int code = at < thumb ? TB_PAGEUP : TB_PAGEDOWN;
            k->pos = tk_clamp(k, k->pos + (code == TB_PAGEUP ? -k->page : k->page));
            tk_notify(h, code, k->pos);
            tk_notify(h, TB_ENDTRACK, k->pos);
            return 0;
        }
        k->dragging = 1;
        SetCapture(h);
        return 0;
    }
    case 0x200: case 0x202: {                                                  /* WM_MOUSEMOVE, WM_LBUTTONUP while dragging the thumb */
        if (!k->dragging) return 0;
        k->pos = tk_pos_at(h, k, (style_of(h) & 2) ? YPOS(lp) : XPOS(lp));
        if (msg == 0x200) { tk_notify(h, TB_THUMBTRACK, k->pos); return 0; }
        k->dragging = 0;
        ReleaseCapture();
        tk_notify(h, TB_THUMBPOSITION, k->pos);
        tk_notify(h, TB_ENDTRACK, k->pos);
        return 0;
    }
    case WM_NCDESTROY: free(k); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= up-down ======================= */
typedef struct { UINT nSec, nInc; } UDACCEL;
typedef struct { int init, min, max, pos, base, naccel, held; HWND buddy; UDACCEL accel[8]; } UD;
typedef struct { NMHDR hdr; int iPos, iDelta; } NMUPDOWN;
enum { UDS_WRAP = 1, UDS_SETBUDDYINT = 2, UDS_AUTOBUDDY = 0x10, UDS_HORZ = 0x40, UDS_NOTHOUSANDS = 0x80 };

static void ud_show(HWND h, UD *u)                     /* the buddy shows the position (UDS_SETBUDDYINT) */
{
    if (!u->buddy || !(style_of(h) & UDS_SETBUDDYINT)) return;
    char s[32], t[48];
    if (u->base == 16) snprintf(s, sizeof s, "0x%04X", (unsigned)u->pos & 0xFFFF);
    else snprintf(s, sizeof s, "%d", u->pos);
    if (u->base != 16 && !(style_of(h) & UDS_NOTHOUSANDS)) {                   /* thousands separators */
        const char *d = s + (s[0] == '-');
        int n = (int)strlen(d), o = 0;
        if (s[0] == '-') t[o++] = '-';
        for (int i = 0; i < n; i++) { if (i && (n - i) % 3 == 0) t[o++] = ','; t[o++] = d[i]; }
        t[o] = 0;
        SetWindowTextA(u->buddy, t);
    } else SetWindowTextA(u->buddy, s);
}

static int ud_read(HWND h, UD *u)                      /* the buddy's text read back; 0 when it is no number */
{
    if (!u->buddy || !(style_of(h) & UDS_SETBUDDYINT)) return 1;
    char s[64], c[64];
    int n = 0;
    GetWindowTextA(u->buddy, s, sizeof s);
    for (char *p = s; *p; p++) if (*p != ',' && *p != ' ') c[n++] = *p;
    c[n] = 0;
    char *end;
    long v = strtol(c, &end, u->base == 16 ? 16 : 10);
    if (!n || *end) return 0;
    int lo = u->min < u->max ? u->min : u->max, hi = u->min < u->max ? u->max : u->min;
    if (v < lo || v > hi) return 0;
    u->pos = (int)v;
    return 1;
}

static int ud_clamp(UD *u, int p)
{
    int lo = u->min < u->max ? u->min : u->max, hi = u->min < u->max ? u->max : u->min;
    return p < lo ? lo : p > hi ? hi : p;
}

/* one step up (toward the maximum) or down: UDN_DELTAPOS (which may refuse or change the step), then WM_VSCROLL/WM_HSCROLL */
static void ud_step(HWND h, UD *u, int up)
{
    ud_read(h, u);
    NMUPDOWN nm;
    memset(&nm, 0, sizeof nm);
    nm.iPos = u->pos;
    nm.iDelta = (up ? 1 : -1) * (u->max >= u->min ? 1 : -1) * (u->naccel ? (int)u->accel[0].nInc : 1);
    if (w32_notify(h, -722, &nm, sizeof nm) || !(u = w32_ctl(h))) return;     /* UDN_DELTAPOS */
    int to = u->pos + nm.iDelta, lo = u->min < u->max ? u->min : u->max, hi = u->min < u->max ? u->max : u->min;
    if ((style_of(h) & UDS_WRAP) && to > hi) to = lo;
    else if ((style_of(h) & UDS_WRAP) && to < lo) to = hi;
    u->pos = ud_clamp(u, to);
    ud_show(h, u);
    HWND p = GetParent(h);
    if (p) SendMessageA(p, (style_of(h) & UDS_HORZ) ? 0x114 : 0x115, (WPARAM)MAKELONG(4, u->pos), PTR2LP(h));   /* SB_THUMBPOSITION */
}

static void ud_end(HWND h, UD *u)
{
    HWND p = GetParent(h);
    if (p) SendMessageA(p, (style_of(h) & UDS_HORZ) ? 0x114 : 0x115, (WPARAM)MAKELONG(8, u->pos), PTR2LP(h));   /* SB_ENDSCROLL */
}

LRESULT w32_updown_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    UD *u = state(h, sizeof(UD));
    if (!u) return 0;
    if (!u->init) { u->init = 1; u->min = 100; u->max = 0; u->base = 10; }    /* Windows' default range: 100 down to 0 */
    int r;
    switch (msg) {
    case WM_CREATE: if (style_of(h) & UDS_AUTOBUDDY) u->buddy = GetWindow(h, 3); ud_show(h, u); return 0;   /* GW_HWNDPREV */
    case 0x465: u->max = (short)LOWORD(lp); u->min = (short)HIWORD(lp); u->pos = ud_clamp(u, u->pos); return 0;   /* UDM_SETRANGE */
    case 0x466: return MAKELONG(u->max, u->min);                               /* UDM_GETRANGE */
    case 0x467: case 0x471:                                                    /* UDM_SETPOS, UDM_SETPOS32 */
        r = u->pos;
        u->pos = ud_clamp(u, msg == 0x467 ? (short)LOWORD(lp) : (int)lp);
        ud_show(h, u);
        return r;
    case 0x468: r = ud_read(h, u); return MAKELONG(u->pos, !r);                /* UDM_GETPOS: HIWORD nonzero on error */
    case 0x472: { r = ud_read(h, u); BOOL *e = w32_ptr(lp); if (e) *e = !r; return u->pos; }   /* UDM_GETPOS32 */
    case 0x469: { HWND o = u->buddy; u->buddy = LP2PTR(wp); ud_show(h, u); return PTR2LP(o); }   /* UDM_SETBUDDY */
    case 0x46A: return PTR2LP(u->buddy);                                       /* UDM_GETBUDDY */
    case 0x46B: {                                                              /* UDM_SETACCEL */
        UDACCEL *a = w32_ptr(lp);
        if (!a) return 0;
        u->naccel = wp > 8 ? 8 : (int)wp;
        memcpy(u->accel, a, u->naccel * sizeof(UDACCEL));
        return 1;
    }
    case 0x46C: { UDACCEL *a = w32_ptr(lp); int n = (int)wp < u->naccel ? (int)wp : u->naccel; if (a) memcpy(a, u->accel, n * sizeof(UDACCEL)); return u->naccel; }   /* UDM_GETACCEL */
    case 0x46D: if (wp != 10 && wp != 16) return 0; r = u->base; u->base = (int)wp; ud_show(h, u); return r;   /* UDM_SETBASE */
    case 0x46E: return u->base;                                                /* UDM_GETBASE */
    case 0x46F: u->min = (int)wp; u->max = (int)lp; u->pos = ud_clamp(u, u->pos); return 0;   /* UDM_SETRANGE32 */
    case 0x470: { int *a = w32_ptr(wp), *z = w32_ptr(lp); if (a) *a = u->min; if (z) *z = u->max; return 0; }   /* UDM_GETRANGE32 */
    case 0x201: case 0x203: {                                                  /* WM_LBUTTONDOWN: the upper (right) or lower (left) arrow */
        int up = (style_of(h) & UDS_HORZ) ? XPOS(lp) >= client_w(h) / 2 : YPOS(lp) < client_h(h) / 2;
        u->held = 1;
        ud_step(h, u, up);
        return 0;
    }
    case 0x202: if ((u = w32_ctl(h)) && u->held) { u->held = 0; ud_end(h, u); } return 0;   /* WM_LBUTTONUP */
    case 0x100:                                                                /* WM_KEYDOWN: the arrow keys */
        if (wp == 0x26 || wp == 0x28 || wp == 0x25 || wp == 0x27) ud_step(h, u, wp == 0x26 || wp == 0x27);
        return 0;
    case 0x101: if (wp >= 0x25 && wp <= 0x28) ud_end(h, u); return 0;
    case WM_NCDESTROY: free(u); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= dates: the date-time picker and the month calendar ======================= */
typedef struct { WORD wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;

static void st_norm(SYSTEMTIME *s, int days, int months, int minutes)  /* adds, keeps the day of week right */
{
    struct tm t;
    memset(&t, 0, sizeof t);
    int mon = s->wMonth - 1 + months, y = s->wYear + (mon >= 0 ? mon / 12 : (mon - 11) / 12);
    mon = ((mon % 12) + 12) % 12;
    t.tm_year = y - 1900; t.tm_mon = mon; t.tm_mday = s->wDay; t.tm_hour = s->wHour; t.tm_min = s->wMinute + minutes; t.tm_sec = s->wSecond;
    if (months) {                                                              /* the day stays in the new month */
        static const int dim[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        int last = dim[mon] + (mon == 1 && ((y % 4 == 0 && y % 100) || y % 400 == 0));
        if (t.tm_mday > last) t.tm_mday = last;
    }
    t.tm_mday += days;
    time_t v = timegm(&t);
    gmtime_r(&v, &t);
    s->wYear = (WORD)(t.tm_year + 1900); s->wMonth = (WORD)(t.tm_mon + 1); s->wDay = (WORD)t.tm_mday; s->wDayOfWeek = (WORD)t.tm_wday;
    s->wHour = (WORD)t.tm_hour; s->wMinute = (WORD)t.tm_min; s->wSecond = (WORD)t.tm_sec;
}

static void st_now(SYSTEMTIME *s)
{
    time_t v = time(NULL);
    struct tm t;
    localtime_r(&v, &t);
    memset(s, 0, sizeof *s);
    s->wYear = (WORD)(t.tm_year + 1900); s->wMonth = (WORD)(t.tm_mon + 1); s->wDay = (WORD)t.tm_mday; s->wDayOfWeek = (WORD)t.tm_wday;
    s->wHour = (WORD)t.tm_hour; s->wMinute = (WORD)t.tm_min; s->wSecond = (WORD)t.tm_sec;
}

static long long st_key(const SYSTEMTIME *s) { return ((((long long)s->wYear * 13 + s->wMonth) * 32 + s->wDay) * 24 + s->wHour) * 3600 + s->wMinute * 60 + s->wSecond; }
static int st_valid(const SYSTEMTIME *s) { return s->wYear >= 1601 && s->wMonth >= 1 && s->wMonth <= 12 && s->wDay >= 1 && s->wDay <= 31; }

typedef struct { SYSTEMTIME range[2]; int rflags; } RANGE;   /* GDTR_MIN 1, GDTR_MAX 2 */
static void st_clamp(const RANGE *r, SYSTEMTIME *s)
{
    if ((r->rflags & 1) && st_key(s) < st_key(&r->range[0])) *s = r->range[0];
    if ((r->rflags & 2) && st_key(s) > st_key(&r->range[1])) *s = r->range[1];
}

/* a date in a picture of d, dd, M, MM, MMM, yy, yyyy, h, hh, H, HH, m, mm, s, ss, t, tt and 'quoted' text */
static void st_format(const SYSTEMTIME *s, const char *f, char *out, size_t max)
{
    static const char *mon[] = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
    size_t o = 0;
    while (*f && o + 8 < max) {
        char c = *f;
        int n = 1;
        while (f[n] == c) n++;
        int h12 = s->wHour % 12 ? s->wHour % 12 : 12;
        switch (c) {
        case 'd': o += snprintf(out + o, max - o, n > 1 ? "%02d" : "%d", s->wDay); break;
        case 'M': o += n > 2 ? snprintf(out + o, max - o, "%s", mon[(s->wMonth + 11) % 12]) : snprintf(out + o, max - o, n > 1 ? "%02d" : "%d", s->wMonth); break;
        case 'y': o += n > 2 ? snprintf(out + o, max - o, "%04d", s->wYear) : snprintf(out + o, max - o, "%02d", s->wYear % 100); break;
        case 'h': o += snprintf(out + o, max - o, n > 1 ? "%02d" : "%d", h12); break;
        case 'H': o += snprintf(out + o, max - o, n > 1 ? "%02d" : "%d", s->wHour); break;
        case 'm': o += snprintf(out + o, max - o, n > 1 ? "%02d" : "%d", s->wMinute); break;
        case 's': o += snprintf(out + o, max - o, n > 1 ? "%02d" : "%d", s->wSecond); break;
        case 't': o += snprintf(out + o, max - o, "%.*s", n > 1 ? 2 : 1, s->wHour < 12 ? "AM" : "PM"); break;
        case '\'': n = 1; while (f[n] && f[n] != '\'' && o + 1 < max) out[o++] = f[n++]; if (f[n]) n++; break;
        default: for (int i = 0; i < n && o + 1 < max; i++) out[o++] = c;
        }
        f += n;
    }
    out[o] = 0;
}

/* ---- date-time picker ---- */
typedef struct { int init, none; SYSTEMTIME st; RANGE r; char *format; COLORREF mc[6]; HANDLE mcfont; } DTP;
typedef struct { NMHDR hdr; DWORD dwFlags; SYSTEMTIME st; } NMDATETIMECHANGE;

static void dtp_show(HWND h, DTP *d)
{
    char s[128];
    int time = (style_of(h) & 9) == 9;                                         /* DTS_TIMEFORMAT */
    if (d->none) s[0] = 0;
    else st_format(&d->st, d->format ? d->format : time ? "h:mm:ss tt" : (style_of(h) & 4) ? "dddd, MMMM dd, yyyy" : "M/d/yyyy", s, sizeof s);
    w32_put_text(h, s);
}

static void dtp_changed(HWND h, DTP *d)
{
    dtp_show(h, d);
    NMDATETIMECHANGE nm;
    memset(&nm, 0, sizeof nm);
    nm.dwFlags = d->none ? 1 : 0;
    nm.st = d->st;
    w32_notify(h, -759, &nm, sizeof nm);                                       /* DTN_DATETIMECHANGE */
}

LRESULT w32_datetime_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    DTP *d = state(h, sizeof(DTP));
    if (!d) return 0;
    if (!d->init) { d->init = 1; st_now(&d->st); d->st.wMilliseconds = 0; for (int i = 0; i < 6; i++) d->mc[i] = CLR_DEFAULT; }
    SYSTEMTIME *p;
    int r;
    switch (msg) {
    case WM_CREATE: dtp_show(h, d); return 0;
    case 0x1001:                                                               /* DTM_GETSYSTEMTIME */
        if (d->none) return 1;                                                 /* GDT_NONE */
        if ((p = w32_ptr(lp))) *p = d->st;
        return 0;                                                              /* GDT_VALID */
    case 0x1002:                                                               /* DTM_SETSYSTEMTIME: no notification */
        if (wp == 1) { if (!(style_of(h) & 2)) return 0; d->none = 1; dtp_show(h, d); return 1; }   /* GDT_NONE needs DTS_SHOWNONE */
        if (!(p = w32_ptr(lp)) || !st_valid(p)) return 0;
        d->st = *p; d->none = 0;
        st_norm(&d->st, 0, 0, 0);
        dtp_show(h, d);
        return 1;
    case 0x1003: if ((p = w32_ptr(lp))) { p[0] = d->r.range[0]; p[1] = d->r.range[1]; } return d->r.rflags;   /* DTM_GETRANGE */
    case 0x1004:                                                               /* DTM_SETRANGE */
        if (!(p = w32_ptr(lp))) return 0;
        d->r.rflags = (int)wp & 3;
        if (wp & 1) d->r.range[0] = p[0];
        if (wp & 2) d->r.range[1] = p[1];
        return 1;
    case 0x1005: { const char *f = w32_ptr(lp); free(d->format); d->format = f ? strdup(f) : NULL; dtp_show(h, d); return 1; }   /* DTM_SETFORMATA */
    case 0x1006: if (wp > 5) return -1; r = (int)d->mc[wp]; d->mc[wp] = (COLORREF)lp; return r;   /* DTM_SETMCCOLOR */
    case 0x1007: return wp > 5 ? -1 : (LRESULT)d->mc[wp];                     /* DTM_GETMCCOLOR */
    case 0x1008: return 0;                                                     /* DTM_GETMONTHCAL: not dropped down */
    case 0x1009: d->mcfont = LP2PTR(wp); return 0;                            /* DTM_SETMCFONT */
    case 0x100A: return PTR2LP(d->mcfont);                                     /* DTM_GETMCFONT */
    case WM_SETTEXT: return 0;                                                 /* the text follows the date */
    case 0x87: return 0x01 | 0x80;
    case 0x100: {                                                              /* WM_KEYDOWN: up and down change the day (the minute for times) */
        int time = (style_of(h) & 9) == 9;
        if (wp == ' ' && (style_of(h) & 2)) { d->none = !d->none; dtp_changed(h, d); return 0; }
        if (d->none || (wp != 0x26 && wp != 0x28 && wp != 0x21 && wp != 0x22)) return 0;
        int step = wp == 0x26 ? 1 : wp == 0x28 ? -1 : 0, months = wp == 0x21 ? 1 : wp == 0x22 ? -1 : 0;
        SYSTEMTIME old = d->st;
        st_norm(&d->st, time ? 0 : step, months, time ? step : 0);
        st_clamp(&d->r, &d->st);
        if (st_key(&old) != st_key(&d->st)) dtp_changed(h, d);
        return 0;
    }
    case 0x201: SetFocus(h); return 0;
    case WM_SETFOCUS: w32_notify(h, -7, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;    /* NM_SETFOCUS */
    case WM_KILLFOCUS: w32_notify(h, -8, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;   /* NM_KILLFOCUS */
    case WM_NCDESTROY: free(d->format); free(d); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ---- month calendar ---- */
typedef struct { int init, maxsel, firstday, firstlocale, delta, year, month; SYSTEMTIME sel[2], today; RANGE r; COLORREF color[6]; } MC;
typedef struct { NMHDR hdr; SYSTEMTIME stSelStart, stSelEnd; } NMSELCHANGE;
#define MC_TITLE 20
#define MC_DAYS 16

static void mc_show(MC *m, const SYSTEMTIME *s) { m->year = s->wYear; m->month = s->wMonth; }

static void mc_notify(HWND h, MC *m, int code)
{
    NMSELCHANGE nm;
    memset(&nm, 0, sizeof nm);
    nm.stSelStart = m->sel[0]; nm.stSelEnd = m->sel[1];
    w32_notify(h, code, &nm, sizeof nm);
}

static void mc_set(HWND h, MC *m, SYSTEMTIME s, int select)      /* the user picks day s: MCN_SELCHANGE (and MCN_SELECT) */
{
    st_clamp(&m->r, &s);
    m->sel[0] = m->sel[1] = s;
    mc_show(m, &s);
    mc_notify(h, m, -749);                                                     /* MCN_SELCHANGE */
    if (select && (m = w32_ctl(h))) mc_notify(h, m, -746);                     /* MCN_SELECT */
}

static SYSTEMTIME mc_first_cell(MC *m)                 /* the day in the grid's first cell */
{
    SYSTEMTIME s;
    memset(&s, 0, sizeof s);
    s.wYear = (WORD)m->year; s.wMonth = (WORD)m->month; s.wDay = 1;
    st_norm(&s, 0, 0, 0);
    int first = (m->firstday + 1) % 7;                                         /* MCM day 0 is Monday, tm's is Sunday */
    int back = (s.wDayOfWeek - first + 7) % 7;
    st_norm(&s, -back, 0, 0);
    return s;
}

LRESULT w32_monthcal_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    MC *m = state(h, sizeof(MC));
    if (!m) return 0;
    if (!m->init) {
        m->init = 1; m->maxsel = 7; m->firstday = 6; m->firstlocale = 1; m->delta = 1;
        st_now(&m->today); m->today.wHour = m->today.wMinute = m->today.wSecond = 0;
        m->sel[0] = m->sel[1] = m->today; mc_show(m, &m->today);
        static const COLORREF def[6] = { 0xFFFFFF, 0, 0xFF9933, 0xFFFFFF, 0xFFFFFF, 0x808080 };
        memcpy(m->color, def, sizeof def);
    }
    SYSTEMTIME *p;
    int r;
    switch (msg) {
    case 0x1001: if ((style_of(h) & 2) || !(p = w32_ptr(lp))) return 0; *p = m->sel[0]; return 1;   /* MCM_GETCURSEL (not MCS_MULTISELECT) */
    case 0x1002:                                                               /* MCM_SETCURSEL: no notification */
        if ((style_of(h) & 2) || !(p = w32_ptr(lp)) || !st_valid(p)) return 0;
        m->sel[0] = m->sel[1] = *p;
        st_norm(&m->sel[0], 0, 0, 0); m->sel[1] = m->sel[0];
        mc_show(m, p);
        return 1;
    case 0x1003: return m->maxsel;                                             /* MCM_GETMAXSELCOUNT */
    case 0x1004: if ((int)wp < 1) return 0; m->maxsel = (int)wp; return 1;     /* MCM_SETMAXSELCOUNT */
    case 0x1005: if (!(style_of(h) & 2) || !(p = w32_ptr(lp))) return 0; p[0] = m->sel[0]; p[1] = m->sel[1]; return 1;   /* MCM_GETSELRANGE */
    case 0x1006:                                                               /* MCM_SETSELRANGE */
        if (!(style_of(h) & 2) || !(p = w32_ptr(lp))) return 0;
        m->sel[0] = p[0]; m->sel[1] = p[1];
        mc_show(m, p);
        return 1;
    case 0x1007: {                                                             /* MCM_GETMONTHRANGE */
        SYSTEMTIME a;
        memset(&a, 0, sizeof a);
        a.wYear = (WORD)m->year; a.wMonth = (WORD)m->month; a.wDay = 1;
        st_norm(&a, 0, 0, 0);
        if ((p = w32_ptr(lp))) {
            if (wp == 1) { p[0] = mc_first_cell(m); p[1] = p[0]; st_norm(&p[1], 41, 0, 0); }   /* GMR_DAYSTATE: the partly shown months too */
            else { p[0] = a; p[1] = a; st_norm(&p[1], -1, 1, 0); }
        }
        return wp == 1 ? 3 : 1;
    }
    case 0x1008: return 1;                                                     /* MCM_SETDAYSTATE */
    case 0x1009: { RECT *c = w32_ptr(lp); if (!c) return 0; c->left = c->top = 0; c->right = 7 * 24 + 8; c->bottom = MC_TITLE + MC_DAYS * 7 + 20; return 1; }   /* MCM_GETMINREQRECT */
    case 0x100A: if (wp > 5) return -1; r = (int)m->color[wp]; m->color[wp] = (COLORREF)lp; return r;   /* MCM_SETCOLOR */
    case 0x100B: return wp > 5 ? -1 : (LRESULT)m->color[wp];                  /* MCM_GETCOLOR */
    case 0x100C: if ((p = w32_ptr(lp))) m->today = *p; else st_now(&m->today); return 0;   /* MCM_SETTODAY */
    case 0x100D: if (!(p = w32_ptr(lp))) return 0; *p = m->today; return 1;    /* MCM_GETTODAY */
    case 0x100F: r = MAKELONG(m->firstday, m->firstlocale); m->firstday = (int)lp % 7; m->firstlocale = 0; return r;   /* MCM_SETFIRSTDAYOFWEEK */
    case 0x1010: return MAKELONG(m->firstday, m->firstlocale);                 /* MCM_GETFIRSTDAYOFWEEK */
    case 0x1011: if ((p = w32_ptr(lp))) { p[0] = m->r.range[0]; p[1] = m->r.range[1]; } return m->r.rflags;   /* MCM_GETRANGE */
    case 0x1012:                                                               /* MCM_SETRANGE */
        if (!(p = w32_ptr(lp))) return 0;
        m->r.rflags = (int)wp & 3;
        if (wp & 1) m->r.range[0] = p[0];
        if (wp & 2) m->r.range[1] = p[1];
        return 1;
    case 0x1013: return m->delta;                                              /* MCM_GETMONTHDELTA */
    case 0x1014: r = m->delta; m->delta = (int)wp; return r;                   /* MCM_SETMONTHDELTA */
    case 0x87: return 0x01 | 0x80;
    case 0x201: {                                                              /* WM_LBUTTONDOWN: a day, or the arrows of the title */
        SetFocus(h);
        int x = XPOS(lp), y = YPOS(lp), w = client_w(h) > 0 ? client_w(h) : 7 * 24;
        if (y < MC_TITLE) {
            if (x < 24 || x >= w - 24) { SYSTEMTIME s = m->sel[0]; st_norm(&s, 0, x < 24 ? -m->delta : m->delta, 0); mc_set(h, m, s, 0); }
            return 0;
        }
        int row = (y - MC_TITLE - MC_DAYS) / MC_DAYS, col = x * 7 / w;
        if (y < MC_TITLE + MC_DAYS || row > 5 || col > 6) return 0;
        SYSTEMTIME s = mc_first_cell(m);
        st_norm(&s, row * 7 + col, 0, 0);
        mc_set(h, m, s, 1);
        return 0;
    }
    case 0x100: {                                                              /* WM_KEYDOWN */
        SYSTEMTIME s = m->sel[0];
        switch (wp) {
        case 0x25: st_norm(&s, -1, 0, 0); break;
        case 0x27: st_norm(&s, 1, 0, 0); break;
        case 0x26: st_norm(&s, -7, 0, 0); break;
        case 0x28: st_norm(&s, 7, 0, 0); break;
        case 0x21: st_norm(&s, 0, -m->delta, 0); break;
        case 0x22: st_norm(&s, 0, m->delta, 0); break;
        case 0x24: st_norm(&s, 1 - s.wDay, 0, 0); break;
        case 0x23: st_norm(&s, 1 - s.wDay, 1, 0); st_norm(&s, -1, 0, 0); break;
        case 13: mc_notify(h, m, -746); return 0;                              /* MCN_SELECT */
        default: return 0;
        }
        mc_set(h, m, s, 0);
        return 0;
    }
    case WM_NCDESTROY: free(m); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= rebar ======================= */
/* REBARBANDINFO as VeltaTro declares it (_winREBARBANDINFO) */
typedef struct {
    UINT cbSize, fMask, fStyle; COLORREF clrFore, clrBack; char *lpText; UINT cch; int iImage; HWND hwndChild;
    UINT cxMinChild, cyMinChild, cx; HANDLE hbmBack; UINT wID, cyChild, cyMaxChild, cyIntegral, cxIdeal; LPARAM lParam; UINT cxHeader;
} REBARBANDINFO;
typedef struct { UINT cbSize, fMask; HANDLE himl; } REBARINFO;
typedef struct { NMHDR hdr; DWORD dwMask; UINT uBand, fStyle, wID; LPARAM lParam; } NMREBAR;
typedef struct { REBARBANDINFO i; char *text; int row; RECT rc; } BAND;
typedef struct { BAND *b; int n, cap, height, drag; COLORREF bk, fg; HANDLE il; HWND notify; } RB;
enum { RBBIM_STYLE = 1, RBBIM_COLORS = 2, RBBIM_TEXT = 4, RBBIM_IMAGE = 8, RBBIM_CHILD = 0x10, RBBIM_CHILDSIZE = 0x20,
       RBBIM_SIZE = 0x40, RBBIM_BACKGROUND = 0x80, RBBIM_ID = 0x100, RBBIM_IDEALSIZE = 0x200, RBBIM_LPARAM = 0x400,
       RBBIM_HEADERSIZE = 0x800 };
enum { RBBS_BREAK = 1, RBBS_HIDDEN = 8 };

static RB *rb_of(HWND h) { return w32_ctl(h); }

static void rb_copy(REBARBANDINFO *d, const REBARBANDINFO *s, UINT mask)
{
    if (mask & RBBIM_STYLE) d->fStyle = s->fStyle;
    if (mask & RBBIM_COLORS) { d->clrFore = s->clrFore; d->clrBack = s->clrBack; }
    if (mask & RBBIM_IMAGE) d->iImage = s->iImage;
    if (mask & RBBIM_CHILD) d->hwndChild = s->hwndChild;
    if (mask & RBBIM_CHILDSIZE) { d->cxMinChild = s->cxMinChild; d->cyMinChild = s->cyMinChild; d->cyChild = s->cyChild; d->cyMaxChild = s->cyMaxChild; d->cyIntegral = s->cyIntegral; }
    if (mask & RBBIM_SIZE) d->cx = s->cx;
    if (mask & RBBIM_BACKGROUND) d->hbmBack = s->hbmBack;
    if (mask & RBBIM_ID) d->wID = s->wID;
    if (mask & RBBIM_IDEALSIZE) d->cxIdeal = s->cxIdeal;
    if (mask & RBBIM_LPARAM) d->lParam = s->lParam;
    if (mask & RBBIM_HEADERSIZE) d->cxHeader = s->cxHeader;
}

/* rows of bands (a new row at RBBS_BREAK), each band's child placed in it; RBN_HEIGHTCHANGE when the height changed */
static void rb_layout(HWND h, RB *r)
{
    int w = client_w(h), y = 0, row = -1, x = 0, rowh = 0, old = r->height;
    for (int i = 0; i < r->n; i++) {
        BAND *b = &r->b[i];
        if (b->i.fStyle & RBBS_HIDDEN) { memset(&b->rc, 0, sizeof b->rc); continue; }
        if (row < 0 || (b->i.fStyle & RBBS_BREAK)) { y += rowh; row++; x = 0; rowh = 0; }
        int bh = (int)(b->i.cyChild > b->i.cyMinChild ? b->i.cyChild : b->i.cyMinChild) + 4;
        if (bh < 24) bh = 24;
        if (bh > rowh) rowh = bh;
        int bw = (int)(b->i.cx ? b->i.cx : b->i.cxMinChild + 14);
        b->row = row;
        b->rc.left = x; b->rc.top = y; b->rc.right = x + bw; b->rc.bottom = y + bh;
        x += bw;
    }
    r->height = y + rowh;
    for (int i = 0; i < r->n; i++) {                                           /* the last band of a row reaches its end; rows as high as their highest band */
        BAND *b = &r->b[i];
        if (b->i.fStyle & RBBS_HIDDEN) { if (b->i.hwndChild) ShowWindow(b->i.hwndChild, 0); continue; }
        int last = 1, rowbottom = b->rc.bottom;
        for (int k = 0; k < r->n; k++) if (!(r->b[k].i.fStyle & RBBS_HIDDEN) && r->b[k].row == b->row) {
            if (k > i) last = 0;
            if (r->b[k].rc.bottom > rowbottom) rowbottom = r->b[k].rc.bottom;
        }
        b->rc.bottom = rowbottom;
        if (last && w > b->rc.right) b->rc.right = w;
        int head = (int)(b->i.cxHeader ? b->i.cxHeader : 10);
        if (b->i.hwndChild) { MoveWindow(b->i.hwndChild, b->rc.left + head, b->rc.top + 2, b->rc.right - b->rc.left - head - 2, b->rc.bottom - b->rc.top - 4, 1); ShowWindow(b->i.hwndChild, 5); }
    }
    if (old != r->height) {
        align_to_parent(h, r->height, 0);
        w32_notify_to(r->notify, h, -831, &(NMHDR){ 0 }, sizeof(NMHDR));       /* RBN_HEIGHTCHANGE */
    }
}

static LRESULT rb_drag_notify(HWND h, RB *r, int code, int band)
{
    NMREBAR nm;
    memset(&nm, 0, sizeof nm);
    nm.dwMask = 7; nm.uBand = (UINT)band;
    if (band >= 0 && band < r->n) { nm.fStyle = r->b[band].i.fStyle; nm.wID = r->b[band].i.wID; nm.lParam = r->b[band].i.lParam; }
    return w32_notify_to(r->notify, h, code, &nm, sizeof nm);
}

LRESULT w32_rebar_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    RB *r = state(h, sizeof(RB));
    if (!r) return 0;
    if (!r->notify) { r->notify = GetParent(h); r->bk = r->fg = CLR_DEFAULT; r->drag = -1; }
    int i = (int)wp;
    REBARBANDINFO *p;
    switch (msg) {
    case 0x401: case 0x40A:                                                    /* RB_INSERTBANDA (W: same fields, text aside) */
        if (!(p = w32_ptr(lp))) return 0;
        if (r->n == r->cap) { r->cap = r->cap ? r->cap * 2 : 8; r->b = realloc(r->b, r->cap * sizeof(BAND)); }
        if (i < 0 || i > r->n) i = r->n;
        memmove(&r->b[i + 1], &r->b[i], (r->n - i) * sizeof(BAND));
        memset(&r->b[i], 0, sizeof(BAND));
        rb_copy(&r->b[i].i, p, p->fMask);
        r->b[i].text = strdup((p->fMask & RBBIM_TEXT) && p->lpText && msg == 0x401 ? p->lpText : "");
        r->n++;
        if ((p->fMask & RBBIM_CHILD) && p->hwndChild) SetParent(p->hwndChild, h);
        rb_layout(h, r);
        return 1;
    case 0x402:                                                                /* RB_DELETEBAND */
        if (i < 0 || i >= r->n) return 0;
        if (r->b[i].i.hwndChild) ShowWindow(r->b[i].i.hwndChild, 0);
        free(r->b[i].text);
        memmove(&r->b[i], &r->b[i + 1], (r->n - i - 1) * sizeof(BAND));
        r->n--;
        rb_layout(h, r);
        return 1;
    case 0x403: { REBARINFO *bi = w32_ptr(lp); if (!bi) return 0; if (bi->fMask & 1) bi->himl = r->il; return 1; }   /* RB_GETBARINFO */
    case 0x404: { REBARINFO *bi = w32_ptr(lp); if (!bi) return 0; if (bi->fMask & 1) r->il = bi->himl; return 1; }   /* RB_SETBARINFO */
    case 0x406: case 0x40B:                                                    /* RB_SETBANDINFOA, W */
        if (!(p = w32_ptr(lp)) || i < 0 || i >= r->n) return 0;
        if ((p->fMask & RBBIM_CHILD) && r->b[i].i.hwndChild && r->b[i].i.hwndChild != p->hwndChild) ShowWindow(r->b[i].i.hwndChild, 0);
        rb_copy(&r->b[i].i, p, p->fMask);
        if ((p->fMask & RBBIM_TEXT) && msg == 0x406) { free(r->b[i].text); r->b[i].text = strdup(p->lpText ? p->lpText : ""); }
        if ((p->fMask & RBBIM_CHILD) && p->hwndChild) SetParent(p->hwndChild, h);
        rb_layout(h, r);
        return 1;
    case 0x41D: case 0x41C:                                                    /* RB_GETBANDINFOA, W */
        if (!(p = w32_ptr(lp)) || i < 0 || i >= r->n) return 0;
        rb_copy(p, &r->b[i].i, p->fMask);
        if ((p->fMask & RBBIM_TEXT) && msg == 0x41D) copy_out(p->lpText, (int)p->cch, r->b[i].text);
        return 1;
    case 0x407: { HWND o = r->notify; r->notify = LP2PTR(wp); return PTR2LP(o); }   /* RB_SETPARENT */
    case 0x408: {                                                              /* RB_HITTEST */
        struct { POINT pt; UINT flags; int iBand; } *t = w32_ptr(lp);
        if (!t) return -1;
        t->iBand = -1; t->flags = 1;                                           /* RBHT_NOWHERE */
        for (int k = 0; k < r->n; k++) {
            RECT *c = &r->b[k].rc;
            if (t->pt.x >= c->left && t->pt.x < c->right && t->pt.y >= c->top && t->pt.y < c->bottom) {
                t->iBand = k;
                t->flags = t->pt.x < c->left + (int)(r->b[k].i.cxHeader ? r->b[k].i.cxHeader : 10) ? 4 : 3;   /* RBHT_GRABBER, RBHT_CLIENT */
            }
        }
        return t->iBand;
    }
    case 0x409: { RECT *c = w32_ptr(lp); if (!c || i < 0 || i >= r->n) return 0; *c = r->b[i].rc; return 1; }   /* RB_GETRECT */
    case 0x40C: return r->n;                                                   /* RB_GETBANDCOUNT */
    case 0x40D: {                                                              /* RB_GETROWCOUNT */
        int rows = 0;
        for (int k = 0; k < r->n; k++) if (!(r->b[k].i.fStyle & RBBS_HIDDEN) && r->b[k].row + 1 > rows) rows = r->b[k].row + 1;
        return rows;
    }
    case 0x40E: return i >= 0 && i < r->n ? r->b[i].rc.bottom - r->b[i].rc.top : 0;   /* RB_GETROWHEIGHT */
    case 0x410: for (int k = 0; k < r->n; k++) if (r->b[k].i.wID == (UINT)wp) return k; return -1;   /* RB_IDTOINDEX */
    case 0x413: { COLORREF o = r->bk; r->bk = (COLORREF)lp; return (LRESULT)o; }   /* RB_SETBKCOLOR */
    case 0x414: return (LRESULT)r->bk;                                         /* RB_GETBKCOLOR */
    case 0x415: { COLORREF o = r->fg; r->fg = (COLORREF)lp; return (LRESULT)o; }   /* RB_SETTEXTCOLOR */
    case 0x416: return (LRESULT)r->fg;                                         /* RB_GETTEXTCOLOR */
    case 0x417: rb_layout(h, r); return 1;                                     /* RB_SIZETORECT */
    case 0x418: r->drag = i; return 0;                                         /* RB_BEGINDRAG */
    case 0x419: r->drag = -1; return 0;                                        /* RB_ENDDRAG */
    case 0x41A: return 0;                                                      /* RB_DRAGMOVE */
    case 0x41B: return r->height;                                              /* RB_GETBARHEIGHT */
    case 0x41E: case 0x41F: return 0;                                          /* RB_MINIMIZEBAND, RB_MAXIMIZEBAND */
    case 0x422: {                                                              /* RB_GETBANDBORDERS */
        RECT *c = w32_ptr(lp);
        if (!c || i < 0 || i >= r->n) return 0;
        c->left = (int)(r->b[i].i.cxHeader ? r->b[i].i.cxHeader : 10); c->top = 2; c->right = 2; c->bottom = 2;
        return 1;
    }
    case 0x423:                                                                /* RB_SHOWBAND */
        if (i < 0 || i >= r->n) return 0;
        if (lp) r->b[i].i.fStyle &= ~RBBS_HIDDEN; else r->b[i].i.fStyle |= RBBS_HIDDEN;
        rb_layout(h, r);
        return 1;
    case 0x427: {                                                              /* RB_MOVEBAND */
        int to = (int)lp;
        if (i < 0 || i >= r->n || to < 0 || to >= r->n) return 0;
        BAND b = r->b[i];
        if (to > i) memmove(&r->b[i], &r->b[i + 1], (to - i) * sizeof(BAND));
        else memmove(&r->b[to + 1], &r->b[to], (i - to) * sizeof(BAND));
        r->b[to] = b;
        rb_layout(h, r);
        return 1;
    }
    case WM_COMMAND: case 0x004E:                                              /* the bands' children talk to the rebar's parent */
        return r->notify ? SendMessageA(r->notify, msg, wp, lp) : 0;
    case WM_SIZE: rb_layout(h, r); align_to_parent(h, r->height, 0); return 0;
    case 0x201: {                                                              /* WM_LBUTTONDOWN on a band's grabber: the user drags it */
        for (int k = 0; k < r->n; k++) {
            RECT *c = &r->b[k].rc;
            if (XPOS(lp) >= c->left && XPOS(lp) < c->left + 10 && YPOS(lp) >= c->top && YPOS(lp) < c->bottom) {
                if (!rb_drag_notify(h, r, -835, k)) { r->drag = k; SetCapture(h); }   /* RBN_BEGINDRAG */
                return 0;
            }
        }
        return 0;
    }
    case 0x202:                                                                /* WM_LBUTTONUP: the drag ends */
        if (r->drag >= 0) { int k = r->drag; r->drag = -1; ReleaseCapture(); rb_drag_notify(h, r, -836, k); }   /* RBN_ENDDRAG */
        return 0;
    case WM_NCDESTROY:
        for (int k = 0; k < r->n; k++) free(r->b[k].text);
        free(r->b); free(r); w32_set_ctl(h, NULL);
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= hot key ======================= */
/* the key (low byte) and its modifiers (HOTKEYF_SHIFT 1, CONTROL 2, ALT 4) in a WORD; a key pressed on it
   becomes its hot key and the parent hears EN_CHANGE */
short GetKeyState(int);
LRESULT w32_hotkey_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    WORD *k = state(h, sizeof(WORD));
    if (!k) return 0;
    switch (msg) {
    case 0x401: *k = (WORD)wp; return 0;                                       /* HKM_SETHOTKEY */
    case 0x402: return *k;                                                     /* HKM_GETHOTKEY */
    case 0x403: return 0;                                                      /* HKM_SETRULES */
    case 0x87: return 0x04 | 0x01;                                             /* DLGC_WANTALLKEYS | DLGC_WANTARROWS */
    case 0x100: case 0x104: {                                                  /* WM_KEYDOWN, WM_SYSKEYDOWN */
        if (wp == 0x10 || wp == 0x11 || wp == 0x12) return 0;                  /* a modifier alone */
        WORD mods = (GetKeyState(0x10) < 0 ? 1 : 0) | (GetKeyState(0x11) < 0 ? 2 : 0) | (GetKeyState(0x12) < 0 || msg == 0x104 ? 4 : 0);
        *k = (WORD)((wp & 0xFF) | mods << 8);
        w32_command(h, 0x300);                                                 /* EN_CHANGE */
        return 0;
    }
    case 0x102: return 0;
    case 0x201: SetFocus(h); return 0;
    case WM_NCDESTROY: free(k); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}
