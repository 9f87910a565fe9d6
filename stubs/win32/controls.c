/* Stand-in for user32's predefined control classes BUTTON, STATIC, EDIT, LISTBOX, COMBOBOX and SCROLLBAR
   (and the scroll bar functions): each keeps the state that its messages set and read back and tells its
   parent what a user's input did (WM_COMMAND with BN_/EN_/LBN_/CBN_ codes, WM_HSCROLL/WM_VSCROLL), as
   Windows does. Nothing is drawn. Also the helpers that every control file shares: the address behind a
   32-bit message parameter, and the notifications to the parent. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <ctype.h>
#include <sys/mman.h>

#define LP2PTR(l) ((void *)(uintptr_t)(uint32_t)(l))
#define PTR2LP(p) ((LPARAM)(uint32_t)(uintptr_t)(p))
#define LOWORD(l) ((WORD)((DWORD)(l) & 0xFFFF))
#define HIWORD(l) ((WORD)((DWORD)(l) >> 16))
#define MAKELONG(a, b) ((LONG)(((DWORD)(a) & 0xFFFF) | ((DWORD)(b) << 16)))
#define XPOS(l) ((int)(short)LOWORD(l))
#define YPOS(l) ((int)(short)HIWORD(l))

LRESULT DefWindowProcA(HWND, UINT, WPARAM, LPARAM);
LRESULT SendMessageA(HWND, UINT, WPARAM, LPARAM);
HWND GetParent(HWND);
int GetDlgCtrlID(HWND);
LONG GetWindowLongA(HWND, int);
LONG SetWindowLongA(HWND, int, LONG);
HWND SetFocus(HWND);
HWND GetFocus(void);
HWND SetCapture(HWND);
HWND GetCapture(void);
int GetClassNameA(HWND, char *, int);
BOOL ReleaseCapture(void);
BOOL GetClientRect(HWND, RECT *);
HWND GetWindow(HWND, UINT);
BOOL SetWindowTextA(HWND, const char *);
int GetWindowTextA(HWND, char *, int);
BOOL EnableWindow(HWND, BOOL);
BOOL ShowWindow(HWND, int);
BOOL IsWindow(HWND);

/* ---- the address behind a 32-bit parameter ----
   Callers pass the address of a structure or string cast to a 32-bit integer. Its upper half is found
   again from the writable mappings of the process: the live part of the calling thread's stack first (a
   message is sent on the caller's thread), then a VulcanRT memory block (the same low half can be mapped
   in the C heap and in a thread's arena at once), then the calling thread's malloc arena, then low memory (blocks the stand-in or the library keep below
   4 GB), then the C heap, then any other. */
typedef struct { uintptr_t lo, hi; int rank; } REGION;

static int mapped(uintptr_t a) { return msync((void *)(a & ~(uintptr_t)4095), 1, MS_ASYNC) == 0; }

static int read_regions(REGION *r, int max)
{
    FILE *f = fopen("/proc/self/maps", "r");
    if (!f) return 0;
    char line[512];
    int n = 0;
    while (n < max && fgets(line, sizeof line, f)) {
        unsigned long long a, b;
        char perm[8] = "";
        if (sscanf(line, "%llx-%llx %7s", &a, &b, perm) != 3 || perm[0] != 'r' || perm[1] != 'w') continue;
        r[n].lo = a; r[n].hi = b;
        r[n].rank = b <= 0x100000000ull ? 0 : strstr(line, "[heap]") ? 1 : 2;
        n++;
    }
    fclose(f);
    return n;
}

static uintptr_t in_regions(const REGION *r, int n, uint32_t lo, uintptr_t near)
{
    for (int i = 0; i < n; i++)       /* first a block of VulcanRT's MemAlloc: its header ("BMEM", cargo, group, size) before it */
        for (uintptr_t hi = r[i].lo >> 32; hi <= (r[i].hi - 1) >> 32; hi++) {
            uintptr_t a = hi << 32 | lo;
            const uint32_t *h = (const uint32_t *)(a - 16);
            if (a >= r[i].lo + 16 && a < r[i].hi && mapped(a - 16) && mapped(a) && h[0] == 0x4D454D42u && a + h[3] <= r[i].hi) return a;
        }
    for (int i = 0; i < n; i++)       /* then one in the mapping of the calling thread's malloc arena (near: a block it takes) */
        for (uintptr_t hi = r[i].lo >> 32; near >= r[i].lo && near < r[i].hi && hi <= (r[i].hi - 1) >> 32; hi++) {
            uintptr_t a = hi << 32 | lo;
            if (a >= r[i].lo && a < r[i].hi && mapped(a)) return a;
        }
    for (int rank = 0; rank < 3; rank++)
        for (int i = 0; i < n; i++) {
            if (r[i].rank != rank) continue;
            for (uintptr_t hi = r[i].lo >> 32; hi <= (r[i].hi - 1) >> 32; hi++) {
                uintptr_t a = hi << 32 | lo;
                if (a >= r[i].lo && a < r[i].hi && mapped(a)) return a;
            }
        }
    return 0;
}

void *w32_ptr(LPARAM lp)
{
    uint32_t lo = (uint32_t)lp;
    if (!lo) return NULL;
    static __thread uintptr_t stack_end;                  /* the top of this thread's stack */
    if (!stack_end) {
        pthread_attr_t at;
        void *base = NULL;
        size_t size = 0;
        if (!pthread_getattr_np(pthread_self(), &at)) { pthread_attr_getstack(&at, &base, &size); pthread_attr_destroy(&at); }
        stack_end = (uintptr_t)base + size;
    }
    volatile char here = 0;
    uintptr_t sp = (uintptr_t)&here, a = (sp & ~(uintptr_t)0xFFFFFFFF) | lo;
    if (a > sp && a < stack_end) return (void *)a;
    static REGION cache[4096];                            /* per copy of the library; read again on a miss */
    static int ncache;
    void *probe = malloc(16);
    uintptr_t near = (uintptr_t)probe;
    free(probe);
    w32_lock();
    int known = 0;
    for (int i = 0; i < ncache; i++) known |= near >= cache[i].lo && near < cache[i].hi;
    if (!known) ncache = read_regions(cache, 4096);
    a = in_regions(cache, ncache, lo, near);
    if (!a) { ncache = read_regions(cache, 4096); a = in_regions(cache, ncache, lo, near); }
    w32_unlock();
    return (void *)a;
}

/* a function's address (a callback) below 4 GB, as Mono hands them out; NULL otherwise */
void *w32_code_ptr(LPARAM lp) { uint32_t lo = (uint32_t)lp; return lo && mapped(lo) ? (void *)(uintptr_t)lo : NULL; }

/* ---- notifications to the parent ---- */
LRESULT w32_command_to(HWND p, HWND h, UINT code)
{
    return p ? SendMessageA(p, WM_COMMAND, (WPARAM)MAKELONG(GetDlgCtrlID(h), code), PTR2LP(h)) : 0;
}
LRESULT w32_command(HWND h, UINT code) { return w32_command_to(GetParent(h), h, code); }

/* the structure goes to the parent in low memory (its address travels in the 32-bit LPARAM);
   what the parent writes into it is copied back */
LRESULT w32_notify(HWND h, int code, void *nm, size_t size) { return w32_notify_to(GetParent(h), h, code, nm, size); }
LRESULT w32_notify_to(HWND p, HWND h, int code, void *nm, size_t size)
{
    if (!p) return 0;
    NMHDR *low = w32_lowalloc(size);
    memcpy(low, nm, size);
    low->hwndFrom = h; low->idFrom = (UINT)GetDlgCtrlID(h); low->code = (UINT)code;
    LRESULT r = SendMessageA(p, 0x004E, low->idFrom, PTR2LP(low));     /* WM_NOTIFY */
    memcpy(nm, low, size);
    w32_lowfree(low, size);
    return r;
}

static void *state(HWND h, size_t n)
{
    void *s = w32_ctl(h);
    if (!s && IsWindow(h)) { s = calloc(1, n); w32_set_ctl(h, s); }
    return s;
}

static DWORD style_of(HWND h) { return (DWORD)GetWindowLongA(h, -16); }
static int client_h(HWND h) { RECT r; GetClientRect(h, &r); return r.bottom; }
static int client_w(HWND h) { RECT r; GetClientRect(h, &r); return r.right; }

static void copy_out(char *dst, int max, const char *src)
{
    if (!dst || max <= 0) return;
    snprintf(dst, (size_t)max, "%s", src ? src : "");
}

/* ---- BUTTON ---- */
typedef struct { int check, pushed; HANDLE image[2]; } BUTTON;
enum { BS_CHECKBOX = 2, BS_AUTOCHECKBOX = 3, BS_RADIOBUTTON = 4, BS_3STATE = 5, BS_AUTO3STATE = 6,
       BS_GROUPBOX = 7, BS_AUTORADIOBUTTON = 9, BS_OWNERDRAW = 0xB, BS_NOTIFY = 0x4000 };

static int btype(HWND h) { return (int)(style_of(h) & 0xF); }
static int is_class(HWND h, const char *name) { char c[64]; return GetClassNameA(h, c, sizeof c) && !strcasecmp(c, name); }
static int checkable(int t) { return t == BS_CHECKBOX || t == BS_AUTOCHECKBOX || t == BS_RADIOBUTTON || t == BS_3STATE || t == BS_AUTO3STATE || t == BS_AUTORADIOBUTTON; }

/* an automatic radio button checks itself and unchecks the others of its group (WS_GROUP to WS_GROUP) */
static void radio_group(HWND h)
{
    HWND first = h;
    while (!(style_of(first) & 0x20000)) {
        HWND prev = GetWindow(first, 3);
        if (!prev) break;
        first = prev;
    }
    for (HWND k = first; k; k = GetWindow(k, 2)) {
        if (k != first && (style_of(k) & 0x20000)) break;
        if (k != h && is_class(k, "BUTTON") && (btype(k) == BS_AUTORADIOBUTTON || btype(k) == BS_RADIOBUTTON) && SendMessageA(k, 0xF0, 0, 0))
            SendMessageA(k, 0xF1, 0, 0);
    }
    SendMessageA(h, 0xF1, 1, 0);
}

static void button_click(HWND h)
{
    int t = btype(h);
    BUTTON *b = w32_ctl(h);
    if (!b || (style_of(h) & 0x08000000)) return;     /* WS_DISABLED */
    if (t == BS_AUTOCHECKBOX) SendMessageA(h, 0xF1, !b->check, 0);
    else if (t == BS_AUTO3STATE) SendMessageA(h, 0xF1, (b->check + 1) % 3, 0);
    else if (t == BS_AUTORADIOBUTTON) radio_group(h);
    w32_command(h, 0);                                 /* BN_CLICKED */
}

LRESULT w32_button_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    BUTTON *b = state(h, sizeof(BUTTON));
    if (!b) return 0;
    int t = btype(h);
    switch (msg) {
    case 0xF0: return checkable(t) ? b->check : 0;                       /* BM_GETCHECK */
    case 0xF1: if (checkable(t)) b->check = (int)wp; return 0;           /* BM_SETCHECK */
    case 0xF2: return (checkable(t) ? b->check : 0) | (b->pushed ? 4 : 0) | (GetFocus() == h ? 8 : 0);   /* BM_GETSTATE */
    case 0xF3: b->pushed = wp != 0; return 0;                            /* BM_SETSTATE */
    case 0xF4: SetWindowLongA(h, -16, (LONG)((style_of(h) & ~0xFFFFu) | (wp & 0xFFFF))); return 0;   /* BM_SETSTYLE */
    case 0xF5: button_click(h); return 0;                                /* BM_CLICK */
    case 0xF6: return PTR2LP(b->image[wp ? 1 : 0]);                     /* BM_GETIMAGE */
    case 0xF7: { HANDLE o = b->image[wp ? 1 : 0]; b->image[wp ? 1 : 0] = LP2PTR(lp); return PTR2LP(o); }   /* BM_SETIMAGE */
    case 0x87:                                                           /* WM_GETDLGCODE */
        if (t == BS_GROUPBOX) return 0x100;                              /* DLGC_STATIC */
        if (t == 1) return 0x2000 | 0x10;                                /* DLGC_BUTTON | DLGC_DEFPUSHBUTTON */
        if (t == BS_RADIOBUTTON || t == BS_AUTORADIOBUTTON) return 0x2000 | 0x40;
        return t == 0 ? 0x2000 | 0x20 : 0x2000;
    case 0x201: case 0x203:                                              /* WM_LBUTTONDOWN, WM_LBUTTONDBLCLK */
        if (t == BS_GROUPBOX) return 0;
        if (msg == 0x203 && (t == BS_RADIOBUTTON || t == BS_AUTORADIOBUTTON || t == BS_OWNERDRAW || (style_of(h) & BS_NOTIFY))) {
            w32_command(h, 5);                                           /* BN_DBLCLK */
            return 0;
        }
        SetFocus(h); SetCapture(h);
        b->pushed = 1;
        return 0;
    case 0x202: {                                                        /* WM_LBUTTONUP */
        int was = b->pushed;
        b->pushed = 0;
        ReleaseCapture();
        int x = XPOS(lp), y = YPOS(lp);
        if (was && x >= 0 && y >= 0 && x < client_w(h) && y < client_h(h)) button_click(h);
        return 0;
    }
    case 0x101: if (wp == ' ' && t != BS_GROUPBOX) button_click(h); return 0;   /* WM_KEYUP space */
    case WM_SETFOCUS: if (style_of(h) & BS_NOTIFY) w32_command(h, 6); return 0;   /* BN_SETFOCUS */
    case WM_KILLFOCUS: b->pushed = 0; if (style_of(h) & BS_NOTIFY) w32_command(h, 7); return 0;
    case WM_NCDESTROY: free(b); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ---- STATIC ---- */
typedef struct { HANDLE image, icon; } STATIC;

LRESULT w32_static_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    STATIC *s = state(h, sizeof(STATIC));
    if (!s) return 0;
    HANDLE o;
    switch (msg) {
    case 0x170: o = s->icon; s->icon = LP2PTR(wp); return PTR2LP(o);    /* STM_SETICON */
    case 0x171: return PTR2LP(s->icon);                                 /* STM_GETICON */
    case 0x172: o = s->image; s->image = LP2PTR(lp); if (wp == 1) s->icon = s->image; return PTR2LP(o);   /* STM_SETIMAGE */
    case 0x173: return PTR2LP(wp == 1 ? s->icon : s->image);            /* STM_GETIMAGE */
    case 0x87: return 0x100;                                            /* DLGC_STATIC */
    case 0x84: return (style_of(h) & 0x100) ? 1 : -1;                   /* WM_NCHITTEST: HTCLIENT with SS_NOTIFY */
    case 0x201: if (style_of(h) & 0x100) w32_command(h, 0); return 0;   /* STN_CLICKED */
    case 0x203: if (style_of(h) & 0x100) w32_command(h, 1); return 0;   /* STN_DBLCLK */
    case WM_NCDESTROY: free(s); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ---- EDIT ---- */
typedef struct EDIT {
    int start, end, modified, limit, passchar, top, lmargin, rmargin, ntabs, undoable;
    char *undo;
    void (*endedit)(HWND owner, int cancel);         /* label editing of a list view or tree view */
    HWND owner;
} EDIT;
enum { ES_MULTILINE = 4, ES_UPPERCASE = 8, ES_LOWERCASE = 0x10, ES_PASSWORD = 0x20, ES_READONLY = 0x800, ES_NUMBER = 0x2000 };
#define LINE_H 16

static void ed_sel(EDIT *e, int len, int s, int f)
{
    if (s < 0) { e->start = e->end = e->end > len ? len : e->end; return; }    /* -1: no selection */
    if (f < 0 || f > len) f = len;
    if (s > len) s = len;
    if (s > f) { int t = s; s = f; f = t; }
    e->start = s; e->end = f;
}

/* replaces the selection by ins, as typing, pasting or EM_REPLACESEL do; 0 when nothing could change */
static int ed_replace(HWND h, EDIT *e, const char *ins, DWORD st, int can_undo)
{
    char *t = w32_get_text(h);
    int len = (int)strlen(t);
    ed_sel(e, len, e->start, e->end);
    size_t n = strlen(ins);
    char *add = strdup(ins);
    for (size_t i = 0; i < n; i++) {
        if (st & ES_UPPERCASE) add[i] = (char)toupper((unsigned char)add[i]);
        if (st & ES_LOWERCASE) add[i] = (char)tolower((unsigned char)add[i]);
    }
    int room = e->limit - (len - (e->end - e->start));
    if ((int)n > room) n = room > 0 ? (size_t)room : 0;
    if (!n && e->start == e->end) { free(add); free(t); return 0; }
    char *r = malloc(len + n + 1);
    memcpy(r, t, e->start);
    memcpy(r + e->start, add, n);
    strcpy(r + e->start + n, t + e->end);
    if (can_undo) { free(e->undo); e->undo = t; e->undoable = 1; } else free(t);
    w32_put_text(h, r);
    e->start = e->end = e->start + (int)n;
    e->modified = 1;
    free(r); free(add);
    return 1;
}

static void ed_changed(HWND h, int cb)
{
    if (cb) { w32_command(h, 6); w32_command(h, 5); }        /* CBN_EDITUPDATE, CBN_EDITCHANGE */
    else { w32_command(h, 0x400); w32_command(h, 0x300); }    /* EN_UPDATE, EN_CHANGE */
}

/* lines of a multi-line text: start offset of line i, -1 past the end */
static int ed_line_start(const char *t, int line)
{
    int off = 0;
    for (int i = 0; i < line; i++) {
        const char *nl = strstr(t + off, "\r\n");
        if (!nl) return -1;
        off = (int)(nl - t) + 2;
    }
    return off;
}

static int ed_line_of(const char *t, int ch)
{
    int line = 0, len = (int)strlen(t);
    if (ch > len) ch = len;
    for (int i = 0; i + 1 < ch + 1 && i < len; i++) if (t[i] == '\r' && t[i + 1] == '\n' && i + 2 <= ch) line++;
    return line;
}

static int ed_line_len(const char *t, int start)
{
    const char *nl = strstr(t + start, "\r\n");
    return nl ? (int)(nl - t) - start : (int)strlen(t + start);
}

static int ed_line_count(const char *t)
{
    int n = 1;
    for (const char *p = t; (p = strstr(p, "\r\n")); p += 2) n++;
    return n;
}

/* keys and characters typed into an edit (or a combo box's edit field); returns 1 when the text changed */
static int ed_key(HWND h, EDIT *e, UINT msg, WPARAM wp, DWORD st)
{
    char *t = w32_get_text(h);
    int len = (int)strlen(t), changed = 0;
    free(t);
    ed_sel(e, len, e->start, e->end);
    if (msg == 0x100) {                                          /* WM_KEYDOWN */
        switch (wp) {
        case 0x25: e->start = e->end = e->start > 0 && e->start == e->end ? e->start - 1 : e->start; break;   /* VK_LEFT */
        case 0x27: e->start = e->end = e->start == e->end && e->end < len ? e->end + 1 : e->end; break;     /* VK_RIGHT */
        case 0x24: e->start = e->end = 0; break;                 /* VK_HOME */
        case 0x23: e->start = e->end = len; break;               /* VK_END */
        case 0x2E:                                               /* VK_DELETE */
            if (st & ES_READONLY) break;
            if (e->start == e->end && e->end < len) e->end++;
            changed = ed_replace(h, e, "", st, 1);
            break;
        }
        return changed;
    }
    if (msg != 0x102) return 0;                                  /* WM_CHAR */
    char c = (char)wp;
    if (c == 1) { e->start = 0; e->end = len; return 0; }        /* Ctrl+A */
    if (c == 3) { SendMessageA(h, 0x301, 0, 0); return 0; }      /* Ctrl+C: WM_COPY */
    if (st & ES_READONLY) return 0;
    if (c == 0x18) { SendMessageA(h, 0x300, 0, 0); return 0; }   /* Ctrl+X: WM_CUT */
    if (c == 0x16) { SendMessageA(h, 0x302, 0, 0); return 0; }   /* Ctrl+V: WM_PASTE */
    if (c == 0x1A) { SendMessageA(h, 0xC7, 0, 0); return 0; }    /* Ctrl+Z: EM_UNDO */
    if (c == 8) {                                                /* backspace */
        if (e->start == e->end && e->start > 0) {
            t = w32_get_text(h);
            e->start -= e->start >= 2 && !strncmp(t + e->start - 2, "\r\n", 2) ? 2 : 1;
            free(t);
        }
        return ed_replace(h, e, "", st, 1);
    }
    if (c == '\r') return (st & ES_MULTILINE) ? ed_replace(h, e, "\r\n", st, 1) : 0;
    if (c == '\t' && !(st & ES_MULTILINE)) return 0;
    if ((unsigned char)c < 0x20 && c != '\t') return 0;
    if ((st & ES_NUMBER) && !isdigit((unsigned char)c)) return 0;
    char s[2] = { c, 0 };
    return ed_replace(h, e, s, st, 1);
}

/* the clipboard of the edit controls' cut, copy and paste: a window property of the desktop window,
   so that every copy of this library sees the same text */
HWND GetDesktopWindow(void);
BOOL SetPropA(HWND, const char *, HANDLE);
HANDLE GetPropA(HWND, const char *);
static void clip_set(const char *s, int n)
{
    char *o = GetPropA(GetDesktopWindow(), "w32.cliptext");
    char *c = malloc(n + 1);
    memcpy(c, s, n); c[n] = 0;
    SetPropA(GetDesktopWindow(), "w32.cliptext", c);
    free(o);
}
static const char *clip_get(void) { const char *c = GetPropA(GetDesktopWindow(), "w32.cliptext"); return c ? c : ""; }

/* the messages an edit and a combo box's edit field share; -1: not one of them */
static LRESULT ed_message(HWND h, EDIT *e, UINT msg, WPARAM wp, LPARAM lp, int cb)
{
    DWORD st = style_of(h);
    char *t;
    int len;
    switch (msg) {
    case 0x300: case 0x301: case 0x303:                          /* WM_CUT, WM_COPY, WM_CLEAR */
        t = w32_get_text(h); len = (int)strlen(t);
        ed_sel(e, len, e->start, e->end);
        if (msg != 0x303 && e->end > e->start && !(st & ES_PASSWORD)) clip_set(t + e->start, e->end - e->start);
        free(t);
        if (msg != 0x301 && !(st & ES_READONLY) && e->end > e->start && ed_replace(h, e, "", st, 1)) ed_changed(h, cb);
        return 0;
    case 0x302:                                                  /* WM_PASTE */
        if (!(st & ES_READONLY) && ed_replace(h, e, clip_get(), st, 1)) ed_changed(h, cb);
        return 0;
    case 0xC6: return e->undoable;                               /* EM_CANUNDO */
    case 0xC7: case 0x304:                                       /* EM_UNDO, WM_UNDO */
        if (!e->undoable) return 0;
        t = w32_get_text(h);
        w32_put_text(h, e->undo);
        free(e->undo); e->undo = t;
        e->start = e->end = 0;
        ed_changed(h, cb);
        return 1;
    case 0xCD: e->undoable = 0; free(e->undo); e->undo = NULL; return 0;   /* EM_EMPTYUNDOBUFFER */
    case 0xC5: e->limit = wp ? (int)wp : 0x7FFFFFFE; return 0;   /* EM_LIMITTEXT */
    case 0xD5: return e->limit;                                  /* EM_GETLIMITTEXT */
    case 0xB0:                                                   /* EM_GETSEL */
        if (wp) { DWORD *p = w32_ptr(wp); if (p) *p = (DWORD)e->start; }
        if (lp) { DWORD *p = w32_ptr(lp); if (p) *p = (DWORD)e->end; }
        return e->start > 0xFFFF || e->end > 0xFFFF ? -1 : MAKELONG(e->start, e->end);
    case 0xB1:                                                   /* EM_SETSEL */
        t = w32_get_text(h); ed_sel(e, (int)strlen(t), (int)wp, (int)lp); free(t);
        return 1;
    case 0xB8: return e->modified;                               /* EM_GETMODIFY */
    case 0xB9: e->modified = wp != 0; return 0;                  /* EM_SETMODIFY */
    case 0xC2:                                                   /* EM_REPLACESEL */
        if (ed_replace(h, e, lp ? (const char *)w32_ptr(lp) : "", st, wp != 0)) ed_changed(h, cb);
        return 0;
    case 0x100: case 0x102:                                      /* WM_KEYDOWN, WM_CHAR */
        if (e->endedit && msg == 0x100 && (wp == 13 || wp == 27)) { e->endedit(e->owner, wp == 27); return 0; }
        if (e->endedit && msg == 0x102 && (wp == 13 || wp == 27)) return 0;
        if (ed_key(h, e, msg, wp, st)) ed_changed(h, cb);
        return 0;
    }
    return -1;
}

static EDIT *edit_state(HWND h)
{
    EDIT *e = w32_ctl(h);
    if (!e && IsWindow(h)) { e = state(h, sizeof(EDIT)); e->limit = 32767; if (style_of(h) & ES_PASSWORD) e->passchar = '*'; }
    return e;
}

LRESULT w32_edit_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    EDIT *e = edit_state(h);
    if (!e) return 0;
    DWORD st = style_of(h);
    LRESULT r = ed_message(h, e, msg, wp, lp, 0);
    if (r != -1) return r;
    char *t;
    int n, line, visible = client_h(h) / LINE_H;
    if (visible < 1) visible = 1;
    switch (msg) {
    case WM_SETTEXT:
        DefWindowProcA(h, msg, wp, lp);
        e->start = e->end = 0; e->modified = 0; e->undoable = 0; e->top = 0;
        if (!(st & ES_MULTILINE)) { w32_command(h, 0x400); w32_command(h, 0x300); }
        return 1;
    case 0x87: return 0x80 | 0x08 | 0x01 | ((st & ES_MULTILINE) || e->endedit ? 0x04 : 0);   /* WM_GETDLGCODE; a label edit keeps Enter and Escape */
    case 0xCC:                                                   /* EM_SETPASSWORDCHAR */
        e->passchar = (int)wp;
        SetWindowLongA(h, -16, (LONG)(wp ? st | ES_PASSWORD : st & ~ES_PASSWORD));
        return 0;
    case 0xD2: return e->passchar;                               /* EM_GETPASSWORDCHAR */
    case 0xCF:                                                   /* EM_SETREADONLY */
        SetWindowLongA(h, -16, (LONG)(wp ? st | ES_READONLY : st & ~ES_READONLY));
        return 1;
    case 0xD3:                                                   /* EM_SETMARGINS */
        if (wp & 1) e->lmargin = LOWORD(lp);
        if (wp & 2) e->rmargin = HIWORD(lp);
        return 0;
    case 0xD4: return MAKELONG(e->lmargin, e->rmargin);          /* EM_GETMARGINS */
    case 0xCB: e->ntabs = (int)wp; return 1;                     /* EM_SETTABSTOPS */
    case 0xB2: {                                                 /* EM_GETRECT */
        RECT *p = w32_ptr(lp);
        if (p) { GetClientRect(h, p); p->left += e->lmargin; p->right -= e->rmargin; }
        return 0;
    }
    case 0xB3: case 0xB4: return 0;                              /* EM_SETRECT, EM_SETRECTNP */
    case 0xB7: return 1;                                         /* EM_SCROLLCARET */
    case 0xBA:                                                   /* EM_GETLINECOUNT */
        t = w32_get_text(h); n = ed_line_count(t); free(t); return n;
    case 0xBB:                                                   /* EM_LINEINDEX */
        t = w32_get_text(h);
        line = (int)wp == -1 ? ed_line_of(t, e->start) : (int)wp;
        n = ed_line_start(t, line); free(t); return n;
    case 0xC1:                                                   /* EM_LINELENGTH */
        t = w32_get_text(h);
        n = (int)wp == -1 ? ed_line_len(t, ed_line_start(t, ed_line_of(t, e->start))) - (e->end - e->start)
                          : ed_line_len(t, ed_line_start(t, ed_line_of(t, (int)wp)));
        free(t); return n < 0 ? 0 : n;
    case 0xC9:                                                   /* EM_LINEFROMCHAR */
        t = w32_get_text(h); n = ed_line_of(t, (int)wp == -1 ? e->start : (int)wp); free(t); return n;
    case 0xC4: {                                                 /* EM_GETLINE: the first WORD of the buffer holds its size */
        char *buf = w32_ptr(lp);
        if (!buf) return 0;
        int max = *(WORD *)buf;
        t = w32_get_text(h);
        int s = ed_line_start(t, (int)wp);
        n = s < 0 ? 0 : ed_line_len(t, s);
        if (n > max) n = max;
        if (s >= 0) memcpy(buf, t + s, n);
        if (n < max) buf[n] = 0;
        free(t); return n;
    }
    case 0xCE: return (st & ES_MULTILINE) ? e->top : 0;          /* EM_GETFIRSTVISIBLELINE */
    case 0xB6: case 0xB5: {                                      /* EM_LINESCROLL, EM_SCROLL */
        if (!(st & ES_MULTILINE)) return msg == 0xB6 ? 0 : MAKELONG(0, 1);
        t = w32_get_text(h); int count = ed_line_count(t); free(t);
        int d = msg == 0xB6 ? (int)lp : wp == 0 ? -1 : wp == 1 ? 1 : wp == 2 ? -visible : wp == 3 ? visible : 0;
        int top = e->top + d;
        if (top > count - 1) top = count - 1;
        if (top < 0) top = 0;
        d = top - e->top; e->top = top;
        return msg == 0xB6 ? 1 : MAKELONG(d, 1);
    }
    case 0xD6: {                                                 /* EM_POSFROMCHAR */
        t = w32_get_text(h); line = ed_line_of(t, (int)wp);
        n = (int)wp - ed_line_start(t, line); free(t);
        return MAKELONG(e->lmargin + n * 8, (line - e->top) * LINE_H);
    }
    case 0xD7: {                                                 /* EM_CHARFROMPOS */
        t = w32_get_text(h);
        line = e->top + YPOS(lp) / LINE_H;
        int s = ed_line_start(t, line);
        if (s < 0) { line = ed_line_count(t) - 1; s = ed_line_start(t, line); }
        n = (XPOS(lp) - e->lmargin) / 8;
        if (n < 0) n = 0;
        if (n > ed_line_len(t, s)) n = ed_line_len(t, s);
        free(t); return MAKELONG(s + n, line);
    }
    case 0x201: case 0x203:                                      /* WM_LBUTTONDOWN, WM_LBUTTONDBLCLK */
        SetFocus(h);
        n = (int)(LOWORD(SendMessageA(h, 0xD7, 0, lp)));
        if (msg == 0x201) e->start = e->end = n;
        return 0;
    case 0x7B: return 0;                                         /* WM_CONTEXTMENU: the edit's own menu (not shown here) */
    case WM_SETFOCUS: w32_command(h, 0x100); return 0;           /* EN_SETFOCUS */
    case WM_KILLFOCUS:
        w32_command(h, 0x200);                                   /* EN_KILLFOCUS */
        if (e->endedit && (HWND)LP2PTR(wp) != h) e->endedit(e->owner, 0);
        return 0;
    case WM_NCDESTROY: free(e->undo); free(e); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* for the list view and tree view: an edit that ends label editing on Enter, Escape or losing the focus */
void w32_label_edit(HWND edit, HWND owner, void (*endedit)(HWND, int))
{
    EDIT *e = edit_state(edit);
    if (!e) return;
    e->owner = owner; e->endedit = endedit;
    char *t = w32_get_text(edit);
    e->start = 0; e->end = (int)strlen(t);
    free(t);
}
void w32_label_edit_done(HWND edit) { EDIT *e = w32_ctl(edit); if (e) e->endedit = NULL; }

/* ---- LISTBOX and the list of a COMBOBOX: items with text, data and selection ---- */
typedef struct { char *text; LPARAM data; int sel; int image[3], indent; } ITEM;
typedef struct { ITEM *items; int n, cap, cur, top, caret, anchor, height, hext, colw; } LIST;

/* an owner-drawn list without LBS_HASSTRINGS / CBS_HASSTRINGS keeps the item's data only */
static int has_strings(DWORD st, int cb) { return !(st & 0x30) || (st & (cb ? 0x200 : 0x40)); }

static int list_insert(LIST *l, int at, const char *s, LPARAM raw, int sorted, int strings)
{
    if (l->n == l->cap) { l->cap = l->cap ? l->cap * 2 : 16; l->items = realloc(l->items, l->cap * sizeof(ITEM)); }
    if (sorted && strings) for (at = 0; at < l->n && strcasecmp(l->items[at].text, s) <= 0; at++) ;
    if (at < 0 || at > l->n) at = l->n;
    memmove(&l->items[at + 1], &l->items[at], (l->n - at) * sizeof(ITEM));
    ITEM *it = &l->items[at];
    memset(it, 0, sizeof *it);
    it->text = strdup(strings && s ? s : "");
    if (!strings) it->data = raw;
    l->n++;
    if (l->cur >= at) l->cur++;
    if (l->caret >= at && l->n > 1) l->caret++;
    return at;
}

static int list_delete(LIST *l, int i)
{
    if (i < 0 || i >= l->n) return -1;
    free(l->items[i].text);
    memmove(&l->items[i], &l->items[i + 1], (l->n - i - 1) * sizeof(ITEM));
    l->n--;
    if (l->cur == i) l->cur = -1; else if (l->cur > i) l->cur--;
    if (l->caret > i) l->caret--;
    if (l->top >= l->n && l->top > 0) l->top = l->n ? l->n - 1 : 0;
    return l->n;
}

static void list_reset(LIST *l)
{
    for (int i = 0; i < l->n; i++) free(l->items[i].text);
    l->n = 0; l->cur = -1; l->top = 0; l->caret = 0; l->anchor = 0;
}

static int list_find(LIST *l, int start, const char *s, int exact)
{
    if (!s || !l->n) return -1;
    size_t k = strlen(s);
    if (start < -1 || start >= l->n) start = -1;
    for (int j = 1; j <= l->n; j++) {
        int i = (start + j) % l->n;
        if (exact ? !strcasecmp(l->items[i].text, s) : !strncasecmp(l->items[i].text, s, k)) return i;
    }
    return -1;
}

static void list_init(LIST *l) { if (!l->height) { l->height = LINE_H; l->cur = -1; } }

/* the messages of the list part that LB_ and CB_ share (by the list box numbers); -2: not one of them */
enum { LB_ADDSTRING = 0x180, LB_INSERTSTRING, LB_DELETESTRING, LB_SELITEMRANGEEX, LB_RESETCONTENT, LB_SETSEL,
       LB_SETCURSEL, LB_GETSEL, LB_GETCURSEL, LB_GETTEXT, LB_GETTEXTLEN, LB_GETCOUNT, LB_SELECTSTRING, LB_DIR,
       LB_GETTOPINDEX, LB_FINDSTRING, LB_GETSELCOUNT, LB_GETSELITEMS, LB_SETTABSTOPS, LB_GETHORIZONTALEXTENT,
       LB_SETHORIZONTALEXTENT, LB_SETCOLUMNWIDTH, LB_ADDFILE, LB_SETTOPINDEX, LB_GETITEMRECT, LB_GETITEMDATA,
       LB_SETITEMDATA, LB_SELITEMRANGE, LB_SETANCHORINDEX, LB_GETANCHORINDEX, LB_SETCARETINDEX, LB_GETCARETINDEX,
       LB_SETITEMHEIGHT, LB_GETITEMHEIGHT, LB_FINDSTRINGEXACT, LB_SETLOCALE = 0x1A5, LB_GETLOCALE, LB_SETCOUNT,
       LB_INITSTORAGE, LB_ITEMFROMPOINT };

static LRESULT list_message(HWND h, LIST *l, UINT msg, WPARAM wp, LPARAM lp, int strings, int sorted, int multi)
{
    int i = (int)wp;
    const char *s;
    switch (msg) {
    case LB_ADDSTRING: case LB_INSERTSTRING:
        s = strings ? (lp ? w32_ptr(lp) : "") : NULL;
        return list_insert(l, msg == LB_ADDSTRING ? l->n : i, s, lp, msg == LB_ADDSTRING && sorted, strings);
    case LB_DELETESTRING: return list_delete(l, i);
    case LB_RESETCONTENT: list_reset(l); return 0;
    case LB_GETCOUNT: return l->n;
    case LB_GETTEXT: {
        if (i < 0 || i >= l->n) return -1;
        char *buf = w32_ptr(lp);
        if (!strings) { if (buf) memcpy(buf, &l->items[i].data, 4); return 4; }
        if (buf) strcpy(buf, l->items[i].text);
        return (LRESULT)strlen(l->items[i].text);
    }
    case LB_GETTEXTLEN: return i < 0 || i >= l->n ? -1 : strings ? (LRESULT)strlen(l->items[i].text) : 4;
    case LB_GETITEMDATA: return i < 0 || i >= l->n ? -1 : l->items[i].data;
    case LB_SETITEMDATA:
        if (i == -1) { for (int k = 0; k < l->n; k++) l->items[k].data = lp; return 1; }
        if (i < 0 || i >= l->n) return -1;
        l->items[i].data = lp; return 1;
    case LB_FINDSTRING: case LB_FINDSTRINGEXACT:
        if (!strings) { for (int k = 0; k < l->n; k++) if (l->items[(i + 1 + k) % l->n].data == lp) return (i + 1 + k) % l->n; return -1; }
        return list_find(l, i, w32_ptr(lp), msg == LB_FINDSTRINGEXACT);
    case LB_SELECTSTRING: {
        int k = strings ? list_find(l, i, w32_ptr(lp), 0) : -1;
        if (k < 0 || multi) return -1;
        l->cur = l->caret = k;
        return k;
    }
    case LB_SETCURSEL:
        if (multi) return -1;
        if (i < 0 || i >= l->n) { l->cur = -1; return -1; }
        l->cur = l->caret = i;
        if (i < l->top) l->top = i;
        return i;
    case LB_GETCURSEL: return multi ? (l->n ? l->caret : -1) : l->cur;
    case LB_GETTOPINDEX: return l->top;
    case LB_SETTOPINDEX: if (i < 0 || (i >= l->n && l->n)) return -1; l->top = i; return 0;
    case LB_GETITEMHEIGHT: return l->height;
    case LB_SETITEMHEIGHT: if (LOWORD(lp) == 0 || LOWORD(lp) > 255) return -1; l->height = LOWORD(lp); return 0;
    case LB_INITSTORAGE: return l->n + i;
    case LB_GETLOCALE: return 0x409;
    case LB_SETLOCALE: return 0x409;
    }
    return -2;
}

/* ---- LISTBOX ---- */
typedef struct { LIST l; int pressed; } LISTBOX;
enum { LBS_NOTIFY = 1, LBS_SORT = 2, LBS_MULTIPLESEL = 8, LBS_EXTENDEDSEL = 0x800 };

static int lb_multi(HWND h) { return (style_of(h) & (LBS_MULTIPLESEL | LBS_EXTENDEDSEL)) != 0; }
static void lb_notify(HWND h, UINT code) { if (style_of(h) & LBS_NOTIFY) w32_command(h, code); }

static void lb_visible(HWND h, LIST *l, int i)
{
    int rows = client_h(h) / l->height;
    if (rows < 1) rows = 1;
    if (i < l->top) l->top = i;
    else if (i >= l->top + rows) l->top = i - rows + 1;
}

/* selects item i as a click or a key does; multi: toggles (LBS_MULTIPLESEL) or selects it alone */
static void lb_pick(HWND h, LIST *l, int i, int toggle)
{
    if (i < 0 || i >= l->n) return;
    if (!lb_multi(h)) l->cur = i;
    else if (toggle && (style_of(h) & LBS_MULTIPLESEL)) l->items[i].sel = !l->items[i].sel;
    else { for (int k = 0; k < l->n; k++) l->items[k].sel = k == i; l->anchor = i; }
    l->caret = i;
    lb_visible(h, l, i);
}

LRESULT w32_listbox_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    LISTBOX *b = state(h, sizeof(LISTBOX));
    if (!b) return 0;
    LIST *l = &b->l;
    list_init(l);
    DWORD st = style_of(h);
    int multi = lb_multi(h), i = (int)wp;
    LRESULT r = list_message(h, l, msg, wp, lp, has_strings(st, 0), (st & LBS_SORT) != 0, multi);
    if (r != -2) return r;
    switch (msg) {
    case LB_SETSEL:                                              /* multiple selection only */
        if (!multi) return -1;
        if ((int)lp == -1) { for (int k = 0; k < l->n; k++) l->items[k].sel = wp != 0; return 0; }
        if ((int)lp < 0 || (int)lp >= l->n) return -1;
        l->items[lp].sel = wp != 0;
        if (wp) l->caret = (int)lp;
        return 0;
    case LB_GETSEL:
        if (i < 0 || i >= l->n) return -1;
        return multi ? l->items[i].sel : l->cur == i;
    case LB_GETSELCOUNT: {
        if (!multi) return -1;
        int n = 0;
        for (int k = 0; k < l->n; k++) n += l->items[k].sel != 0;
        return n;
    }
    case LB_GETSELITEMS: {
        if (!multi) return -1;
        int *out = w32_ptr(lp), n = 0;
        for (int k = 0; k < l->n && n < i; k++) if (l->items[k].sel) { if (out) out[n] = k; n++; }
        return n;
    }
    case LB_SELITEMRANGE: case LB_SELITEMRANGEEX: {
        if (!multi) return -1;
        int a = msg == LB_SELITEMRANGE ? LOWORD(lp) : i, z = msg == LB_SELITEMRANGE ? HIWORD(lp) : (int)lp, on = msg == LB_SELITEMRANGE ? wp != 0 : 1;
        if (msg == LB_SELITEMRANGEEX && a > z) { int t = a; a = z; z = t; on = 0; }
        for (int k = a; k <= z && k < l->n; k++) if (k >= 0) l->items[k].sel = on;
        return 0;
    }
    case LB_SETCARETINDEX: if (i < 0 || i >= l->n) return -1; l->caret = i; return 0;
    case LB_GETCARETINDEX: return l->caret;
    case LB_SETANCHORINDEX: l->anchor = i; return 0;
    case LB_GETANCHORINDEX: return l->anchor;
    case LB_GETITEMRECT: {
        RECT *p = w32_ptr(lp);
        if (!p || i < 0 || (i >= l->n && i)) return -1;
        p->left = 0; p->right = client_w(h); p->top = (i - l->top) * l->height; p->bottom = p->top + l->height;
        return 1;
    }
    case LB_ITEMFROMPOINT: {
        int k = l->top + YPOS(lp) / l->height, out = YPOS(lp) < 0 || k >= l->n;
        if (k >= l->n) k = l->n - 1;
        return MAKELONG(k < 0 ? 0 : k, out);
    }
    case LB_SETTABSTOPS: return 1;
    case LB_SETHORIZONTALEXTENT: l->hext = i; return 0;
    case LB_GETHORIZONTALEXTENT: return l->hext;
    case LB_SETCOLUMNWIDTH: l->colw = i; return 0;
    case LB_SETCOUNT: return -1;
    case 0x87: return 0x01 | 0x80;                               /* DLGC_WANTARROWS | DLGC_WANTCHARS */
    case 0x201: case 0x203: {                                    /* WM_LBUTTONDOWN, WM_LBUTTONDBLCLK */
        SetFocus(h);
        int k = l->top + YPOS(lp) / l->height;
        if (YPOS(lp) < 0 || k >= l->n) return 0;
        if (msg == 0x203) { lb_notify(h, 2); return 0; }         /* LBN_DBLCLK */
        lb_pick(h, l, k, 1);
        lb_notify(h, 1);                                         /* LBN_SELCHANGE */
        return 0;
    }
    case 0x100: {                                                /* WM_KEYDOWN */
        int rows = client_h(h) / l->height, from = multi ? l->caret : l->cur, k;
        if (rows < 1) rows = 1;
        switch (wp) {
        case 0x26: k = from - 1; break;                          /* VK_UP */
        case 0x28: k = from + 1; break;                          /* VK_DOWN */
        case 0x21: k = from - rows; break;                       /* VK_PRIOR */
        case 0x22: k = from + rows; break;                       /* VK_NEXT */
        case 0x24: k = 0; break;                                 /* VK_HOME */
        case 0x23: k = l->n - 1; break;                          /* VK_END */
        case ' ':
            if (multi && (st & LBS_MULTIPLESEL) && l->caret < l->n) { l->items[l->caret].sel = !l->items[l->caret].sel; lb_notify(h, 1); }
            return 0;
        default: return 0;
        }
        if (!l->n) return 0;
        if (k < 0) k = 0;
        if (k >= l->n) k = l->n - 1;
        if (k == from) return 0;
        if (multi && (st & LBS_MULTIPLESEL)) { l->caret = k; lb_visible(h, l, k); return 0; }
        lb_pick(h, l, k, 0);
        lb_notify(h, 1);
        return 0;
    }
    case 0x102: {                                                /* WM_CHAR: the next item starting with it */
        char s[2] = { (char)wp, 0 };
        int k = has_strings(st, 0) ? list_find(l, multi ? l->caret : l->cur, s, 0) : -1;
        if (k >= 0 && k != (multi ? l->caret : l->cur)) { lb_pick(h, l, k, 0); lb_notify(h, 1); }
        return 0;
    }
    case WM_SETFOCUS: lb_notify(h, 4); return 0;                 /* LBN_SETFOCUS */
    case WM_KILLFOCUS: lb_notify(h, 5); return 0;                /* LBN_KILLFOCUS */
    case WM_NCDESTROY: list_reset(l); free(l->items); free(b); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ---- COMBOBOX: a list and an edit field (its text is the window's text) ---- */
typedef struct { LIST l; EDIT e; int dropped, extui, dropw, itemh; } COMBO;
enum { CBS_DROPDOWNLIST = 3, CBS_SORT = 0x100 };

static void cb_show_item(HWND h, COMBO *c)
{
    w32_put_text(h, c->l.cur >= 0 && c->l.cur < c->l.n ? c->l.items[c->l.cur].text : "");
    char *t = w32_get_text(h);
    c->e.start = 0; c->e.end = (int)strlen(t);
    free(t);
}

static void cb_drop(HWND h, COMBO *c, int on, int ok)
{
    if (c->dropped == !!on) return;
    c->dropped = !!on;
    if (on) w32_command(h, 7);                                   /* CBN_DROPDOWN */
    else { w32_command(h, 8); w32_command(h, ok ? 9 : 10); }     /* CBN_CLOSEUP, CBN_SELENDOK / CBN_SELENDCANCEL */
}

static void cb_pick(HWND h, COMBO *c, int k)
{
    if (k < 0 || k >= c->l.n || k == c->l.cur) return;
    c->l.cur = k;
    cb_show_item(h, c);
    w32_command(h, 1);                                           /* CBN_SELCHANGE */
}

LRESULT w32_combobox_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    COMBO *c = state(h, sizeof(COMBO));
    if (!c) return 0;
    LIST *l = &c->l;
    if (!l->height) { list_init(l); c->e.limit = 0x7FFFFFFE; c->itemh = 18; }
    DWORD st = style_of(h);
    int list_only = (st & 3) == CBS_DROPDOWNLIST, strings = has_strings(st, 1), i = (int)wp;
    static const UINT map[][2] = {                               /* CB_ message -> LB_ message of the list */
        { 0x143, LB_ADDSTRING }, { 0x144, LB_DELETESTRING }, { 0x146, LB_GETCOUNT }, { 0x148, LB_GETTEXT },
        { 0x149, LB_GETTEXTLEN }, { 0x14A, LB_INSERTSTRING }, { 0x14C, LB_FINDSTRING }, { 0x150, LB_GETITEMDATA },
        { 0x151, LB_SETITEMDATA }, { 0x158, LB_FINDSTRINGEXACT }, { 0x15B, LB_GETTOPINDEX }, { 0x15C, LB_SETTOPINDEX },
        { 0x161, LB_INITSTORAGE }, { 0x159, LB_SETLOCALE }, { 0x15A, LB_GETLOCALE } };
    for (size_t k = 0; k < sizeof map / sizeof map[0]; k++)
        if (map[k][0] == msg) {
            int before = l->cur;
            LRESULT r = list_message(h, l, map[k][1], wp, lp, strings, (st & CBS_SORT) != 0, 0);
            if (msg == 0x144 && before == i) w32_put_text(h, "");       /* the shown item deleted */
            return r;
        }
    switch (msg) {
    case 0x14B: list_reset(l); w32_put_text(h, ""); return 0;            /* CB_RESETCONTENT */
    case 0x147: return l->cur;                                           /* CB_GETCURSEL */
    case 0x14E:                                                          /* CB_SETCURSEL */
        l->cur = i >= 0 && i < l->n ? i : -1;
        cb_show_item(h, c);
        return i >= 0 && i < l->n ? i : -1;
    case 0x14D: {                                                        /* CB_SELECTSTRING */
        int k = strings ? list_find(l, i, w32_ptr(lp), 0) : -1;
        if (k >= 0) { l->cur = k; cb_show_item(h, c); }
        return k;
    }
    case 0x14F: cb_drop(h, c, wp != 0, 0); return 1;                     /* CB_SHOWDROPDOWN */
    case 0x157: return c->dropped;                                       /* CB_GETDROPPEDSTATE */
    case 0x140:                                                          /* CB_GETEDITSEL */
        if (list_only) return -1;
        return ed_message(h, &c->e, 0xB0, wp, lp, 1);
    case 0x142:                                                          /* CB_SETEDITSEL */
        if (list_only) return -1;
        return ed_message(h, &c->e, 0xB1, (WPARAM)(int)(short)LOWORD(lp), (LPARAM)(int)(short)HIWORD(lp), 1);
    case 0x141: c->e.limit = wp ? (int)wp : 0x7FFFFFFE; return 1;        /* CB_LIMITTEXT */
    case 0x153: if ((int)wp == -1) c->itemh = (int)lp; else l->height = (int)lp; return 0;   /* CB_SETITEMHEIGHT */
    case 0x154: return (int)wp == -1 ? c->itemh : l->height;             /* CB_GETITEMHEIGHT */
    case 0x155: c->extui = wp != 0; return 0;                            /* CB_SETEXTENDEDUI */
    case 0x156: return c->extui;
    case 0x15F: return c->dropw ? c->dropw : client_w(h);                /* CB_GETDROPPEDWIDTH */
    case 0x160: c->dropw = i; return i;
    case 0x152: {                                                        /* CB_GETDROPPEDCONTROLRECT */
        RECT *p = w32_ptr(lp);
        if (p) { GetClientRect(h, p); p->bottom += l->height * (l->n < 8 ? l->n : 8); }
        return 1;
    }
    case WM_SETTEXT:
        DefWindowProcA(h, msg, wp, lp);
        if (!list_only) { c->e.start = c->e.end = 0; }
        else {                                                           /* only an item's text can be shown */
            int k = strings ? list_find(l, -1, w32_ptr(lp), 1) : -1;
            l->cur = k;
            cb_show_item(h, c);
            return k >= 0 ? 1 : -1;
        }
        return 1;
    case 0x87: return 0x01 | 0x80 | 0x08;                                /* WM_GETDLGCODE */
    case 0x100:                                                          /* WM_KEYDOWN */
        switch (wp) {
        case 0x26: cb_pick(h, c, l->cur < 0 ? 0 : l->cur - 1); return 0; /* VK_UP */
        case 0x28: cb_pick(h, c, l->cur + 1); return 0;                  /* VK_DOWN */
        case 0x24: if (list_only) cb_pick(h, c, 0); break;               /* VK_HOME */
        case 0x23: if (list_only) cb_pick(h, c, l->n - 1); break;        /* VK_END */
        case 0x73: cb_drop(h, c, !c->dropped, 1); return 0;              /* VK_F4 */
        case 13: cb_drop(h, c, 0, 1); return 0;
        case 27: cb_drop(h, c, 0, 0); return 0;
        }
        if (!list_only) ed_message(h, &c->e, msg, wp, lp, 1);
        return 0;
    case 0x102:                                                          /* WM_CHAR */
        if (list_only) {
            char s[2] = { (char)wp, 0 };
            if (strings) cb_pick(h, c, list_find(l, l->cur, s, 0));
            return 0;
        }
        ed_message(h, &c->e, msg, wp, lp, 1);
        return 0;
    case 0x300: case 0x301: case 0x302: case 0x303:                      /* WM_CUT ... WM_CLEAR */
        return list_only ? 0 : ed_message(h, &c->e, msg, wp, lp, 1);
    case 0x201: {                                                        /* WM_LBUTTONDOWN */
        SetFocus(h);
        int y = YPOS(lp), top = client_h(h);
        if (c->dropped && y >= top) {                                    /* a click on the dropped list */
            int k = l->top + (y - top) / l->height;
            if (k < l->n) { cb_pick(h, c, k); cb_drop(h, c, 0, 1); }
            return 0;
        }
        if (list_only || XPOS(lp) >= client_w(h) - 17) cb_drop(h, c, !c->dropped, 1);   /* the button */
        return 0;
    }
    case 0x203:                                                          /* WM_LBUTTONDBLCLK */
        if (c->dropped && YPOS(lp) >= client_h(h)) { w32_command(h, 2); return 0; }   /* CBN_DBLCLK */
        return 0;
    case WM_SETFOCUS: w32_command(h, 3); return 0;                       /* CBN_SETFOCUS */
    case WM_KILLFOCUS: if (c->dropped) cb_drop(h, c, 0, 0); w32_command(h, 4); return 0;   /* CBN_KILLFOCUS */
    case WM_NCDESTROY: list_reset(l); free(l->items); free(c->e.undo); free(c); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* ---- ComboBoxEx32: a combo box whose items carry images and indents ---- */
/* COMBOBOXEXITEM as the library declares it (_winCOMBOBOXEXITEM: iItem and lParam 32 bits) */
typedef struct { UINT mask; int iItem; char *pszText; int cchTextMax, iImage, iSelectedImage, iOverlay, iIndent; LPARAM lParam; } CBEXITEM;
typedef struct { HANDLE images; DWORD exstyle; } CBEX;

LRESULT w32_comboboxex_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    COMBO *c = state(h, sizeof(COMBO));
    if (!c) return 0;
    CBEX *x = (CBEX *)GetPropA(h, "w32.cbex");
    if (!x) { x = calloc(1, sizeof *x); SetPropA(h, "w32.cbex", x); }
    switch (msg) {
    case 0x401: case 0x405: case 0x404: {                                /* CBEM_INSERTITEMA, SETITEMA, GETITEMA */
        CBEXITEM *it = w32_ptr(lp);
        if (!it) return -1;
        int k = (int)it->iItem;
        if (msg == 0x401) {
            k = (int)w32_combobox_proc(h, 0x14A, (WPARAM)k, 0);
            if (k < 0) return -1;
        } else if (k == -1) k = c->l.cur;
        if (k < 0 || k >= c->l.n) return msg == 0x401 ? -1 : 0;
        ITEM *e = &c->l.items[k];
        if (msg == 0x404) {
            if (it->mask & 1) copy_out(it->pszText, it->cchTextMax, e->text);
            if (it->mask & 2) it->iImage = e->image[0];
            if (it->mask & 4) it->iSelectedImage = e->image[1];
            if (it->mask & 8) it->iOverlay = e->image[2];
            if (it->mask & 0x10) it->iIndent = e->indent;
            if (it->mask & 0x20) it->lParam = e->data;
            return 1;
        }
        if ((it->mask & 1) && it->pszText) { free(e->text); e->text = strdup(it->pszText); if (k == c->l.cur) cb_show_item(h, c); }
        if (it->mask & 2) e->image[0] = it->iImage;
        if (it->mask & 4) e->image[1] = it->iSelectedImage;
        if (it->mask & 8) e->image[2] = it->iOverlay;
        if (it->mask & 0x10) e->indent = it->iIndent;
        if (it->mask & 0x20) e->data = (LPARAM)it->lParam;
        return msg == 0x401 ? k : 1;
    }
    case 0x402: { HANDLE o = x->images; x->images = LP2PTR(lp); return PTR2LP(o); }   /* CBEM_SETIMAGELIST */
    case 0x403: return PTR2LP(x->images);                                /* CBEM_GETIMAGELIST */
    case 0x406: case 0x407: return PTR2LP(h);                            /* CBEM_GETCOMBOCONTROL, GETEDITCONTROL */
    case 0x40E: { DWORD o = x->exstyle; x->exstyle = wp ? (x->exstyle & ~wp) | (lp & wp) : (DWORD)lp; return (LRESULT)o; }   /* CBEM_SETEXTENDEDSTYLE */
    case 0x409: return (LRESULT)x->exstyle;                              /* CBEM_GETEXTENDEDSTYLE */
    case 0x40A: return 0;                                                /* CBEM_HASEDITCHANGED */
    case WM_NCDESTROY: free(x); SetPropA(h, "w32.cbex", NULL); break;
    }
    return w32_combobox_proc(h, msg, wp, lp);
}

/* ---- SCROLLBAR, and the scroll bars of any window ---- */
typedef struct { int min, max, page, pos, track, shown, disabled, init; } BAR;
typedef struct { UINT cbSize, fMask; int nMin, nMax; UINT nPage; int nPos, nTrackPos; } SCROLLINFO;

static int bar_clamp(BAR *b, int pos)
{
    int top = b->max - (b->page > 0 ? b->page - 1 : 0);
    if (pos > top) pos = top;
    if (pos < b->min) pos = b->min;
    return pos;
}

static int bar_set(BAR *b, const SCROLLINFO *si)
{
    if (si->fMask & 1) { b->min = si->nMin; b->max = si->nMax; }
    if (si->fMask & 2) { b->page = (int)si->nPage; if (b->page > b->max - b->min + 1) b->page = b->max - b->min + 1; }
    if (si->fMask & 4) b->pos = si->nPos;
    b->pos = bar_clamp(b, b->pos);
    return b->pos;
}

static void bar_get(const BAR *b, SCROLLINFO *si)
{
    if (si->fMask & 1) { si->nMin = b->min; si->nMax = b->max; }
    if (si->fMask & 2) si->nPage = (UINT)b->page;
    if (si->fMask & 4) si->nPos = b->pos;
    if (si->fMask & 0x10) si->nTrackPos = b->track;
}

static void bar_notify(HWND h, int code, int pos)
{
    HWND p = GetParent(h);
    if (p) SendMessageA(p, (style_of(h) & 1) ? 0x115 : 0x114, (WPARAM)MAKELONG(code, pos), PTR2LP(h));   /* WM_VSCROLL, WM_HSCROLL */
}

LRESULT w32_scrollbar_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    BAR *b = state(h, sizeof(BAR));
    if (!b) return 0;
    int old = b->pos, vert = style_of(h) & 1;
    switch (msg) {
    case 0xE0: b->pos = bar_clamp(b, (int)wp); return old;               /* SBM_SETPOS */
    case 0xE1: return b->pos;                                            /* SBM_GETPOS */
    case 0xE2: case 0xE6:                                                /* SBM_SETRANGE, SBM_SETRANGEREDRAW */
        b->min = (int)wp; b->max = (int)lp; b->pos = bar_clamp(b, b->pos); return old;
    case 0xE3: {                                                         /* SBM_GETRANGE */
        int *a = w32_ptr(wp), *z = w32_ptr(lp);
        if (a) *a = b->min;
        if (z) *z = b->max;
        return 0;
    }
    case 0xE4: b->disabled = (int)wp; return 1;                          /* SBM_ENABLE_ARROWS */
    case 0xE9: { SCROLLINFO *si = w32_ptr(lp); return si ? bar_set(b, si) : b->pos; }   /* SBM_SETSCROLLINFO */
    case 0xEA: { SCROLLINFO *si = w32_ptr(lp); if (!si) return 0; bar_get(b, si); return 1; }   /* SBM_GETSCROLLINFO */
    case 0x87: return 0x01;                                              /* DLGC_WANTARROWS */
    case 0x100: {                                                        /* WM_KEYDOWN */
        int code = wp == 0x25 || wp == 0x26 ? 0 : wp == 0x27 || wp == 0x28 ? 1 : wp == 0x21 ? 2 : wp == 0x22 ? 3 : wp == 0x24 ? 6 : wp == 0x23 ? 7 : -1;
        if (code >= 0) bar_notify(h, code, 0);
        return 0;
    }
    case 0x101: if (wp >= 0x21 && wp <= 0x28) bar_notify(h, 8, 0); return 0;   /* SB_ENDSCROLL */
    case 0x201: {                                                        /* WM_LBUTTONDOWN: arrows, page areas, thumb */
        int at = vert ? YPOS(lp) : XPOS(lp), len = vert ? client_h(h) : client_w(h), arrow = 17;
        int range = b->max - b->min + 1 - (b->page > 0 ? b->page - 1 : 0), track = len - 2 * arrow;
        int thumb = arrow + (range > 0 && track > 0 ? (int)((long long)(b->pos - b->min) * track / (range > 0 ? range : 1)) : 0);
        SetFocus(h);
        if (at < arrow) bar_notify(h, 0, 0);
        else if (at >= len - arrow) bar_notify(h, 1, 0);
        else if (at < thumb) bar_notify(h, 2, 0);
        else if (at > thumb + 8) bar_notify(h, 3, 0);
        else { b->track = b->pos; SetCapture(h); bar_notify(h, 5, b->track); return 0; }   /* SB_THUMBTRACK */
        bar_notify(h, 8, 0);
        return 0;
    }
    case 0x200:                                                          /* WM_MOUSEMOVE while dragging the thumb */
    case 0x202: {                                                        /* WM_LBUTTONUP */
        if (GetCapture() != h) return 0;
        int at = vert ? YPOS(lp) : XPOS(lp), len = (vert ? client_h(h) : client_w(h)) - 2 * 17;
        int range = b->max - b->min - (b->page > 0 ? b->page - 1 : 0);
        b->track = bar_clamp(b, b->min + (len > 0 ? (int)((long long)(at - 17) * range / len) : 0));
        if (msg == 0x200) { bar_notify(h, 5, b->track); return 0; }
        ReleaseCapture();
        bar_notify(h, 4, b->track);                                      /* SB_THUMBPOSITION */
        bar_notify(h, 8, 0);
        return 0;
    }
    case WM_NCDESTROY: free(b); w32_set_ctl(h, NULL); return 0;
    }
    return DefWindowProcA(h, msg, wp, lp);
}

/* SB_HORZ 0, SB_VERT 1: the window's own bars; SB_CTL 2: a scroll bar control */
static BAR *own_bar(HWND h, int bar)
{
    BAR *b = bar == 0 || bar == 1 ? (BAR *)w32_bars(h) : NULL;
    if (b && !b[bar].init) { b[bar].init = 1; b[bar].max = 100; }     /* a window's bars: 0 to 100 at first */
    return b ? &b[bar] : NULL;
}

int SetScrollInfo(HWND h, int bar, const SCROLLINFO *si, BOOL redraw)
{
    if (bar == 2) return (int)SendMessageA(h, 0xE9, (WPARAM)redraw, PTR2LP(si));   /* si: the caller's, found again by w32_ptr */
    BAR *b = own_bar(h, bar);
    return b && si ? bar_set(b, si) : 0;
}

BOOL GetScrollInfo(HWND h, int bar, SCROLLINFO *si)
{
    if (bar == 2) return (BOOL)SendMessageA(h, 0xEA, 0, PTR2LP(si));
    BAR *b = own_bar(h, bar);
    if (!b || !si) return 0;
    bar_get(b, si);
    return 1;
}

int SetScrollPos(HWND h, int bar, int pos, BOOL redraw)
{
    if (bar == 2) return (int)SendMessageA(h, 0xE0, (WPARAM)pos, redraw);
    BAR *b = own_bar(h, bar);
    if (!b) return 0;
    int old = b->pos;
    b->pos = bar_clamp(b, pos);
    return old;
}

int GetScrollPos(HWND h, int bar)
{
    if (bar == 2) return (int)SendMessageA(h, 0xE1, 0, 0);
    BAR *b = own_bar(h, bar);
    return b ? b->pos : 0;
}

BOOL SetScrollRange(HWND h, int bar, int min, int max, BOOL redraw)
{
    if (bar == 2) { SendMessageA(h, 0xE2, (WPARAM)min, max); return 1; }
    BAR *b = own_bar(h, bar);
    if (!b) return 0;
    b->min = min; b->max = max; b->pos = bar_clamp(b, b->pos);
    return 1;
}

BOOL GetScrollRange(HWND h, int bar, int *min, int *max)
{
    BAR tmp, *b = bar == 2 ? state(h, sizeof(BAR)) : own_bar(h, bar);
    if (!b) { memset(&tmp, 0, sizeof tmp); b = &tmp; }
    if (min) *min = b->min;
    if (max) *max = b->max;
    return 1;
}

BOOL ShowScrollBar(HWND h, int bar, BOOL show)
{
    if (bar == 2) return ShowWindow(h, show ? 5 : 0), 1;
    for (int i = 0; i < 2; i++) if (bar == i || bar == 3) { BAR *b = own_bar(h, i); if (b) b->shown = show ? 1 : 2; }   /* SB_BOTH 3 */
    return 1;
}

BOOL EnableScrollBar(HWND h, UINT bar, UINT arrows)
{
    if (bar == 2) { SendMessageA(h, 0xE4, arrows, 0); return 1; }
    for (int i = 0; i < 2; i++) if (bar == (UINT)i || bar == 3) { BAR *b = own_bar(h, i); if (b) b->disabled = (int)arrows; }
    return 1;
}
