/* Stand-in for comctl32's list view (SysListView32), header (SysHeader32), tree view (SysTreeView32) and tab
   control (SysTabControl32): items, columns, texts, images, item data and selection as their messages set
   them, and the WM_NOTIFY notifications (LVN_, HDN_, TVN_, TCN_, NM_) that Windows sends to the parent,
   also for the mouse and key messages of a user's input. Structures have the layout that VeltaTro
   declares (WPARAM/LPARAM 32 bits, pointers and handles 64 bits). Nothing is drawn: every row is 16
   pixels high, every character 8 pixels wide, as gdi32.c measures the default font. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>

#define LP2PTR(l) ((void *)(uintptr_t)(uint32_t)(l))
#define PTR2LP(p) ((LPARAM)(uint32_t)(uintptr_t)(p))
#define LOWORD(l) ((WORD)((DWORD)(l) & 0xFFFF))
#define HIWORD(l) ((WORD)((DWORD)(l) >> 16))
#define MAKELONG(a, b) ((LONG)(((DWORD)(a) & 0xFFFF) | ((DWORD)(b) << 16)))
#define XPOS(l) ((int)(short)LOWORD(l))
#define YPOS(l) ((int)(short)HIWORD(l))
#define ROW_H 16
#define CHAR_W 8
#define TEXTCALLBACK(p) ((uint32_t)(uintptr_t)(p) == 0xFFFFFFFFu)

LRESULT DefWindowProcA(HWND, UINT, WPARAM, LPARAM);
LRESULT SendMessageA(HWND, UINT, WPARAM, LPARAM);
HWND CreateWindowExA(DWORD, const char *, const char *, DWORD, int, int, int, int, HWND, HMENU, HINSTANCE, void *);
BOOL DestroyWindow(HWND);
BOOL MoveWindow(HWND, int, int, int, int, BOOL);
HWND GetParent(HWND);
LONG GetWindowLongA(HWND, int);
HWND SetFocus(HWND);
BOOL GetClientRect(HWND, RECT *);
BOOL IsWindow(HWND);
HANDLE ImageList_Create(int, int, UINT, int, int);
void w32_label_edit(HWND edit, HWND owner, void (*endedit)(HWND, int));
void w32_label_edit_done(HWND edit);

static void *state(HWND h, size_t n)
{
    void *s = w32_ctl(h);
    if (!s && IsWindow(h)) { s = calloc(1, n); w32_set_ctl(h, s); }
    return s;
}
static DWORD style_of(HWND h) { return (DWORD)GetWindowLongA(h, -16); }
static int client_h(HWND h) { RECT r; GetClientRect(h, &r); return r.bottom; }
static int client_w(HWND h) { RECT r; GetClientRect(h, &r); return r.right; }
static char *dup(const char *s) { return strdup(s && !TEXTCALLBACK(s) ? s : ""); }
static void copy_out(char *dst, int max, const char *src) { if (dst && max > 0 && !TEXTCALLBACK(dst)) snprintf(dst, (size_t)max, "%s", src ? src : ""); }
static int moved_far(LPARAM a, LPARAM b) { int dx = XPOS(a) - XPOS(b), dy = YPOS(a) - YPOS(b); return dx * dx + dy * dy > 16; }

/* an edit over an item for label editing; ends through endedit */
static HWND label_edit(HWND h, const char *text, RECT r, void (*endedit)(HWND, int))
{
    HWND e = CreateWindowExA(0, "EDIT", text, 0x50800080, r.left, r.top, r.right - r.left, r.bottom - r.top, h, NULL, NULL, NULL);
    if (!e) return NULL;
    w32_label_edit(e, h, endedit);
    SetFocus(e);
    return e;
}

/* ======================= header ======================= */
typedef struct { UINT mask; int cxy; char *pszText; HANDLE hbm; int cchTextMax, fmt; LPARAM lParam; int iImage, iOrder; } HDITEM;
typedef struct { NMHDR hdr; int iItem, iButton; HDITEM *pitem; } NMHEADER;
typedef struct { HWND hwnd, hwndInsertAfter; int x, y, cx, cy; UINT flags; } WINDOWPOS;
typedef struct { RECT *prc; WINDOWPOS *pwpos; } HDLAYOUT;
typedef struct { POINT pt; UINT flags; int iItem; } HDHITTESTINFO;
typedef struct { char *text; int cxy, fmt, image, order; LPARAM param; HANDLE hbm; } HDI;
typedef struct { HDI *items; int n, cap; HANDLE il; int track, pressed, dragging, hot; LPARAM down; } HD;
enum { HDI_WIDTH = 1, HDI_TEXT = 2, HDI_FORMAT = 4, HDI_LPARAM = 8, HDI_BITMAP = 0x10, HDI_IMAGE = 0x20, HDI_ORDER = 0x80 };
enum { HDN_ITEMCHANGING = -300, HDN_ITEMCHANGED = -301, HDN_ITEMCLICK = -302, HDN_ITEMDBLCLICK = -303,
       HDN_DIVIDERDBLCLICK = -305, HDN_BEGINTRACK = -306, HDN_ENDTRACK = -307, HDN_TRACK = -308,
       HDN_BEGINDRAG = -310, HDN_ENDDRAG = -311 };
#define HEADER_H 20

static int hd_left(HD *d, int i)                       /* x of item i, in display order */
{
    int x = 0;
    for (int k = 0; k < d->n; k++) if (d->items[k].order < d->items[i].order) x += d->items[k].cxy;
    return x;
}

static int hd_at(HD *d, int x, int *divider)            /* item under x; *divider: the item whose right edge is at x */
{
    *divider = -1;
    int hit = -1;
    for (int k = 0; k < d->n; k++) {
        int l = hd_left(d, k), r = l + d->items[k].cxy;
        if (x >= r - 4 && x <= r + 4 && (*divider < 0 || d->items[k].order > d->items[*divider].order)) *divider = k;
        if (x >= l && x < r) hit = k;
    }
    return hit;
}

static void hd_fill(HD *d, int i, HDITEM *p)
{
    HDI *it = &d->items[i];
    if (p->mask & HDI_WIDTH) p->cxy = it->cxy;
    if (p->mask & HDI_TEXT) copy_out(p->pszText, p->cchTextMax, it->text);
    if (p->mask & HDI_FORMAT) p->fmt = it->fmt;
    if (p->mask & HDI_LPARAM) p->lParam = it->param;
    if (p->mask & HDI_BITMAP) p->hbm = it->hbm;
    if (p->mask & HDI_IMAGE) p->iImage = it->image;
    if (p->mask & HDI_ORDER) p->iOrder = it->order;
}

static void hd_set_order(HD *d, int i, int order)
{
    if (order < 0) order = 0;
    if (order >= d->n) order = d->n - 1;
    int old = d->items[i].order;
    for (int k = 0; k < d->n; k++) {
        if (k == i) continue;
        if (old < order && d->items[k].order > old && d->items[k].order <= order) d->items[k].order--;
        if (old > order && d->items[k].order >= order && d->items[k].order < old) d->items[k].order++;
    }
    d->items[i].order = order;
}

static void hd_apply(HD *d, int i, const HDITEM *p)
{
    HDI *it = &d->items[i];
    if (p->mask & HDI_WIDTH) it->cxy = p->cxy < 0 ? 0 : p->cxy;
    if ((p->mask & HDI_TEXT) && p->pszText) { free(it->text); it->text = dup(p->pszText); }
    if (p->mask & HDI_FORMAT) it->fmt = p->fmt;
    if (p->mask & HDI_LPARAM) it->param = p->lParam;
    if (p->mask & HDI_BITMAP) it->hbm = p->hbm;
    if (p->mask & HDI_IMAGE) it->image = p->iImage;
    if (p->mask & HDI_ORDER) hd_set_order(d, i, p->iOrder);
}

static LRESULT hd_notify(HWND h, int code, int i, int button, HDITEM *p)
{
    NMHEADER nm;
    memset(&nm, 0, sizeof nm);
    nm.iItem = i; nm.iButton = button; nm.pitem = p;
    return w32_notify(h, code, &nm, sizeof nm);
}

/* HDM_SETITEM and the end of a user's resizing: HDN_ITEMCHANGING (which may refuse), HDN_ITEMCHANGED */
static int hd_change(HWND h, HD *d, int i, HDITEM *p)
{
    if (hd_notify(h, HDN_ITEMCHANGING, i, 0, p)) return 0;
    if (i >= d->n) return 0;
    hd_apply(d, i, p);
    hd_notify(h, HDN_ITEMCHANGED, i, 0, p);
    return 1;
}

static int hd_insert(HD *d, int i, const HDITEM *p)
{
    if (d->n == d->cap) { d->cap = d->cap ? d->cap * 2 : 8; d->items = realloc(d->items, d->cap * sizeof(HDI)); }
    if (i < 0 || i > d->n) i = d->n;
    for (int k = 0; k < d->n; k++) if (d->items[k].order >= i) d->items[k].order++;
    memmove(&d->items[i + 1], &d->items[i], (d->n - i) * sizeof(HDI));
    memset(&d->items[i], 0, sizeof(HDI));
    d->items[i].text = strdup("");
    d->items[i].order = i;
    d->n++;
    HDITEM q = *p;
    q.mask &= ~HDI_ORDER;
    hd_apply(d, i, &q);
    if (p->mask & HDI_ORDER) hd_set_order(d, i, p->iOrder);
    return i;
}

static int hd_delete(HD *d, int i)
{
    if (i < 0 || i >= d->n) return 0;
    int o = d->items[i].order;
    free(d->items[i].text);
    memmove(&d->items[i], &d->items[i + 1], (d->n - i - 1) * sizeof(HDI));
    d->n--;
    for (int k = 0; k < d->n; k++) if (d->items[k].order > o) d->items[k].order--;
    return 1;
}

LRESULT w32_header_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    HD *d = state(h, sizeof(HD));
    if (!d) return 0;
    int i = (int)wp, div;
    switch (msg) {
    case 0x1200: return d->n;                                            /* HDM_GETITEMCOUNT */
    case 0x1201: { HDITEM *p = w32_ptr(lp); return p ? hd_insert(d, i, p) : -1; }   /* HDM_INSERTITEMA */
    case 0x1202: return hd_delete(d, i);                                 /* HDM_DELETEITEM */
    case 0x1203: { HDITEM *p = w32_ptr(lp); if (!p || i < 0 || i >= d->n) return 0; hd_fill(d, i, p); return 1; }   /* HDM_GETITEMA */
    case 0x1204: { HDITEM *p = w32_ptr(lp); if (!p || i < 0 || i >= d->n) return 0; return hd_change(h, d, i, p); }   /* HDM_SETITEMA */
    case 0x1205: {                                                       /* HDM_LAYOUT */
        HDLAYOUT *l = w32_ptr(lp);
        if (!l || !l->prc || !l->pwpos) return 0;
        int hh = (style_of(h) & 8) ? 0 : HEADER_H;                      /* HDS_HIDDEN */
        l->pwpos->hwnd = h; l->pwpos->hwndInsertAfter = NULL;
        l->pwpos->x = l->prc->left; l->pwpos->y = l->prc->top;
        l->pwpos->cx = l->prc->right - l->prc->left; l->pwpos->cy = hh; l->pwpos->flags = 0x20;
        l->prc->top += hh;
        return 1;
    }
    case 0x1206: {                                                       /* HDM_HITTEST */
        HDHITTESTINFO *p = w32_ptr(lp);
        if (!p) return -1;
        int k = hd_at(d, p->pt.x, &div);
        p->iItem = div >= 0 ? div : k;
        p->flags = p->pt.y < 0 || p->pt.y >= client_h(h) ? 1 : div >= 0 ? 4 : k >= 0 ? 2 : 1;   /* HHT_ONDIVIDER, HHT_ONHEADER, HHT_NOWHERE */
        return p->iItem;
    }
    case 0x1207: {                                                       /* HDM_GETITEMRECT */
        RECT *r = w32_ptr(lp);
        if (!r || i < 0 || i >= d->n) return 0;
        r->left = hd_left(d, i); r->right = r->left + d->items[i].cxy; r->top = 0; r->bottom = client_h(h);
        return 1;
    }
    case 0x1208: { HANDLE o = d->il; d->il = LP2PTR(lp); return PTR2LP(o); }   /* HDM_SETIMAGELIST */
    case 0x1209: return PTR2LP(d->il);                                   /* HDM_GETIMAGELIST */
    case 0x120F:                                                         /* HDM_ORDERTOINDEX */
        for (int k = 0; k < d->n; k++) if (d->items[k].order == i) return k;
        return i;
    case 0x1210: return PTR2LP(ImageList_Create(16, 16, 0, 1, 1));        /* HDM_CREATEDRAGIMAGE */
    case 0x1211: case 0x1212: {                                          /* HDM_GETORDERARRAY, HDM_SETORDERARRAY */
        int *a = w32_ptr(lp);
        if (!a || i != d->n) return 0;
        for (int k = 0; k < d->n; k++)
            if (msg == 0x1211) a[d->items[k].order] = k;
            else if (a[k] >= 0 && a[k] < d->n) d->items[a[k]].order = k;
        return 1;
    }
    case 0x1213:                                                         /* HDM_SETHOTDIVIDER */
        if (!wp) { d->hot = (int)lp; return d->hot; }
        hd_at(d, XPOS(lp), &div);
        if (div < 0) { int k = hd_at(d, XPOS(lp), &div); div = k < 0 ? d->n : k; div = div < d->n ? d->items[div].order : d->n; }
        else div = d->items[div].order + 1;
        d->hot = div;
        return div;
    case 0x201: {                                                        /* WM_LBUTTONDOWN: a divider, or an item */
        int k = hd_at(d, XPOS(lp), &div);
        d->down = lp; d->dragging = 0;
        if (div >= 0) {
            HDITEM p = { HDI_WIDTH, d->items[div].cxy };
            d->track = hd_notify(h, HDN_BEGINTRACK, div, 0, &p) ? -1 : div;
            d->pressed = -1;
            return 0;
        }
        d->track = -1; d->pressed = k;
        return 0;
    }
    case 0x200:                                                          /* WM_MOUSEMOVE */
        if (!(wp & 1)) return 0;
        if (d->track >= 0 && d->track < d->n) {
            HDITEM p = { HDI_WIDTH, XPOS(lp) - hd_left(d, d->track) };
            if (p.cxy < 0) p.cxy = 0;
            hd_notify(h, HDN_TRACK, d->track, 0, &p);
        } else if (d->pressed >= 0 && d->pressed < d->n && !d->dragging && (style_of(h) & 0x40) && moved_far(lp, d->down)) {   /* HDS_DRAGDROP */
            d->dragging = !hd_notify(h, HDN_BEGINDRAG, d->pressed, 0, NULL);
            if (!d->dragging) d->pressed = -1;
        }
        return 0;
    case 0x202: {                                                        /* WM_LBUTTONUP */
        int k = hd_at(d, XPOS(lp), &div);
        if (d->track >= 0 && d->track < d->n) {
            HDITEM p = { HDI_WIDTH, XPOS(lp) - hd_left(d, d->track) };
            int t = d->track;
            d->track = -1;
            if (p.cxy < 0) p.cxy = 0;
            hd_notify(h, HDN_ENDTRACK, t, 0, &p);
            if (p.cxy != d->items[t].cxy) hd_change(h, d, t, &p);
        } else if (d->dragging && d->pressed >= 0 && d->pressed < d->n) {
            HDITEM p;
            memset(&p, 0, sizeof p);
            p.mask = HDI_ORDER; p.iOrder = k >= 0 ? d->items[k].order : d->n - 1;
            int m = d->pressed;
            if (!hd_notify(h, HDN_ENDDRAG, m, 0, &p) && m < d->n) hd_set_order(d, m, p.iOrder);
        } else if (d->pressed >= 0 && d->pressed == k) hd_notify(h, HDN_ITEMCLICK, k, 0, NULL);
        d->pressed = -1; d->dragging = 0;
        return 0;
    }
    case 0x203: {                                                        /* WM_LBUTTONDBLCLK */
        int k = hd_at(d, XPOS(lp), &div);
        if (div >= 0) hd_notify(h, HDN_DIVIDERDBLCLICK, div, 0, NULL);
        else if (k >= 0) hd_notify(h, HDN_ITEMDBLCLICK, k, 0, NULL);
        return 0;
    }
    case 0x205: if (!w32_notify(h, -5, &(NMHDR){ 0 }, sizeof(NMHDR))) DefWindowProcA(h, msg, wp, lp); return 0;   /* WM_RBUTTONUP: NM_RCLICK, WM_CONTEXTMENU */
    case WM_NCDESTROY:
        while (d->n) hd_delete(d, d->n - 1);
        free(d->items); free(d); w32_set_ctl(h, NULL);
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= list view ======================= */
typedef struct { UINT mask; int iItem, iSubItem; UINT state, stateMask; char *pszText; int cchTextMax, iImage; LPARAM lParam; int iIndent; } LVITEM;
typedef struct { UINT mask; int fmt, cx; char *pszText; int cchTextMax, iSubItem, iImage, iOrder; } LVCOLUMN;
typedef struct { NMHDR hdr; int iItem, iSubItem; UINT uNewState, uOldState, uChanged; POINT ptAction; LPARAM lParam; UINT uKeyFlags; } NMLISTVIEW;
typedef struct { NMHDR hdr; LVITEM item; } NMLVDISPINFO;
typedef struct __attribute__((packed)) { NMHDR hdr; WORD wVKey; UINT flags; } NMKEYDOWN;
typedef struct { UINT flags; char *psz; LPARAM lParam; POINT pt; UINT vkDirection; } LVFINDINFO;
typedef struct { POINT pt; UINT flags; int iItem, iSubItem; } LVHITTESTINFO;
typedef struct { char **sub; int nsub, image, indent; UINT state; LPARAM param; POINT pos; int possset; unsigned cb; } LVI;
typedef struct { char *text; int fmt, cx, image, sub, order; } LVC;
typedef struct {
    LVI *items; int n, cap; LVC *cols; int ncol;
    COLORREF bk, fg, textbk; HANDLE il[3]; DWORD ex, cbmask; int top, mark, hot;
    HWND header, edit; int editing, pressed, rpressed, dragged; LPARAM down;
} LV;
enum { LVIF_TEXT = 1, LVIF_IMAGE = 2, LVIF_PARAM = 4, LVIF_STATE = 8, LVIF_INDENT = 0x10 };
enum { LVIS_FOCUSED = 1, LVIS_SELECTED = 2 };
enum { LVN_ITEMCHANGING = -100, LVN_ITEMCHANGED = -101, LVN_INSERTITEM = -102, LVN_DELETEITEM = -103,
       LVN_DELETEALLITEMS = -104, LVN_BEGINLABELEDIT = -105, LVN_ENDLABELEDIT = -106, LVN_COLUMNCLICK = -108,
       LVN_BEGINDRAG = -109, LVN_BEGINRDRAG = -111, LVN_ITEMACTIVATE = -114, LVN_GETDISPINFO = -150, LVN_KEYDOWN = -155 };
enum { NM_CLICK = -2, NM_DBLCLK = -3, NM_RETURN = -4, NM_RCLICK = -5, NM_RDBLCLK = -6, NM_SETFOCUS = -7, NM_KILLFOCUS = -8 };

static int lv_view(HWND h) { return (int)(style_of(h) & 3); }               /* LVS_ICON 0, REPORT 1, SMALLICON 2, LIST 3 */
static int lv_head(HWND h) { return lv_view(h) == 1 && !(style_of(h) & 0x4000) ? HEADER_H : 0; }
static int lv_rows(HWND h) { int r = (client_h(h) - lv_head(h)) / ROW_H; return r < 1 ? 1 : r; }
static int lv_row_at(HWND h, LV *v, int y) { int k = v->top + (y - lv_head(h)) / ROW_H; return y < lv_head(h) || k < 0 || k >= v->n ? -1 : k; }

static int lv_col_left(LV *v, int c)
{
    int x = 0;
    for (int k = 0; k < v->ncol; k++) if (v->cols[k].order < v->cols[c].order) x += v->cols[k].cx;
    return x;
}

static int lv_col_at(LV *v, int x)
{
    for (int k = 0; k < v->ncol; k++) { int l = lv_col_left(v, k); if (x >= l && x < l + v->cols[k].cx) return k; }
    return -1;
}

static const char *lv_sub(LVI *it, int s) { return s >= 0 && s < it->nsub && it->sub[s] ? it->sub[s] : ""; }

static void lv_set_sub(LVI *it, int s, const char *t)
{
    if (s < 0) return;
    if (s >= it->nsub) { it->sub = realloc(it->sub, (s + 1) * sizeof(char *)); memset(it->sub + it->nsub, 0, (s + 1 - it->nsub) * sizeof(char *)); it->nsub = s + 1; }
    free(it->sub[s]);
    it->sub[s] = dup(t);
    if (TEXTCALLBACK(t)) it->cb |= 1u << (s < 31 ? s : 31); else it->cb &= ~(1u << (s < 31 ? s : 31));
}

/* the text of an item or subitem, asking the parent (LVN_GETDISPINFO) for a callback text */
static void lv_text(HWND h, LV *v, int i, int s, char *out, int max)
{
    LVI *it = &v->items[i];
    if (!(it->cb & (1u << (s < 31 ? s : 31)))) { copy_out(out, max, lv_sub(it, s)); return; }
    char buf[1024] = "";
    NMLVDISPINFO nm;
    memset(&nm, 0, sizeof nm);
    nm.item.mask = LVIF_TEXT; nm.item.iItem = i; nm.item.iSubItem = s; nm.item.pszText = buf; nm.item.cchTextMax = sizeof buf;
    nm.item.lParam = it->param;
    w32_notify(h, LVN_GETDISPINFO, &nm, sizeof nm);
    copy_out(out, max, nm.item.pszText && !TEXTCALLBACK(nm.item.pszText) ? nm.item.pszText : "");
}

/* a state change of item i, with LVN_ITEMCHANGING (which may refuse) and LVN_ITEMCHANGED */
static int lv_state(HWND h, LV *v, int i, UINT st, UINT mask)
{
    if (i < 0 || i >= v->n) return 0;
    UINT old = v->items[i].state, nw = (old & ~mask) | (st & mask);
    if (nw == old) return 1;
    NMLISTVIEW nm;
    memset(&nm, 0, sizeof nm);
    nm.iItem = i; nm.uNewState = nw; nm.uOldState = old; nm.uChanged = LVIF_STATE; nm.lParam = v->items[i].param;
    if (w32_notify(h, LVN_ITEMCHANGING, &nm, sizeof nm) || i >= v->n) return 0;
    if ((nw & LVIS_SELECTED) && !(old & LVIS_SELECTED) && (style_of(h) & 4))           /* LVS_SINGLESEL */
        for (int k = 0; k < v->n; k++) if (k != i && (v->items[k].state & LVIS_SELECTED)) lv_state(h, v, k, 0, LVIS_SELECTED);
    if ((nw & LVIS_FOCUSED) && !(old & LVIS_FOCUSED))
        for (int k = 0; k < v->n; k++) if (k != i && (v->items[k].state & LVIS_FOCUSED)) lv_state(h, v, k, 0, LVIS_FOCUSED);
    if (i >= v->n) return 0;
    v->items[i].state = nw;
    w32_notify(h, LVN_ITEMCHANGED, &nm, sizeof nm);
    return 1;
}

static int lv_insert(HWND h, LV *v, const LVITEM *p)
{
    if (v->n == v->cap) { v->cap = v->cap ? v->cap * 2 : 16; v->items = realloc(v->items, v->cap * sizeof(LVI)); }
    int i = p->iItem;
    if (i < 0 || i > v->n) i = v->n;
    DWORD st = style_of(h);
    if ((st & 0x30) && (p->mask & LVIF_TEXT) && p->pszText && !TEXTCALLBACK(p->pszText)) {   /* LVS_SORTASCENDING/DESCENDING */
        for (i = 0; i < v->n; i++) {
            int c = strcasecmp(lv_sub(&v->items[i], 0), p->pszText);
            if ((st & 0x10) ? c > 0 : c < 0) break;
        }
    }
    memmove(&v->items[i + 1], &v->items[i], (v->n - i) * sizeof(LVI));
    LVI *it = &v->items[i];
    memset(it, 0, sizeof *it);
    lv_set_sub(it, 0, (p->mask & LVIF_TEXT) ? p->pszText : "");
    if (p->mask & LVIF_IMAGE) it->image = p->iImage;
    if (p->mask & LVIF_PARAM) it->param = p->lParam;
    if (p->mask & LVIF_INDENT) it->indent = p->iIndent;
    v->n++;
    if (v->mark >= i) v->mark++;
    NMLISTVIEW nm;
    memset(&nm, 0, sizeof nm);
    nm.iItem = i; nm.lParam = it->param;
    w32_notify(h, LVN_INSERTITEM, &nm, sizeof nm);
    if ((p->mask & LVIF_STATE) && (p->state & p->stateMask)) lv_state(h, v, i, p->state, p->stateMask);
    return i;
}

static void lv_free_item(LVI *it) { for (int s = 0; s < it->nsub; s++) free(it->sub[s]); free(it->sub); }

static int lv_delete(HWND h, LV *v, int i, int notify)
{
    if (i < 0 || i >= v->n) return 0;
    if (notify) {
        NMLISTVIEW nm;
        memset(&nm, 0, sizeof nm);
        nm.iItem = i; nm.lParam = v->items[i].param;
        w32_notify(h, LVN_DELETEITEM, &nm, sizeof nm);
        if (i >= v->n) return 0;
    }
    lv_free_item(&v->items[i]);
    memmove(&v->items[i], &v->items[i + 1], (v->n - i - 1) * sizeof(LVI));
    v->n--;
    if (v->mark == i) v->mark = -1; else if (v->mark > i) v->mark--;
    if (v->top >= v->n) v->top = v->n > 0 ? v->n - 1 : 0;
    return 1;
}

static int lv_setitem(HWND h, LV *v, const LVITEM *p)
{
    int i = p->iItem;
    if (i < 0 || i >= v->n) return 0;
    LVI *it = &v->items[i];
    if (p->mask & LVIF_TEXT) lv_set_sub(it, p->iSubItem, p->pszText ? p->pszText : "");
    if (p->iSubItem) return 1;
    if (p->mask & LVIF_IMAGE) it->image = p->iImage;
    if (p->mask & LVIF_PARAM) it->param = p->lParam;
    if (p->mask & LVIF_INDENT) it->indent = p->iIndent;
    if (p->mask & LVIF_STATE) lv_state(h, v, i, p->state, p->stateMask);
    return 1;
}

static int lv_getitem(HWND h, LV *v, LVITEM *p)
{
    int i = p->iItem;
    if (i < 0 || i >= v->n) return 0;
    LVI *it = &v->items[i];
    if (p->mask & LVIF_TEXT) lv_text(h, v, i, p->iSubItem, p->pszText, p->cchTextMax);
    if (p->mask & LVIF_IMAGE) p->iImage = it->image;
    if (p->mask & LVIF_PARAM) p->lParam = it->param;
    if (p->mask & LVIF_INDENT) p->iIndent = it->indent;
    if (p->mask & LVIF_STATE) p->state = it->state & p->stateMask;
    return 1;
}

/* header items mirror the columns */
static void lv_sync_header(LV *v)
{
    HD *d = v->header ? w32_ctl(v->header) : NULL;
    if (!d) return;
    while (d->n) hd_delete(d, d->n - 1);
    for (int k = 0; k < v->ncol; k++) {
        HDITEM p = { HDI_WIDTH | HDI_TEXT | HDI_FORMAT | HDI_IMAGE, v->cols[k].cx, v->cols[k].text };
        p.fmt = v->cols[k].fmt; p.iImage = v->cols[k].image;
        hd_insert(d, k, &p);
    }
    for (int k = 0; k < v->ncol; k++) d->items[k].order = v->cols[k].order;
}

static void lv_setcol(LV *v, int c, const LVCOLUMN *p)
{
    LVC *col = &v->cols[c];
    if (p->mask & 1) col->fmt = p->fmt;
    if (p->mask & 2) col->cx = p->cx;
    if ((p->mask & 4) && p->pszText) { free(col->text); col->text = dup(p->pszText); }
    if (p->mask & 8) col->sub = p->iSubItem;
    if (p->mask & 0x10) col->image = p->iImage;
}

static int lv_width(HWND h, LV *v, int c, int cx)                /* LVSCW_AUTOSIZE -1, LVSCW_AUTOSIZE_USEHEADER -2 */
{
    if (cx >= 0) return cx;
    int w = cx == -2 && v->cols[c].text ? (int)strlen(v->cols[c].text) * CHAR_W + 12 : 0;
    char buf[1024];
    for (int i = 0; i < v->n; i++) { lv_text(h, v, i, c, buf, sizeof buf); int k = (int)strlen(buf) * CHAR_W + 12; if (k > w) w = k; }
    return w;
}

static int lv_next(HWND h, LV *v, int start, UINT flags)
{
    int back = (flags & 0x500) != 0, step = back ? -1 : 1;              /* LVNI_ABOVE, LVNI_TOLEFT */
    UINT want = flags & 0xF;
    for (int i = start < 0 && !back ? 0 : start + step; i >= 0 && i < v->n; i += step)
        if ((v->items[i].state & want) == want) return i;
    return -1;
}

static void lv_visible(HWND h, LV *v, int i)
{
    int rows = lv_rows(h);
    if (i < v->top) v->top = i;
    else if (i >= v->top + rows) v->top = i - rows + 1;
    if (v->top < 0) v->top = 0;
}

static void lv_item_rect(HWND h, LV *v, int i, int code, RECT *r)
{
    int w = 0;
    for (int k = 0; k < v->ncol; k++) w += v->cols[k].cx;
    if (!w) w = client_w(h);
    r->top = lv_head(h) + (i - v->top) * ROW_H; r->bottom = r->top + ROW_H;
    r->left = 0; r->right = w;
    int icon = v->il[lv_view(h) == 0 ? 0 : 1] ? 16 : 0, c0 = v->ncol ? v->cols[0].cx : w;
    if (code == 1) r->right = icon;                                     /* LVIR_ICON */
    if (code == 2) { r->left = icon; r->right = c0; }                   /* LVIR_LABEL */
    if (code == 3) r->right = c0;                                       /* LVIR_SELECTBOUNDS */
}

static LV *lv_of(HWND h) { return w32_ctl(h); }

static void lv_endedit(HWND h, int cancel)
{
    LV *v = lv_of(h);
    if (!v || !v->edit) return;
    HWND e = v->edit;
    int i = v->editing;
    v->edit = NULL;
    w32_label_edit_done(e);
    char *t = w32_get_text(e);
    if (i >= 0 && i < v->n) {
        NMLVDISPINFO nm;
        memset(&nm, 0, sizeof nm);
        nm.item.mask = LVIF_TEXT | LVIF_PARAM; nm.item.iItem = i; nm.item.lParam = v->items[i].param;
        nm.item.pszText = cancel ? NULL : t; nm.item.cchTextMax = (int)strlen(t) + 1;
        if (w32_notify(h, LVN_ENDLABELEDIT, &nm, sizeof nm) && !cancel && (v = lv_of(h)) && i < v->n) lv_set_sub(&v->items[i], 0, t);
    }
    free(t);
    DestroyWindow(e);
    SetFocus(h);
}

static HWND lv_editlabel(HWND h, LV *v, int i)
{
    if (v->edit) lv_endedit(h, 0);
    if (i < 0 || i >= v->n) return NULL;
    char buf[1024];
    lv_text(h, v, i, 0, buf, sizeof buf);
    NMLVDISPINFO nm;
    memset(&nm, 0, sizeof nm);
    nm.item.mask = LVIF_TEXT | LVIF_PARAM | LVIF_STATE; nm.item.iItem = i; nm.item.pszText = buf; nm.item.cchTextMax = sizeof buf;
    nm.item.lParam = v->items[i].param; nm.item.state = v->items[i].state;
    if (w32_notify(h, LVN_BEGINLABELEDIT, &nm, sizeof nm) || !(v = lv_of(h)) || i >= v->n) return NULL;
    RECT r;
    lv_item_rect(h, v, i, 2, &r);
    v->editing = i;
    v->edit = label_edit(h, buf, r, lv_endedit);
    return v->edit;
}

/* the user picks item i (click or key): it alone becomes selected and focused */
static void lv_pick(HWND h, LV *v, int i)
{
    if (i < 0 || i >= v->n) return;
    for (int k = 0; k < v->n; k++) if (k != i && (v->items[k].state & LVIS_SELECTED)) lv_state(h, v, k, 0, LVIS_SELECTED);
    lv_state(h, v, i, LVIS_SELECTED | LVIS_FOCUSED, LVIS_SELECTED | LVIS_FOCUSED);
    v->mark = i;
    lv_visible(h, v, i);
}

static LRESULT lv_click(HWND h, LV *v, int code, LPARAM lp)
{
    NMLISTVIEW nm;
    memset(&nm, 0, sizeof nm);
    nm.iItem = lv_row_at(h, v, YPOS(lp)); nm.iSubItem = nm.iItem >= 0 && v->ncol ? lv_col_at(v, XPOS(lp)) : 0;
    if (nm.iSubItem < 0) nm.iSubItem = 0;
    nm.ptAction.x = XPOS(lp); nm.ptAction.y = YPOS(lp);
    if (nm.iItem >= 0) nm.lParam = v->items[nm.iItem].param;
    return w32_notify(h, code, &nm, sizeof nm);
}

static int lv_sort_cb(HWND h, LV *v, int (*cmp)(LPARAM, LPARAM, void *), void *arg)
{
    for (int i = 1; i < v->n; i++)                                      /* insertion sort: stable */
        for (int k = i; k > 0; k--) {
            v = lv_of(h);
            if (!v || k >= v->n) return 0;
            if (cmp(v->items[k - 1].param, v->items[k].param, arg) <= 0) break;
            LVI t = v->items[k]; v->items[k] = v->items[k - 1]; v->items[k - 1] = t;
        }
    return 1;
}

LRESULT w32_listview_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    LV *v = state(h, sizeof(LV));
    if (!v) return 0;
    int i = (int)wp;
    if (msg == WM_CREATE) {
        v->bk = 0xFFFFFF; v->textbk = 0xFFFFFF; v->mark = -1; v->hot = -1; v->pressed = v->rpressed = -2;
        v->header = CreateWindowExA(0, "SysHeader32", "", 0x50000002, 0, 0, client_w(h), HEADER_H, h, NULL, NULL, NULL);
        return 0;
    }
    switch (msg) {
    case 0x1000: return (LRESULT)v->bk;                                 /* LVM_GETBKCOLOR */
    case 0x1001: v->bk = (COLORREF)lp; return 1;                        /* LVM_SETBKCOLOR */
    case 0x1002: return i >= 0 && i < 3 ? PTR2LP(v->il[i]) : 0;         /* LVM_GETIMAGELIST */
    case 0x1003: { if (i < 0 || i > 2) return 0; HANDLE o = v->il[i]; v->il[i] = LP2PTR(lp); return PTR2LP(o); }   /* LVM_SETIMAGELIST */
    case 0x1004: return v->n;                                           /* LVM_GETITEMCOUNT */
    case 0x1005: { LVITEM *p = w32_ptr(lp); return p ? lv_getitem(h, v, p) : 0; }   /* LVM_GETITEMA */
    case 0x1006: { LVITEM *p = w32_ptr(lp); return p ? lv_setitem(h, v, p) : 0; }   /* LVM_SETITEMA */
    case 0x1007: { LVITEM *p = w32_ptr(lp); return p ? lv_insert(h, v, p) : -1; }   /* LVM_INSERTITEMA */
    case 0x1008: return lv_delete(h, v, i, 1);                          /* LVM_DELETEITEM */
    case 0x1009: {                                                      /* LVM_DELETEALLITEMS */
        NMLISTVIEW nm;
        memset(&nm, 0, sizeof nm);
        nm.iItem = -1;
        int quiet = (int)w32_notify(h, LVN_DELETEALLITEMS, &nm, sizeof nm);
        while ((v = lv_of(h)) && v->n) lv_delete(h, v, v->n - 1, !quiet);
        if (v) { v->top = 0; v->mark = -1; }
        return 1;
    }
    case 0x100A: return (LRESULT)v->cbmask;                             /* LVM_GETCALLBACKMASK */
    case 0x100B: v->cbmask = (DWORD)wp; return 1;                       /* LVM_SETCALLBACKMASK */
    case 0x100C: return lv_next(h, v, i, LOWORD(lp));                   /* LVM_GETNEXTITEM */
    case 0x100D: {                                                      /* LVM_FINDITEMA */
        LVFINDINFO *f = w32_ptr(lp);
        if (!f || !v->n) return -1;
        for (int k = i + 1; k < v->n + ((f->flags & 0x20) ? i + 1 : 0); k++) {   /* LVFI_WRAP */
            int j = k % v->n;
            const char *t = lv_sub(&v->items[j], 0);
            if ((f->flags & 1) && v->items[j].param == f->lParam) return j;        /* LVFI_PARAM */
            if ((f->flags & 2) && f->psz && ((f->flags & 8) ? !strncasecmp(t, f->psz, strlen(f->psz)) : !strcasecmp(t, f->psz))) return j;
        }
        return -1;
    }
    case 0x100E: {                                                      /* LVM_GETITEMRECT */
        RECT *r = w32_ptr(lp);
        if (!r || i < 0 || i >= v->n) return 0;
        lv_item_rect(h, v, i, r->left, r);
        return 1;
    }
    case 0x100F: case 0x1031: {                                         /* LVM_SETITEMPOSITION, LVM_SETITEMPOSITION32 */
        if (i < 0 || i >= v->n) return 0;
        if (msg == 0x100F) { v->items[i].pos.x = XPOS(lp); v->items[i].pos.y = YPOS(lp); }
        else { POINT *p = w32_ptr(lp); if (!p) return 0; v->items[i].pos = *p; }
        v->items[i].possset = 1;
        return 1;
    }
    case 0x1010: {                                                      /* LVM_GETITEMPOSITION */
        POINT *p = w32_ptr(lp);
        if (!p || i < 0 || i >= v->n) return 0;
        if (v->items[i].possset) *p = v->items[i].pos; else { RECT r; lv_item_rect(h, v, i, 0, &r); p->x = r.left; p->y = r.top; }
        return 1;
    }
    case 0x1011: { const char *s = w32_ptr(lp); return s ? (LRESULT)strlen(s) * CHAR_W : 0; }   /* LVM_GETSTRINGWIDTHA */
    case 0x1012: case 0x1039: {                                         /* LVM_HITTEST, LVM_SUBITEMHITTEST */
        LVHITTESTINFO *p = w32_ptr(lp);
        if (!p) return -1;
        p->iItem = lv_row_at(h, v, p->pt.y);
        p->iSubItem = p->iItem >= 0 && v->ncol ? lv_col_at(v, p->pt.x) : 0;
        if (p->iSubItem < 0) { p->iSubItem = 0; if (v->ncol) p->iItem = -1; }
        p->flags = p->iItem < 0 ? 1 : (v->il[1] && p->pt.x < 16 ? 2 : 4);   /* LVHT_NOWHERE, ONITEMICON, ONITEMLABEL */
        return p->iItem;
    }
    case 0x1013: if (i < 0 || i >= v->n) return 0; lv_visible(h, v, i); return 1;   /* LVM_ENSUREVISIBLE */
    case 0x1014:                                                        /* LVM_SCROLL */
        v->top += (int)lp / ROW_H;
        if (v->top > v->n - lv_rows(h)) v->top = v->n - lv_rows(h);
        if (v->top < 0) v->top = 0;
        return 1;
    case 0x1015: case 0x1016: case 0x102A: return 1;                    /* LVM_REDRAWITEMS, LVM_ARRANGE, LVM_UPDATE */
    case 0x1017: return PTR2LP(lv_editlabel(h, v, i));                  /* LVM_EDITLABELA */
    case 0x1018: return PTR2LP(v->edit);                                /* LVM_GETEDITCONTROL */
    case 0x10B3: lv_endedit(h, 1); return 1;                            /* LVM_CANCELEDITLABEL */
    case 0x1019: {                                                      /* LVM_GETCOLUMNA */
        LVCOLUMN *p = w32_ptr(lp);
        if (!p || i < 0 || i >= v->ncol) return 0;
        LVC *c = &v->cols[i];
        if (p->mask & 1) p->fmt = c->fmt;
        if (p->mask & 2) p->cx = c->cx;
        if (p->mask & 4) copy_out(p->pszText, p->cchTextMax, c->text);
        if (p->mask & 8) p->iSubItem = c->sub;
        if (p->mask & 0x10) p->iImage = c->image;
        if (p->mask & 0x20) p->iOrder = c->order;
        return 1;
    }
    case 0x101A: {                                                      /* LVM_SETCOLUMNA */
        LVCOLUMN *p = w32_ptr(lp);
        if (!p || i < 0 || i >= v->ncol) return 0;
        lv_setcol(v, i, p);
        lv_sync_header(v);
        return 1;
    }
    case 0x101B: {                                                      /* LVM_INSERTCOLUMNA */
        LVCOLUMN *p = w32_ptr(lp);
        if (!p) return -1;
        if (i < 0 || i > v->ncol) i = v->ncol;
        v->cols = realloc(v->cols, (v->ncol + 1) * sizeof(LVC));
        memmove(&v->cols[i + 1], &v->cols[i], (v->ncol - i) * sizeof(LVC));
        memset(&v->cols[i], 0, sizeof(LVC));
        for (int k = 0; k < v->ncol + 1; k++) if (k != i && v->cols[k].order >= i) v->cols[k].order++;
        v->cols[i].order = i; v->cols[i].sub = i; v->cols[i].text = strdup("");
        v->ncol++;
        lv_setcol(v, i, p);
        lv_sync_header(v);
        return i;
    }
    case 0x101C: {                                                      /* LVM_DELETECOLUMN */
        if (i < 0 || i >= v->ncol) return 0;
        int o = v->cols[i].order;
        free(v->cols[i].text);
        memmove(&v->cols[i], &v->cols[i + 1], (v->ncol - i - 1) * sizeof(LVC));
        v->ncol--;
        for (int k = 0; k < v->ncol; k++) if (v->cols[k].order > o) v->cols[k].order--;
        for (int k = 0; k < v->n; k++) {                                 /* the column's texts go with it */
            LVI *it = &v->items[k];
            if (i < it->nsub && (i > 0 || v->ncol > 0)) { free(it->sub[i]); memmove(&it->sub[i], &it->sub[i + 1], (it->nsub - i - 1) * sizeof(char *)); it->nsub--; }
        }
        lv_sync_header(v);
        return 1;
    }
    case 0x101D: return lv_view(h) == 3 ? (v->ncol ? v->cols[0].cx : 100) : i >= 0 && i < v->ncol ? v->cols[i].cx : 0;   /* LVM_GETCOLUMNWIDTH */
    case 0x101E:                                                        /* LVM_SETCOLUMNWIDTH */
        if (i < 0 || i >= v->ncol) return 0;
        v->cols[i].cx = lv_width(h, v, i, (short)LOWORD(lp));
        lv_sync_header(v);
        return 1;
    case 0x101F: return PTR2LP(v->header);                              /* LVM_GETHEADER */
    case 0x1021: {                                                      /* LVM_CREATEDRAGIMAGE */
        POINT *p = w32_ptr(lp);
        if (p) { RECT r; lv_item_rect(h, v, i, 0, &r); p->x = r.left; p->y = r.top; }
        return PTR2LP(ImageList_Create(16, 16, 0, 1, 1));
    }
    case 0x1022: {                                                      /* LVM_GETVIEWRECT */
        RECT *r = w32_ptr(lp);
        if (!r) return 0;
        RECT a;
        lv_item_rect(h, v, 0, 0, &a);
        r->left = 0; r->top = 0; r->right = a.right; r->bottom = lv_head(h) + v->n * ROW_H;
        return 1;
    }
    case 0x1023: return (LRESULT)v->fg;                                 /* LVM_GETTEXTCOLOR */
    case 0x1024: v->fg = (COLORREF)lp; return 1;
    case 0x1025: return (LRESULT)v->textbk;                             /* LVM_GETTEXTBKCOLOR */
    case 0x1026: v->textbk = (COLORREF)lp; return 1;
    case 0x1027: return lv_view(h) == 1 || lv_view(h) == 3 ? v->top : 0;   /* LVM_GETTOPINDEX */
    case 0x1028: return lv_view(h) == 1 || lv_view(h) == 3 ? lv_rows(h) : v->n;   /* LVM_GETCOUNTPERPAGE */
    case 0x1029: { POINT *p = w32_ptr(lp); if (p) p->x = p->y = 0; return lv_view(h) == 1 || lv_view(h) == 3 ? 0 : 1; }   /* LVM_GETORIGIN */
    case 0x102B: {                                                      /* LVM_SETITEMSTATE */
        LVITEM *p = w32_ptr(lp);
        if (!p) return 0;
        if (i == -1) { for (int k = 0; (v = lv_of(h)) && k < v->n; k++) lv_state(h, v, k, p->state, p->stateMask); return 1; }
        return lv_state(h, v, i, p->state, p->stateMask);
    }
    case 0x102C: return i >= 0 && i < v->n ? (LRESULT)(v->items[i].state & (UINT)lp) : 0;   /* LVM_GETITEMSTATE */
    case 0x102D: {                                                      /* LVM_GETITEMTEXTA */
        LVITEM *p = w32_ptr(lp);
        if (!p || i < 0 || i >= v->n) return 0;
        lv_text(h, v, i, p->iSubItem, p->pszText, p->cchTextMax);
        return p->pszText ? (LRESULT)strlen(p->pszText) : 0;
    }
    case 0x102E: {                                                      /* LVM_SETITEMTEXTA */
        LVITEM *p = w32_ptr(lp);
        if (!p || i < 0 || i >= v->n) return 0;
        lv_set_sub(&v->items[i], p->iSubItem, p->pszText ? p->pszText : "");
        return 1;
    }
    case 0x102F: return 1;                                              /* LVM_SETITEMCOUNT: room only */
    case 0x1030: {                                                      /* LVM_SORTITEMS */
        void *f = w32_code_ptr(lp);
        return f ? lv_sort_cb(h, v, (int (*)(LPARAM, LPARAM, void *))f, LP2PTR(wp)) : 0;
    }
    case 0x1032: { int n = 0; for (int k = 0; k < v->n; k++) n += (v->items[k].state & LVIS_SELECTED) != 0; return n; }   /* LVM_GETSELECTEDCOUNT */
    case 0x1033: return wp ? MAKELONG(100, ROW_H) : MAKELONG(75, 70);  /* LVM_GETITEMSPACING */
    case 0x1034: { char *s = w32_ptr(lp); if (s) *s = 0; return 0; }    /* LVM_GETISEARCHSTRINGA */
    case 0x1035: return MAKELONG(75, 70);                               /* LVM_SETICONSPACING */
    case 0x1036: { DWORD o = v->ex; v->ex = wp ? (v->ex & ~wp) | ((DWORD)lp & wp) : (DWORD)lp; return (LRESULT)o; }   /* LVM_SETEXTENDEDLISTVIEWSTYLE */
    case 0x1037: return (LRESULT)v->ex;                                 /* LVM_GETEXTENDEDLISTVIEWSTYLE */
    case 0x1038: {                                                      /* LVM_GETSUBITEMRECT */
        RECT *r = w32_ptr(lp);
        if (!r || i < 0 || i >= v->n) return 0;
        int s = r->top, code = r->left;
        lv_item_rect(h, v, i, code, r);
        if (s > 0 && s < v->ncol) { r->left = lv_col_left(v, s); r->right = r->left + v->cols[s].cx; }
        return 1;
    }
    case 0x103A: case 0x103B: {                                         /* LVM_SETCOLUMNORDERARRAY, LVM_GETCOLUMNORDERARRAY */
        int *a = w32_ptr(lp);
        if (!a || i != v->ncol) return 0;
        for (int k = 0; k < v->ncol; k++)
            if (msg == 0x103B) a[v->cols[k].order] = k;
            else if (a[k] >= 0 && a[k] < v->ncol) v->cols[a[k]].order = k;
        lv_sync_header(v);
        return 1;
    }
    case 0x103C: { int o = v->hot; v->hot = i; return o; }              /* LVM_SETHOTITEM */
    case 0x103D: return v->hot;                                         /* LVM_GETHOTITEM */
    case 0x1042: return v->mark;                                        /* LVM_GETSELECTIONMARK */
    case 0x1043: { int o = v->mark; v->mark = (int)lp; return o; }      /* LVM_SETSELECTIONMARK */
    case 0x87: return 0x01 | 0x80;                                      /* WM_GETDLGCODE */
    case 0x004E: {                                                      /* WM_NOTIFY from the header: on to the parent */
        NMHDR *nm = LP2PTR(lp);
        if (!nm || nm->hwndFrom != v->header) return 0;
        int code = (int)nm->code;
        NMHEADER *hn = (NMHEADER *)nm;
        if (code == HDN_ITEMCHANGED && hn->pitem && (hn->pitem->mask & HDI_WIDTH) && hn->iItem >= 0 && hn->iItem < v->ncol) v->cols[hn->iItem].cx = hn->pitem->cxy;
        if (code == HDN_ITEMCLICK && !(style_of(h) & 0x8000)) {          /* not LVS_NOSORTHEADER */
            NMLISTVIEW c;
            memset(&c, 0, sizeof c);
            c.iItem = -1; c.iSubItem = hn->iItem;
            w32_notify(h, LVN_COLUMNCLICK, &c, sizeof c);
        }
        HWND p = GetParent(h);
        return p ? SendMessageA(p, msg, wp, lp) : 0;
    }
    case WM_SIZE: if (v->header) MoveWindow(v->header, 0, 0, LOWORD(lp), HEADER_H, 1); break;
    case 0x201: case 0x204: {                                           /* WM_LBUTTONDOWN, WM_RBUTTONDOWN */
        SetFocus(h);
        if (v->edit) lv_endedit(h, 0);
        if (!(v = lv_of(h))) return 0;
        int k = lv_row_at(h, v, YPOS(lp));
        if (k >= 0) lv_pick(h, v, k);
        else if (msg == 0x201) for (int j = 0; (v = lv_of(h)) && j < v->n; j++) lv_state(h, v, j, 0, LVIS_SELECTED);
        if (!(v = lv_of(h))) return 0;
        if (msg == 0x201) v->pressed = k; else v->rpressed = k;
        v->down = lp; v->dragged = 0;
        return 0;
    }
    case 0x200:                                                         /* WM_MOUSEMOVE: dragging an item */
        if ((wp & 3) && !v->dragged && (v->pressed >= 0 || v->rpressed >= 0) && moved_far(lp, v->down)) {
            int k = v->pressed >= 0 ? v->pressed : v->rpressed;
            NMLISTVIEW nm;
            memset(&nm, 0, sizeof nm);
            nm.iItem = k; nm.ptAction.x = XPOS(v->down); nm.ptAction.y = YPOS(v->down);
            if (k < v->n) nm.lParam = v->items[k].param;
            v->dragged = 1;
            w32_notify(h, v->pressed >= 0 ? LVN_BEGINDRAG : LVN_BEGINRDRAG, &nm, sizeof nm);
        }
        return 0;
    case 0x202: case 0x205: {                                           /* WM_LBUTTONUP, WM_RBUTTONUP */
        int was = msg == 0x202 ? v->pressed : v->rpressed;
        if (msg == 0x202) v->pressed = -2; else v->rpressed = -2;
        if (was == -2 || v->dragged) return 0;
        if (!lv_click(h, v, msg == 0x202 ? NM_CLICK : NM_RCLICK, lp) && msg == 0x205) DefWindowProcA(h, msg, wp, lp);   /* WM_CONTEXTMENU */
        return 0;
    }
    case 0x203: case 0x206: {                                           /* WM_LBUTTONDBLCLK, WM_RBUTTONDBLCLK */
        lv_click(h, v, msg == 0x203 ? NM_DBLCLK : NM_RDBLCLK, lp);
        if ((v = lv_of(h)) && msg == 0x203 && lv_row_at(h, v, YPOS(lp)) >= 0) lv_click(h, v, LVN_ITEMACTIVATE, lp);
        return 0;
    }
    case 0x100: {                                                       /* WM_KEYDOWN */
        NMKEYDOWN kd;
        memset(&kd, 0, sizeof kd);
        kd.wVKey = (WORD)wp;
        w32_notify(h, LVN_KEYDOWN, &kd, sizeof kd);
        if (!(v = lv_of(h)) || !v->n) return 0;
        int from = lv_next(h, v, -1, LVIS_FOCUSED), k = -1;
        if (from < 0) from = lv_next(h, v, -1, LVIS_SELECTED);
        switch (wp) {
        case 0x26: case 0x25: k = from <= 0 ? 0 : from - 1; break;      /* VK_UP, VK_LEFT */
        case 0x28: case 0x27: k = from < 0 ? 0 : from + 1; break;       /* VK_DOWN, VK_RIGHT */
        case 0x21: k = from - lv_rows(h); break;                        /* VK_PRIOR */
        case 0x22: k = from + lv_rows(h); break;                        /* VK_NEXT */
        case 0x24: k = 0; break;                                        /* VK_HOME */
        case 0x23: k = v->n - 1; break;                                 /* VK_END */
        case 0x71: if ((style_of(h) & 0x200) && from >= 0) lv_editlabel(h, v, from); return 0;   /* F2, LVS_EDITLABELS */
        case 13: {
            w32_notify(h, NM_RETURN, &(NMHDR){ 0 }, sizeof(NMHDR));
            if ((v = lv_of(h)) && from >= 0) { NMLISTVIEW nm; memset(&nm, 0, sizeof nm); nm.iItem = from; nm.lParam = v->items[from].param; w32_notify(h, LVN_ITEMACTIVATE, &nm, sizeof nm); }
            return 0;
        }
        default: return 0;
        }
        if (k < 0) k = 0;
        if (k >= v->n) k = v->n - 1;
        if (k != from) lv_pick(h, v, k);
        return 0;
    }
    case WM_SETFOCUS: w32_notify(h, NM_SETFOCUS, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case WM_KILLFOCUS: w32_notify(h, NM_KILLFOCUS, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case WM_NCDESTROY:
        for (int k = 0; k < v->n; k++) lv_free_item(&v->items[k]);
        for (int k = 0; k < v->ncol; k++) free(v->cols[k].text);
        free(v->items); free(v->cols); free(v); w32_set_ctl(h, NULL);
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= tree view ======================= */
typedef struct { UINT mask; HANDLE hItem; UINT state, stateMask; char *pszText; int cchTextMax, iImage, iSelectedImage, cChildren; LPARAM lParam; } TVITEM;
typedef struct { HANDLE hParent, hInsertAfter; TVITEM item; } TVINSERTSTRUCT;
typedef struct { NMHDR hdr; UINT action; TVITEM itemOld, itemNew; POINT ptDrag; } NMTREEVIEW;
typedef struct { NMHDR hdr; TVITEM item; } NMTVDISPINFO;
typedef struct { POINT pt; UINT flags; HANDLE hItem; } TVHITTESTINFO;
typedef struct { HANDLE hParent; void *lpfnCompare; LPARAM lParam; } TVSORTCB;
typedef struct TVN {
    HANDLE self; HWND tree; struct TVN *parent, *child, *next, *prev;
    char *text; int cb, image, selimage, children; UINT state; LPARAM param;
} TVN;
typedef struct {
    TVN *first; int count, indent, itemh; TVN *caret, *drop, *firstvis, *editing, *pressed;
    HANDLE il[3]; HWND edit; COLORREF bk, fg, line; LPARAM down; int dragged, rdown;
} TV;
enum { TVIF_TEXT = 1, TVIF_IMAGE = 2, TVIF_PARAM = 4, TVIF_STATE = 8, TVIF_HANDLE = 0x10, TVIF_SELECTEDIMAGE = 0x20, TVIF_CHILDREN = 0x40 };
enum { TVIS_SELECTED = 2, TVIS_DROPHILITED = 8, TVIS_EXPANDED = 0x20, TVIS_EXPANDEDONCE = 0x40 };
enum { TVN_SELCHANGING = -401, TVN_SELCHANGED = -402, TVN_GETDISPINFO = -403, TVN_ITEMEXPANDING = -405,
       TVN_ITEMEXPANDED = -406, TVN_BEGINDRAG = -407, TVN_BEGINRDRAG = -408, TVN_DELETEITEM = -409,
       TVN_BEGINLABELEDIT = -410, TVN_ENDLABELEDIT = -411, TVN_KEYDOWN = -412 };
#define TVI_ROOT 0xFFFF0000u
#define TVI_FIRST 0xFFFF0001u
#define TVI_LAST 0xFFFF0002u
#define TVI_SORT 0xFFFF0003u

static TV *tv_of(HWND h) { return w32_ctl(h); }
static TVN *tv_node(HWND h, HANDLE it)
{
    TVN *n = w32_handle_get(it, H_TVITEM);
    return n && n->tree == h ? n : NULL;
}
static HANDLE tv_h(TVN *n) { return n ? n->self : NULL; }
static int tv_has_children(TVN *n) { return n->children == -3 ? n->child != NULL : n->children != 0; }

static TVN *tv_next_visible(TVN *n)
{
    if (n->child && (n->state & TVIS_EXPANDED)) return n->child;
    for (; n; n = n->parent) if (n->next) return n->next;
    return NULL;
}

static TVN *tv_last_visible_in(TVN *n)                 /* the last visible node of n's subtree */
{
    while (n->child && (n->state & TVIS_EXPANDED)) { n = n->child; while (n->next) n = n->next; }
    return n;
}

static TVN *tv_prev_visible(TVN *n)
{
    if (n->prev) return tv_last_visible_in(n->prev);
    return n->parent;
}

static int tv_visible(TVN *n)                          /* every parent expanded */
{
    for (TVN *p = n->parent; p; p = p->parent) if (!(p->state & TVIS_EXPANDED)) return 0;
    return 1;
}

static int tv_row(TV *t, TVN *n)                       /* row of a visible node, counted from the first shown one */
{
    int r = 0;
    TVN *k = t->firstvis ? t->firstvis : t->first;
    for (; k && k != n; k = tv_next_visible(k)) r++;
    if (k) return r;
    r = 0;
    for (k = t->firstvis; k && k != n; k = tv_prev_visible(k)) r--;
    return k ? r : -100000;
}

static TVN *tv_at_row(TV *t, int row)
{
    TVN *k = t->firstvis ? t->firstvis : t->first;
    for (int r = 0; k && r < row; r++) k = tv_next_visible(k);
    return row < 0 ? NULL : k;
}

static int tv_level(TVN *n) { int l = 0; for (TVN *p = n->parent; p; p = p->parent) l++; return l; }

static void tv_text(HWND h, TVN *n, char *out, int max)
{
    if (!n->cb) { copy_out(out, max, n->text); return; }
    char buf[1024] = "";
    NMTVDISPINFO nm;
    memset(&nm, 0, sizeof nm);
    nm.item.mask = TVIF_TEXT; nm.item.hItem = n->self; nm.item.pszText = buf; nm.item.cchTextMax = sizeof buf; nm.item.lParam = n->param;
    nm.item.state = n->state;
    w32_notify(h, TVN_GETDISPINFO, &nm, sizeof nm);
    copy_out(out, max, nm.item.pszText && !TEXTCALLBACK(nm.item.pszText) ? nm.item.pszText : "");
}

static void tv_item_of(TVN *n, TVITEM *p)              /* the itemOld/itemNew of a notification */
{
    memset(p, 0, sizeof *p);
    if (!n) return;
    p->mask = TVIF_HANDLE | TVIF_STATE | TVIF_PARAM | TVIF_TEXT | TVIF_IMAGE | TVIF_SELECTEDIMAGE | TVIF_CHILDREN;
    p->hItem = n->self; p->state = n->state; p->stateMask = 0xFFFF; p->lParam = n->param; p->pszText = n->text;
    p->iImage = n->image; p->iSelectedImage = n->selimage; p->cChildren = tv_has_children(n);
}

static LRESULT tv_notify(HWND h, int code, UINT action, TVN *old, TVN *nw, LPARAM pt)
{
    NMTREEVIEW nm;
    memset(&nm, 0, sizeof nm);
    nm.action = action;
    tv_item_of(old, &nm.itemOld);
    tv_item_of(nw, &nm.itemNew);
    nm.ptDrag.x = XPOS(pt); nm.ptDrag.y = YPOS(pt);
    return w32_notify(h, code, &nm, sizeof nm);
}

static void tv_ensure(HWND h, TV *t, TVN *n)
{
    for (TVN *p = n->parent; p; p = p->parent) p->state |= TVIS_EXPANDED | TVIS_EXPANDEDONCE;
    int r = tv_row(t, n), rows = client_h(h) / t->itemh;
    if (rows < 1) rows = 1;
    if (r < 0) t->firstvis = n;
    else if (r >= rows) { TVN *k = n; for (int i = 1; i < rows && tv_prev_visible(k); i++) k = tv_prev_visible(k); t->firstvis = k; }
}

/* the caret (the selected item) moves to n: TVN_SELCHANGING (which may refuse) and TVN_SELCHANGED */
static int tv_select(HWND h, TV *t, TVN *n, UINT action)
{
    TVN *old = t->caret;
    if (old == n) { if (n) tv_ensure(h, t, n); return 1; }
    if (tv_notify(h, TVN_SELCHANGING, action, old, n, 0)) return 0;
    if (!(t = tv_of(h))) return 0;
    if (old) old->state &= ~TVIS_SELECTED;
    t->caret = n;
    if (n) { n->state |= TVIS_SELECTED; tv_ensure(h, t, n); }
    tv_notify(h, TVN_SELCHANGED, action, old, n, 0);
    return 1;
}

/* expands or collapses n; notify: TVN_ITEMEXPANDING (which may refuse) and TVN_ITEMEXPANDED */
static int tv_expand(HWND h, TV *t, TVN *n, UINT code, int notify)
{
    UINT act = code & 3;
    if (act == 3) act = (n->state & TVIS_EXPANDED) ? 1 : 2;              /* TVE_TOGGLE */
    if (act != 1 && act != 2) return 0;
    if (act == 2 && !tv_has_children(n)) return 0;
    if (!(n->state & TVIS_EXPANDEDONCE) && act == 2) notify = 1;        /* the first expanding is told also when asked by message */
    if (notify && tv_notify(h, TVN_ITEMEXPANDING, act, NULL, n, 0)) return 0;
    if (!tv_of(h)) return 0;
    if (act == 2) n->state |= TVIS_EXPANDED | TVIS_EXPANDEDONCE; else n->state &= ~TVIS_EXPANDED;
    if (act == 1 && t->caret) {                                         /* a hidden caret moves to the collapsed item */
        TVN *p = t->caret->parent;
        while (p && p != n) p = p->parent;
        if (p == n) tv_select(h, t, n, 0);
    }
    if ((code & 0x8000) && act == 1) n->state &= ~TVIS_EXPANDEDONCE;    /* TVE_COLLAPSERESET */
    if (notify) tv_notify(h, TVN_ITEMEXPANDED, act, NULL, n, 0);
    return 1;
}

static void tv_setitem(TVN *n, const TVITEM *p)
{
    if ((p->mask & TVIF_TEXT) && p->pszText) { free(n->text); n->text = dup(p->pszText); n->cb = TEXTCALLBACK(p->pszText); }
    if (p->mask & TVIF_IMAGE) n->image = p->iImage;
    if (p->mask & TVIF_SELECTEDIMAGE) n->selimage = p->iSelectedImage;
    if (p->mask & TVIF_CHILDREN) n->children = p->cChildren;
    if (p->mask & TVIF_PARAM) n->param = p->lParam;
    if (p->mask & TVIF_STATE) n->state = (n->state & ~p->stateMask) | (p->state & p->stateMask);
}

static void tv_link(TV *t, TVN *n, TVN *parent, TVN *after)   /* after NULL: first */
{
    TVN **head = parent ? &parent->child : &t->first;
    n->parent = parent;
    n->prev = after;
    n->next = after ? after->next : *head;
    if (n->next) n->next->prev = n;
    if (after) after->next = n; else *head = n;
}

static void tv_unlink(TV *t, TVN *n)
{
    if (n->prev) n->prev->next = n->next; else if (n->parent) n->parent->child = n->next; else t->first = n->next;
    if (n->next) n->next->prev = n->prev;
    n->prev = n->next = NULL;
}

static HANDLE tv_insert(HWND h, TV *t, const TVINSERTSTRUCT *is)
{
    uint32_t hp = (uint32_t)(uintptr_t)is->hParent, ha = (uint32_t)(uintptr_t)is->hInsertAfter;
    TVN *parent = hp == 0 || hp == TVI_ROOT ? NULL : tv_node(h, is->hParent);
    if (hp && hp != TVI_ROOT && !parent) return NULL;
    TVN *first = parent ? parent->child : t->first, *after = NULL;
    if (ha == TVI_FIRST) after = NULL;
    else if (ha == TVI_LAST || ha == 0) { after = first; while (after && after->next) after = after->next; }
    else if (ha == TVI_SORT) {
        const char *s = (is->item.mask & TVIF_TEXT) && is->item.pszText && !TEXTCALLBACK(is->item.pszText) ? is->item.pszText : "";
        for (TVN *k = first; k && strcasecmp(k->text, s) <= 0; k = k->next) after = k;
    } else {
        after = tv_node(h, is->hInsertAfter);
        if (!after || after->parent != parent) { after = first; while (after && after->next) after = after->next; }
    }
    TVN *n = calloc(1, sizeof *n);
    n->tree = h; n->text = strdup(""); n->children = -3;
    n->self = w32_handle_new(H_TVITEM, n);
    TVITEM it = is->item;
    it.mask &= ~TVIF_STATE;
    tv_setitem(n, &it);
    if (is->item.mask & TVIF_STATE) n->state = is->item.state & is->item.stateMask & ~TVIS_SELECTED;
    tv_link(t, n, parent, after);
    t->count++;
    return n->self;
}

static void tv_delete(HWND h, TV *t, TVN *n)
{
    while (n->child) tv_delete(h, t, n->child);
    tv_notify(h, TVN_DELETEITEM, 0, n, NULL, 0);
    if (!(t = tv_of(h))) return;
    if (t->caret == n) t->caret = NULL;
    if (t->drop == n) t->drop = NULL;
    if (t->firstvis == n) t->firstvis = n->prev ? n->prev : n->next ? n->next : n->parent;
    if (t->pressed == n) t->pressed = NULL;
    tv_unlink(t, n);
    t->count--;
    w32_handle_free(n->self);
    free(n->text); free(n);
}

static void tv_sort(HWND h, TV *t, TVN *parent, int recurse, int (*cmp)(LPARAM, LPARAM, LPARAM), LPARAM arg)
{
    TVN **head = parent ? &parent->child : &t->first;
    for (TVN *n = *head ? (*head)->next : NULL; n; ) {                  /* insertion sort of the sibling list */
        TVN *next = n->next, *k = n->prev;
        while (k && (cmp ? cmp(k->param, n->param, arg) > 0 : strcasecmp(k->text, n->text) > 0)) k = k->prev;
        if (k != n->prev) { tv_unlink(t, n); tv_link(t, n, parent, k); }
        n = next;
    }
    if (recurse) for (TVN *n = *head; n; n = n->next) if (n->child) tv_sort(h, t, n, 1, cmp, arg);
}

static void tv_endedit(HWND h, int cancel)
{
    TV *t = tv_of(h);
    if (!t || !t->edit) return;
    HWND e = t->edit;
    TVN *n = t->editing;
    t->edit = NULL; t->editing = NULL;
    w32_label_edit_done(e);
    char *s = w32_get_text(e);
    if (n) {
        NMTVDISPINFO nm;
        memset(&nm, 0, sizeof nm);
        nm.item.mask = TVIF_TEXT | TVIF_HANDLE | TVIF_PARAM; nm.item.hItem = n->self; nm.item.lParam = n->param;
        nm.item.pszText = cancel ? NULL : s; nm.item.cchTextMax = (int)strlen(s) + 1;
        if (w32_notify(h, TVN_ENDLABELEDIT, &nm, sizeof nm) && !cancel && tv_node(h, nm.item.hItem)) { free(n->text); n->text = strdup(s); n->cb = 0; }
    }
    free(s);
    DestroyWindow(e);
    SetFocus(h);
}

static HWND tv_editlabel(HWND h, TV *t, TVN *n)
{
    if (t->edit) tv_endedit(h, 0);
    if (!n || !(t = tv_of(h))) return NULL;
    char buf[1024];
    tv_text(h, n, buf, sizeof buf);
    NMTVDISPINFO nm;
    memset(&nm, 0, sizeof nm);
    nm.item.mask = TVIF_TEXT | TVIF_HANDLE | TVIF_PARAM | TVIF_STATE; nm.item.hItem = n->self; nm.item.pszText = buf;
    nm.item.cchTextMax = sizeof buf; nm.item.lParam = n->param; nm.item.state = n->state;
    if (w32_notify(h, TVN_BEGINLABELEDIT, &nm, sizeof nm) || !tv_node(h, n->self) || !(t = tv_of(h))) return NULL;
    tv_ensure(h, t, n);
    RECT r = { tv_level(n) * t->indent + t->indent, tv_row(t, n) * t->itemh, client_w(h), tv_row(t, n) * t->itemh + t->itemh };
    t->editing = n;
    t->edit = label_edit(h, buf, r, tv_endedit);
    return t->edit;
}

/* where x lies on a row of node n: TVHT_ONITEMINDENT 8, ONITEMBUTTON 0x10, ONITEMICON 2, ONITEMLABEL 4, ONITEMRIGHT 0x20 */
static UINT tv_part(HWND h, TV *t, TVN *n, int x)
{
    int root = (style_of(h) & 4) ? 1 : 0;                                /* TVS_LINESATROOT */
    int button = (tv_level(n) + root - 1) * t->indent, icon = (tv_level(n) + root) * t->indent;
    int label = icon + (t->il[0] ? 16 : 0), right = label + (int)strlen(n->text) * CHAR_W + 4;
    if (x < button || (x < icon && !(root || n->parent))) return 8;
    if (x < icon) return tv_has_children(n) ? 0x10 : 8;
    if (x < label) return 2;
    return x < right ? 4 : 0x20;
}

LRESULT w32_treeview_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    TV *t = state(h, sizeof(TV));
    if (!t) return 0;
    if (!t->indent) { t->indent = 19; t->itemh = ROW_H; t->bk = t->fg = t->line = 0xFFFFFFFF; }
    TVN *n;
    switch (msg) {
    case 0x1100: { TVINSERTSTRUCT *is = w32_ptr(lp); return is ? PTR2LP(tv_insert(h, t, is)) : 0; }   /* TVM_INSERTITEMA */
    case 0x1101: {                                                      /* TVM_DELETEITEM */
        uint32_t v = (uint32_t)lp;
        if (v == 0 || v == TVI_ROOT) { while ((t = tv_of(h)) && t->first) tv_delete(h, t, t->first); if (t) t->firstvis = NULL; return 1; }
        if (!(n = tv_node(h, LP2PTR(lp)))) return 0;
        tv_delete(h, t, n);
        return 1;
    }
    case 0x1102: return (n = tv_node(h, LP2PTR(lp))) ? tv_expand(h, t, n, (UINT)wp, 0) : 0;   /* TVM_EXPAND */
    case 0x1104: {                                                      /* TVM_GETITEMRECT: the item's handle in the RECT's first 8 bytes */
        RECT *r = w32_ptr(lp);
        if (!r || !(n = tv_node(h, *(HANDLE *)r)) || !tv_visible(n)) return 0;
        int row = tv_row(t, n);
        r->top = row * t->itemh; r->bottom = r->top + t->itemh; r->left = 0; r->right = client_w(h);
        if (wp) { r->left = (tv_level(n) + ((style_of(h) & 4) ? 1 : 0)) * t->indent + (t->il[0] ? 16 : 0); r->right = r->left + (int)strlen(n->text) * CHAR_W + 4; }
        return 1;
    }
    case 0x1105: return t->count;                                       /* TVM_GETCOUNT */
    case 0x1106: return t->indent;                                      /* TVM_GETINDENT */
    case 0x1107: t->indent = wp < 4 ? 4 : (int)wp; return 1;            /* TVM_SETINDENT */
    case 0x1108: return wp < 3 ? PTR2LP(t->il[wp]) : 0;                 /* TVM_GETIMAGELIST */
    case 0x1109: { if (wp > 2) return 0; HANDLE o = t->il[wp]; t->il[wp] = LP2PTR(lp); return PTR2LP(o); }   /* TVM_SETIMAGELIST */
    case 0x110A: {                                                      /* TVM_GETNEXTITEM */
        n = tv_node(h, LP2PTR(lp));
        switch (wp) {
        case 0: return PTR2LP(tv_h(t->first));                          /* TVGN_ROOT */
        case 1: return n ? PTR2LP(tv_h(n->next)) : 0;                   /* TVGN_NEXT */
        case 2: return n ? PTR2LP(tv_h(n->prev)) : 0;                   /* TVGN_PREVIOUS */
        case 3: return n ? PTR2LP(tv_h(n->parent)) : 0;                 /* TVGN_PARENT */
        case 4: return PTR2LP(tv_h(n ? n->child : lp ? NULL : t->first));   /* TVGN_CHILD */
        case 5: return PTR2LP(tv_h(t->firstvis ? t->firstvis : t->first));  /* TVGN_FIRSTVISIBLE */
        case 6: return n && tv_visible(n) ? PTR2LP(tv_h(tv_next_visible(n))) : 0;   /* TVGN_NEXTVISIBLE */
        case 7: return n && tv_visible(n) ? PTR2LP(tv_h(tv_prev_visible(n))) : 0;   /* TVGN_PREVIOUSVISIBLE */
        case 8: return PTR2LP(tv_h(t->drop));                           /* TVGN_DROPHILITE */
        case 9: return PTR2LP(tv_h(t->caret));                          /* TVGN_CARET */
        case 10: {                                                      /* TVGN_LASTVISIBLE */
            TVN *k = t->first;
            while (k && k->next) k = k->next;
            return PTR2LP(tv_h(k ? tv_last_visible_in(k) : NULL));
        }
        }
        return 0;
    }
    case 0x110B: {                                                      /* TVM_SELECTITEM */
        n = tv_node(h, LP2PTR(lp));
        if (lp && !n) return 0;
        if (wp == 9) return tv_select(h, t, n, 0);                      /* TVGN_CARET */
        if (wp == 8) { if (t->drop) t->drop->state &= ~TVIS_DROPHILITED; t->drop = n; if (n) n->state |= TVIS_DROPHILITED; return 1; }
        if (wp == 5) { if (n) t->firstvis = n; return n != NULL; }
        return 0;
    }
    case 0x110C: {                                                      /* TVM_GETITEMA */
        TVITEM *p = w32_ptr(lp);
        if (!p || !(n = tv_node(h, p->hItem))) return 0;
        if (p->mask & TVIF_TEXT) tv_text(h, n, p->pszText, p->cchTextMax);
        if (p->mask & TVIF_IMAGE) p->iImage = n->image;
        if (p->mask & TVIF_SELECTEDIMAGE) p->iSelectedImage = n->selimage;
        if (p->mask & TVIF_CHILDREN) p->cChildren = n->children == -3 ? n->child != NULL : n->children;
        if (p->mask & TVIF_PARAM) p->lParam = n->param;
        if (p->mask & TVIF_STATE) p->state = n->state & p->stateMask;
        return 1;
    }
    case 0x110D: {                                                      /* TVM_SETITEMA */
        TVITEM *p = w32_ptr(lp);
        if (!p || !(n = tv_node(h, p->hItem))) return 0;
        TVITEM q = *p;
        if ((q.mask & TVIF_STATE) && (q.stateMask & TVIS_SELECTED)) {   /* the caret is one item */
            if (q.state & TVIS_SELECTED) { if (t->caret && t->caret != n) t->caret->state &= ~TVIS_SELECTED; t->caret = n; }
            else if (t->caret == n) t->caret = NULL;
        }
        tv_setitem(n, &q);
        return 1;
    }
    case 0x110E: return PTR2LP(tv_editlabel(h, t, tv_node(h, LP2PTR(lp))));   /* TVM_EDITLABELA */
    case 0x110F: return PTR2LP(t->edit);                                /* TVM_GETEDITCONTROL */
    case 0x1110: { int r = client_h(h) / t->itemh; return r < 1 ? 1 : r; }   /* TVM_GETVISIBLECOUNT */
    case 0x1111: {                                                      /* TVM_HITTEST */
        TVHITTESTINFO *p = w32_ptr(lp);
        if (!p) return 0;
        n = p->pt.y >= 0 && p->pt.y < client_h(h) ? tv_at_row(t, p->pt.y / t->itemh) : NULL;
        p->hItem = tv_h(n);
        p->flags = n ? tv_part(h, t, n, p->pt.x) : p->pt.y < 0 ? 0x100 : p->pt.y >= client_h(h) ? 0x200 : 1;   /* TVHT_ABOVE, BELOW, NOWHERE */
        return PTR2LP(p->hItem);
    }
    case 0x1112: return PTR2LP(ImageList_Create(16, 16, 0, 1, 1));       /* TVM_CREATEDRAGIMAGE */
    case 0x1113: {                                                      /* TVM_SORTCHILDREN */
        uint32_t v = (uint32_t)lp;
        n = v && v != TVI_ROOT ? tv_node(h, LP2PTR(lp)) : NULL;
        if (v && v != TVI_ROOT && !n) return 0;
        tv_sort(h, t, n, wp != 0, NULL, 0);
        return 1;
    }
    case 0x1114:                                                        /* TVM_ENSUREVISIBLE */
        if (!(n = tv_node(h, LP2PTR(lp)))) return 0;
        tv_ensure(h, t, n);
        return 1;
    case 0x1115: {                                                      /* TVM_SORTCHILDRENCB */
        TVSORTCB *p = w32_ptr(lp);
        if (!p || !p->lpfnCompare) return 0;
        uint32_t v = (uint32_t)(uintptr_t)p->hParent;
        n = v && v != TVI_ROOT ? tv_node(h, p->hParent) : NULL;
        tv_sort(h, t, n, wp != 0, (int (*)(LPARAM, LPARAM, LPARAM))p->lpfnCompare, p->lParam);
        return 1;
    }
    case 0x1116: tv_endedit(h, wp != 0); return 1;                      /* TVM_ENDEDITLABELNOW */
    case 0x1117: { char *s = w32_ptr(lp); if (s) *s = 0; return 0; }    /* TVM_GETISEARCHSTRINGA */
    case 0x111B: { int o = t->itemh; if ((int)wp > 0) t->itemh = (int)wp; else if ((int)wp == -1) t->itemh = ROW_H; return o; }   /* TVM_SETITEMHEIGHT */
    case 0x111C: return t->itemh;                                       /* TVM_GETITEMHEIGHT */
    case 0x111D: { COLORREF o = t->bk; t->bk = (COLORREF)lp; return (LRESULT)o; }   /* TVM_SETBKCOLOR */
    case 0x111E: { COLORREF o = t->fg; t->fg = (COLORREF)lp; return (LRESULT)o; }   /* TVM_SETTEXTCOLOR */
    case 0x111F: return (LRESULT)t->bk;
    case 0x1120: return (LRESULT)t->fg;
    case 0x1127: return (n = tv_node(h, LP2PTR(wp))) ? (LRESULT)(n->state & (UINT)lp) : 0;   /* TVM_GETITEMSTATE */
    case 0x1128: { COLORREF o = t->line; t->line = (COLORREF)lp; return (LRESULT)o; }   /* TVM_SETLINECOLOR */
    case 0x1129: return (LRESULT)t->line;
    case 0x87: return 0x01 | 0x80;                                      /* WM_GETDLGCODE */
    case 0x201: case 0x204: {                                           /* WM_LBUTTONDOWN, WM_RBUTTONDOWN */
        SetFocus(h);
        if (t->edit) tv_endedit(h, 0);
        if (!(t = tv_of(h))) return 0;
        n = YPOS(lp) >= 0 ? tv_at_row(t, YPOS(lp) / t->itemh) : NULL;
        t->pressed = n; t->down = lp; t->dragged = 0; t->rdown = msg == 0x204;
        if (!n) return 0;
        if (msg == 0x201 && tv_part(h, t, n, XPOS(lp)) == 0x10) { tv_expand(h, t, n, 3, 1); t->pressed = NULL; return 0; }
        if (msg == 0x201) tv_select(h, t, n, 1);                        /* TVC_BYMOUSE */
        return 0;
    }
    case 0x200:                                                         /* WM_MOUSEMOVE: dragging an item */
        if ((wp & 3) && t->pressed && !t->dragged && moved_far(lp, t->down)) {
            t->dragged = 1;
            tv_notify(h, t->rdown ? TVN_BEGINRDRAG : TVN_BEGINDRAG, 0, NULL, t->pressed, t->down);
        }
        return 0;
    case 0x202: case 0x205: {                                           /* WM_LBUTTONUP, WM_RBUTTONUP */
        int clicked = !t->dragged && (msg == 0x205) == t->rdown;
        t->pressed = NULL; t->dragged = 0;
        if (clicked && !w32_notify(h, msg == 0x202 ? NM_CLICK : NM_RCLICK, &(NMHDR){ 0 }, sizeof(NMHDR)) && msg == 0x205)
            DefWindowProcA(h, msg, wp, lp);                             /* WM_CONTEXTMENU */
        return 0;
    }
    case 0x203:                                                         /* WM_LBUTTONDBLCLK */
        n = YPOS(lp) >= 0 ? tv_at_row(t, YPOS(lp) / t->itemh) : NULL;
        if (!w32_notify(h, NM_DBLCLK, &(NMHDR){ 0 }, sizeof(NMHDR)) && n && (t = tv_of(h)) && tv_node(h, n->self)) tv_expand(h, t, n, 3, 1);
        return 0;
    case 0x206: w32_notify(h, NM_RDBLCLK, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case 0x100: {                                                       /* WM_KEYDOWN */
        NMKEYDOWN kd;
        memset(&kd, 0, sizeof kd);
        kd.wVKey = (WORD)wp;
        w32_notify(h, TVN_KEYDOWN, &kd, sizeof kd);
        if (!(t = tv_of(h)) || !t->first) return 0;
        n = t->caret;
        TVN *to = NULL;
        switch (wp) {
        case 0x26: to = n ? tv_prev_visible(n) : t->first; break;       /* VK_UP */
        case 0x28: to = n ? tv_next_visible(n) : t->first; break;       /* VK_DOWN */
        case 0x24: to = t->first; break;                                /* VK_HOME */
        case 0x23: { TVN *k = t->first; while (k->next) k = k->next; to = tv_last_visible_in(k); break; }   /* VK_END */
        case 0x27:                                                      /* VK_RIGHT: expand, or to the first child */
            if (!n) return 0;
            if (tv_has_children(n) && !(n->state & TVIS_EXPANDED)) { tv_expand(h, t, n, 2, 1); return 0; }
            to = n->child; break;
        case 0x25:                                                      /* VK_LEFT: collapse, or to the parent */
            if (!n) return 0;
            if (n->state & TVIS_EXPANDED) { tv_expand(h, t, n, 1, 1); return 0; }
            to = n->parent; break;
        case 0x71: if ((style_of(h) & 8) && n) tv_editlabel(h, t, n); return 0;   /* F2, TVS_EDITLABELS */
        case 13: w32_notify(h, NM_RETURN, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
        default: return 0;
        }
        if (to) tv_select(h, t, to, 2);                                 /* TVC_BYKEYBOARD */
        return 0;
    }
    case WM_SETFOCUS: w32_notify(h, NM_SETFOCUS, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case WM_KILLFOCUS: w32_notify(h, NM_KILLFOCUS, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case WM_NCDESTROY:
        while ((t = tv_of(h)) && t->first) tv_delete(h, t, t->first);
        if (t) { free(t); w32_set_ctl(h, NULL); }
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ======================= tab control ======================= */
typedef struct { UINT mask; DWORD dwState, dwStateMask; char *pszText; int cchTextMax, iImage; LPARAM lParam; } TCITEM;
typedef struct { POINT pt; UINT flags; } TCHITTESTINFO;
typedef struct { char *text; int image; LPARAM param; DWORD state; } TCI;
typedef struct { TCI *items; int n, cap, cur, focus, padx, pady, fixw, fixh, minw, pressed; HANDLE il, tips; DWORD ex; } TAB;
enum { TCIF_TEXT = 1, TCIF_IMAGE = 2, TCIF_PARAM = 8, TCIF_STATE = 0x10 };
enum { TCN_KEYDOWN = -550, TCN_SELCHANGE = -551, TCN_SELCHANGING = -552 };

static TAB *tab_of(HWND h) { return w32_ctl(h); }
static int tab_h(TAB *b) { return b->fixh ? b->fixh : 16 + 2 * b->pady; }
static int tab_w(HWND h, TAB *b, int i)
{
    if ((style_of(h) & 0x400) && b->fixw) return b->fixw;                 /* TCS_FIXEDWIDTH */
    int w = 2 * b->padx + (int)strlen(b->items[i].text) * CHAR_W + (b->il && b->items[i].image >= 0 ? 16 + b->padx : 0);
    if (b->fixw && (style_of(h) & 0x400)) w = b->fixw;
    return w < b->minw ? b->minw : w;
}

static void tab_rect(HWND h, TAB *b, int i, RECT *r)
{
    int x = 2;
    for (int k = 0; k < i; k++) x += tab_w(h, b, k);
    r->left = x; r->right = x + tab_w(h, b, i); r->top = 2; r->bottom = 2 + tab_h(b);
}

static int tab_at(HWND h, TAB *b, int x, int y)
{
    for (int k = 0; k < b->n; k++) { RECT r; tab_rect(h, b, k, &r); if (x >= r.left && x < r.right && y >= r.top && y < r.bottom) return k; }
    return -1;
}

/* the user selects tab k: TCN_SELCHANGING (which may refuse), TCN_SELCHANGE */
static void tab_pick(HWND h, TAB *b, int k)
{
    if (k < 0 || k >= b->n || k == b->cur) return;
    if (w32_notify(h, TCN_SELCHANGING, &(NMHDR){ 0 }, sizeof(NMHDR))) return;
    if (!(b = tab_of(h)) || k >= b->n) return;
    b->cur = b->focus = k;
    w32_notify(h, TCN_SELCHANGE, &(NMHDR){ 0 }, sizeof(NMHDR));
}

LRESULT w32_tab_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    TAB *b = state(h, sizeof(TAB));
    if (!b) return 0;
    if (!b->padx) { b->padx = 6; b->pady = 3; b->cur = -1; b->focus = -1; b->minw = -1; b->pressed = -1; }
    int i = (int)wp;
    switch (msg) {
    case 0x1302: return PTR2LP(b->il);                                  /* TCM_GETIMAGELIST */
    case 0x1303: { HANDLE o = b->il; b->il = LP2PTR(lp); return PTR2LP(o); }   /* TCM_SETIMAGELIST */
    case 0x1304: return b->n;                                           /* TCM_GETITEMCOUNT */
    case 0x1305: case 0x1306: {                                         /* TCM_GETITEMA, TCM_SETITEMA */
        TCITEM *p = w32_ptr(lp);
        if (!p || i < 0 || i >= b->n) return 0;
        TCI *it = &b->items[i];
        if (msg == 0x1305) {
            if (p->mask & TCIF_TEXT) copy_out(p->pszText, p->cchTextMax, it->text);
            if (p->mask & TCIF_IMAGE) p->iImage = it->image;
            if (p->mask & TCIF_PARAM) p->lParam = it->param;
            if (p->mask & TCIF_STATE) p->dwState = it->state & p->dwStateMask;
            return 1;
        }
        if ((p->mask & TCIF_TEXT) && p->pszText) { free(it->text); it->text = dup(p->pszText); }
        if (p->mask & TCIF_IMAGE) it->image = p->iImage;
        if (p->mask & TCIF_PARAM) it->param = p->lParam;
        if (p->mask & TCIF_STATE) it->state = (it->state & ~p->dwStateMask) | (p->dwState & p->dwStateMask);
        return 1;
    }
    case 0x1307: {                                                      /* TCM_INSERTITEMA */
        TCITEM *p = w32_ptr(lp);
        if (!p || i < 0) return -1;
        if (b->n == b->cap) { b->cap = b->cap ? b->cap * 2 : 8; b->items = realloc(b->items, b->cap * sizeof(TCI)); }
        if (i > b->n) i = b->n;
        memmove(&b->items[i + 1], &b->items[i], (b->n - i) * sizeof(TCI));
        TCI *it = &b->items[i];
        memset(it, 0, sizeof *it);
        it->image = -1;
        it->text = dup((p->mask & TCIF_TEXT) ? p->pszText : "");
        if (p->mask & TCIF_IMAGE) it->image = p->iImage;
        if (p->mask & TCIF_PARAM) it->param = p->lParam;
        b->n++;
        if (b->cur >= i) b->cur++;
        if (b->focus >= i) b->focus++;
        if (b->n == 1) b->cur = b->focus = 0;                            /* the first tab is the selected one */
        return i;
    }
    case 0x1308:                                                        /* TCM_DELETEITEM */
        if (i < 0 || i >= b->n) return 0;
        free(b->items[i].text);
        memmove(&b->items[i], &b->items[i + 1], (b->n - i - 1) * sizeof(TCI));
        b->n--;
        if (b->cur == i) b->cur = -1; else if (b->cur > i) b->cur--;
        if (b->focus == i) b->focus = -1; else if (b->focus > i) b->focus--;
        return 1;
    case 0x1309:                                                        /* TCM_DELETEALLITEMS */
        for (int k = 0; k < b->n; k++) free(b->items[k].text);
        b->n = 0; b->cur = b->focus = -1;
        return 1;
    case 0x130A: {                                                      /* TCM_GETITEMRECT */
        RECT *r = w32_ptr(lp);
        if (!r || i < 0 || i >= b->n) return 0;
        tab_rect(h, b, i, r);
        return 1;
    }
    case 0x130B: return b->cur;                                         /* TCM_GETCURSEL */
    case 0x130C: {                                                      /* TCM_SETCURSEL: no notification */
        int o = b->cur;
        if (i < 0 || i >= b->n) return -1;
        b->cur = b->focus = i;
        return o;
    }
    case 0x130D: {                                                      /* TCM_HITTEST */
        TCHITTESTINFO *p = w32_ptr(lp);
        if (!p) return -1;
        int k = tab_at(h, b, p->pt.x, p->pt.y);
        p->flags = k < 0 ? 1 : 6;                                       /* TCHT_NOWHERE, TCHT_ONITEM */
        return k;
    }
    case 0x130E: return 1;                                              /* TCM_SETITEMEXTRA */
    case 0x1328: {                                                      /* TCM_ADJUSTRECT */
        RECT *r = w32_ptr(lp);
        if (!r) return 0;
        int d = wp ? -1 : 1;
        r->left += 4 * d; r->right -= 4 * d; r->top += (tab_h(b) + 4) * d; r->bottom -= 4 * d;
        return 0;
    }
    case 0x1329: { int o = MAKELONG(b->fixw ? b->fixw : 96, tab_h(b)); b->fixw = LOWORD(lp); b->fixh = HIWORD(lp); return o; }   /* TCM_SETITEMSIZE */
    case 0x132A: return 0;                                              /* TCM_REMOVEIMAGE */
    case 0x132B: b->padx = LOWORD(lp); b->pady = HIWORD(lp); return 0;  /* TCM_SETPADDING */
    case 0x132C: {                                                      /* TCM_GETROWCOUNT */
        if (!(style_of(h) & 0x200) || !b->n) return 1;                  /* TCS_MULTILINE */
        int rows = 1, x = 2, w = client_w(h);
        for (int k = 0; k < b->n; k++) { int tw = tab_w(h, b, k); if (x + tw > w && x > 2) { rows++; x = 2; } x += tw; }
        return rows;
    }
    case 0x132D: return PTR2LP(b->tips);                                /* TCM_GETTOOLTIPS */
    case 0x132E: b->tips = LP2PTR(wp); return 0;                        /* TCM_SETTOOLTIPS */
    case 0x132F: return b->focus;                                       /* TCM_GETCURFOCUS */
    case 0x1330:                                                        /* TCM_SETCURFOCUS: outside button mode it selects */
        if (style_of(h) & 0x100) { b->focus = i; return 0; }            /* TCS_BUTTONS */
        tab_pick(h, b, i);
        return 0;
    case 0x1331: { int o = b->minw; b->minw = (int)lp; return o; }      /* TCM_SETMINTABWIDTH */
    case 0x1332: for (int k = 0; k < b->n; k++) b->items[k].state &= ~1u; return 0;   /* TCM_DESELECTALL */
    case 0x1333:                                                        /* TCM_HIGHLIGHTITEM */
        if (i < 0 || i >= b->n) return 0;
        if (LOWORD(lp)) b->items[i].state |= 2; else b->items[i].state &= ~2u;
        return 1;
    case 0x1334: { DWORD o = b->ex; b->ex = wp ? (b->ex & ~wp) | ((DWORD)lp & wp) : (DWORD)lp; return (LRESULT)o; }   /* TCM_SETEXTENDEDSTYLE */
    case 0x1335: return (LRESULT)b->ex;
    case 0x87: return 0x01;                                             /* WM_GETDLGCODE */
    case 0x201: case 0x204:                                             /* WM_LBUTTONDOWN, WM_RBUTTONDOWN */
        b->pressed = tab_at(h, b, XPOS(lp), YPOS(lp));
        if (msg == 0x201 && !(style_of(h) & 0x10000)) SetFocus(h);      /* not TCS_FOCUSNEVER */
        if (msg == 0x201) tab_pick(h, b, b->pressed);
        return 0;
    case 0x202: case 0x205:                                             /* WM_LBUTTONUP, WM_RBUTTONUP */
        if (b->pressed >= 0) { b->pressed = -1; if (w32_notify(h, msg == 0x202 ? NM_CLICK : NM_RCLICK, &(NMHDR){ 0 }, sizeof(NMHDR)) || msg == 0x202) return 0; }
        if (msg == 0x205) DefWindowProcA(h, msg, wp, lp);               /* WM_CONTEXTMENU */
        return 0;
    case 0x203: w32_notify(h, NM_DBLCLK, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case 0x100: {                                                       /* WM_KEYDOWN */
        NMKEYDOWN kd;
        memset(&kd, 0, sizeof kd);
        kd.wVKey = (WORD)wp;
        w32_notify(h, TCN_KEYDOWN, &kd, sizeof kd);
        if (!(b = tab_of(h))) return 0;
        if (wp == 0x25 || wp == 0x26) tab_pick(h, b, b->cur - 1);
        else if (wp == 0x27 || wp == 0x28) tab_pick(h, b, b->cur + 1);
        else if (wp == 0x24) tab_pick(h, b, 0);
        else if (wp == 0x23) tab_pick(h, b, b->n - 1);
        return 0;
    }
    case WM_SETFOCUS: w32_notify(h, NM_SETFOCUS, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case WM_KILLFOCUS: w32_notify(h, NM_KILLFOCUS, &(NMHDR){ 0 }, sizeof(NMHDR)); return 0;
    case WM_NCDESTROY:
        for (int k = 0; k < b->n; k++) free(b->items[k].text);
        free(b->items); free(b); w32_set_ctl(h, NULL);
        return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}
