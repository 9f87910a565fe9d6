/* Stand-in for user32.dll (and the handle table the other GUI parts share): a plain table of windows
   with their classes, window procedures (called back), properties, text, rectangles and parents; a
   thread-safe message queue per thread (GetMessage/PeekMessage/PostMessage/SendMessage/
   DispatchMessage/PostQuitMessage, timers); dialogs built from code, whose modal loop ends on
   EndDialog or when the dialog is destroyed. Nothing is shown on a screen. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <time.h>
#include <unistd.h>
#include <sys/mman.h>
#include <sys/syscall.h>

/* ---- state shared by every copy of this library in the process ----
   Mono loads the library once per directory it is copied to (beside each assembly that maps onto it),
   so the first copy publishes its state in the environment (with the process id) and later copies
   use that one: windows, queues and handles are then the same whichever copy a call goes to. */
#define HBASE 0x10000
typedef struct { int type; void *obj; } HSLOT;
typedef struct SHARED {
    HSLOT *tab; size_t ntab, captab; pthread_mutex_t lock;
    struct WCLASS *classes; int classes_done; HWND hfocus, hactive, hcapture, hdesktop;
    POINT cursorpos; int cursorcount; HANDLE curcursor; struct QUEUE *queues;
    char *msgnames[256]; int nmsgnames; HGDIOBJ stock[20]; BYTE keys[256];   /* keys: down (0x80), toggled (1) */
} SHARED;
static SHARED *S;
#define tab (S->tab)
#define ntab (S->ntab)
#define captab (S->captab)
#define g_lock (S->lock)

__attribute__((constructor)) static void w32_shared_init(void)
{
    const char *e = getenv("WIN32STUB_SHARED");
    long pid = 0;
    unsigned long long p = 0;
    if (e && sscanf(e, "%ld:%llx", &pid, &p) == 2 && pid == (long)getpid() && p) { S = (SHARED *)(uintptr_t)p; return; }
    S = calloc(1, sizeof *S);
    pthread_mutexattr_t a;
    pthread_mutexattr_init(&a);
    pthread_mutexattr_settype(&a, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&S->lock, &a);
    char buf[64];
    snprintf(buf, sizeof buf, "%ld:%llx", (long)getpid(), (unsigned long long)(uintptr_t)S);
    setenv("WIN32STUB_SHARED", buf, 1);
}

HGDIOBJ *w32_stock(void) { return S->stock; }

void w32_lock(void) { pthread_mutex_lock(&g_lock); }
void w32_unlock(void) { pthread_mutex_unlock(&g_lock); }

HANDLE w32_handle_new(int type, void *obj)
{
    w32_lock();
    if (ntab == captab) {
        captab = captab ? captab * 2 : 256;
        tab = realloc(tab, captab * sizeof(HSLOT));
    }
    tab[ntab].type = type;
    tab[ntab].obj = obj;
    HANDLE h = (HANDLE)(intptr_t)(HBASE + ntab * 4);
    ntab++;
    w32_unlock();
    return h;
}

static HSLOT *slot(HANDLE h)
{
    uintptr_t v = (uintptr_t)h & 0xFFFFFFFFu;
    if (v < HBASE || (v - HBASE) % 4 || (v - HBASE) / 4 >= ntab) return NULL;
    return &tab[(v - HBASE) / 4];
}

void *w32_handle_get(HANDLE h, int type)
{
    w32_lock();
    HSLOT *s = slot(h);
    void *o = (s && s->type && (type == 0 || s->type == type)) ? s->obj : NULL;
    w32_unlock();
    return o;
}

int w32_handle_type(HANDLE h)
{
    w32_lock();
    HSLOT *s = slot(h);
    int t = s ? s->type : 0;
    w32_unlock();
    return t;
}

void w32_handle_free(HANDLE h)
{
    w32_lock();
    HSLOT *s = slot(h);
    if (s) { s->type = 0; s->obj = NULL; }
    w32_unlock();
}

void *w32_lowalloc(size_t n)
{
    void *p = mmap(NULL, n, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    if (p == MAP_FAILED) return NULL;
    return p;
}

void w32_lowfree(void *p, size_t n) { if (p) munmap(p, n); }

#define LP2PTR(l) ((void *)(uintptr_t)(uint32_t)(l))
#define PTR2LP(p) ((LPARAM)(uint32_t)(uintptr_t)(p))

static int tid_now(void) { return (int)syscall(SYS_gettid); }

/* ---- classes and windows ---- */
typedef struct WCLASS { char name[64]; UINT style; WNDPROC proc; int cbWndExtra; HANDLE hbr, hcursor; struct WCLASS *next; } WCLASS;
typedef struct PROP { char *name; uintptr_t atom; HANDLE value; struct PROP *next; } PROP;
typedef struct WND {
    HWND self; WCLASS *cls; WNDPROC proc; HWND parent, owner; DWORD style, exstyle; RECT rc; char *text;
    LONG id, userdata; PROP *props; char *extra; int nextra; int tid;
    WNDPROC dlgproc; int isdialog, ended, shown; LONG endresult, msgresult, dlguser;
    void *ctl, *bars;                              /* a control's own state (controls*.c), a window's scroll bars */
} WND;

#define classes (S->classes)
#define hfocus (S->hfocus)
#define hactive (S->hactive)
#define hcapture (S->hcapture)
#define hdesktop (S->hdesktop)
#define cursorpos (S->cursorpos)
#define cursorcount (S->cursorcount)
#define curcursor (S->curcursor)

static LRESULT dlg_wndproc(HWND, UINT, WPARAM, LPARAM);
LRESULT DefWindowProcA(HWND, UINT, WPARAM, LPARAM);
BOOL DestroyWindow(HWND);
BOOL ClientToScreen(HWND, POINT *);
short GetKeyState(int);
BOOL ShowWindow(HWND, int);
static BOOL post(int tid, HWND h, UINT msg, WPARAM wp, LPARAM lp);

static WND *wnd(HWND h) { return w32_handle_get(h, H_WND); }

static WCLASS *find_class(const char *name)
{
    char buf[16];
    if ((uintptr_t)name < 0x10000) { snprintf(buf, sizeof buf, "#%u", (unsigned)(uintptr_t)name); name = buf; }
    for (WCLASS *c = classes; c; c = c->next)
        if (!strcasecmp(c->name, name)) return c;
    return NULL;
}

static WORD add_class(const char *name, UINT style, WNDPROC proc, int extra, HANDLE hbr, HANDLE hcur)
{
    if (!name || find_class(name)) return 0;
    WCLASS *c = calloc(1, sizeof *c);
    snprintf(c->name, sizeof c->name, "%s", name);
    c->style = style; c->proc = proc; c->cbWndExtra = extra; c->hbr = hbr; c->hcursor = hcur;
    w32_lock();
    c->next = classes; classes = c;
    WORD atom = 0xC000;
    for (WCLASS *k = classes; k; k = k->next) atom++;
    w32_unlock();
    return atom;
}

/* the system's own classes: the controls keep their state in window procedures of controls*.c;
   the others behave as plain windows keeping their text */
static void init_classes(void)
{
    if (S->classes_done) return;
    S->classes_done = 1;
    static const struct { const char *name; WNDPROC proc; } ctl[] = {
        { "BUTTON", w32_button_proc }, { "EDIT", w32_edit_proc }, { "STATIC", w32_static_proc },
        { "LISTBOX", w32_listbox_proc }, { "COMBOBOX", w32_combobox_proc }, { "SCROLLBAR", w32_scrollbar_proc },
        { "SysListView32", w32_listview_proc }, { "SysTreeView32", w32_treeview_proc },
        { "SysTabControl32", w32_tab_proc }, { "SysHeader32", w32_header_proc }, { "ToolbarWindow32", w32_toolbar_proc },
        { "ReBarWindow32", w32_rebar_proc }, { "msctls_statusbar32", w32_statusbar_proc },
        { "msctls_progress32", w32_progress_proc }, { "msctls_trackbar32", w32_trackbar_proc },
        { "msctls_updown32", w32_updown_proc }, { "SysDateTimePick32", w32_datetime_proc },
        { "SysMonthCal32", w32_monthcal_proc }, { "ComboBoxEx32", w32_comboboxex_proc },
        { "msctls_hotkey32", w32_hotkey_proc }, { NULL, NULL } };
    for (int i = 0; ctl[i].name; i++) add_class(ctl[i].name, 8, ctl[i].proc, 0, NULL, NULL);   /* CS_DBLCLKS */
    static const char *sys[] = { "MDICLIENT", "tooltips_class32", "SysAnimate32", "RichEdit20A", "RICHEDIT", "#32769", NULL };
    for (int i = 0; sys[i]; i++) add_class(sys[i], 0, DefWindowProcA, 0, NULL, NULL);
    add_class("#32770", 0, dlg_wndproc, 12, NULL, NULL);
    WND *d = calloc(1, sizeof *d);
    d->cls = find_class("#32769"); d->proc = DefWindowProcA; d->style = 0x10000000;
    d->rc.right = 1024; d->rc.bottom = 768;
    hdesktop = d->self = w32_handle_new(H_WND, d);
}

WORD RegisterClassA(const WNDCLASSA *wc)
{
    init_classes();
    return add_class(wc->lpszClassName, wc->style, wc->lpfnWndProc, wc->cbWndExtra, wc->hbrBackground, wc->hCursor);
}

WORD RegisterClassExA(const WNDCLASSEXA *wc)
{
    init_classes();
    return add_class(wc->lpszClassName, wc->style, wc->lpfnWndProc, wc->cbWndExtra, wc->hbrBackground, wc->hCursor);
}

BOOL UnregisterClassA(const char *name, HINSTANCE inst)
{
    w32_lock();
    for (WCLASS **p = &classes; *p; p = &(*p)->next)
        if (!strcasecmp((*p)->name, name)) { WCLASS *c = *p; *p = c->next; w32_unlock(); return 1; }
    w32_unlock();
    return 0;
}

int GetClassNameA(HWND h, char *buf, int n)
{
    WND *w = wnd(h);
    if (!w || n <= 0) return 0;
    snprintf(buf, n, "%s", w->cls->name);
    return (int)strlen(buf);
}

/* procedures handed out through GetWindowLong(GWL_WNDPROC) are small handles, since a LONG
   cannot hold a 64-bit address; CallWindowProc and SetWindowLong take them back */
#define H_PROC 104
static HANDLE proc_handle(WNDPROC p)
{
    w32_lock();
    for (size_t i = 0; i < ntab; i++)
        if (tab[i].type == H_PROC && tab[i].obj == (void *)p) { w32_unlock(); return (HANDLE)(intptr_t)(HBASE + i * 4); }
    w32_unlock();
    return w32_handle_new(H_PROC, (void *)p);
}

static WNDPROC proc_from(uintptr_t v)
{
    void *p = w32_handle_get((HANDLE)v, H_PROC);
    return p ? (WNDPROC)p : (WNDPROC)v;
}

static LRESULT call_proc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    WND *w = wnd(h);
    WNDPROC p = w ? w->proc : NULL;
    return p ? p(h, msg, wp, lp) : 0;
}

/* a message sent from another thread runs its window procedure on the sending thread */
LRESULT SendMessageA(HWND h, UINT msg, WPARAM wp, LPARAM lp) { return call_proc(h, msg, wp, lp); }
LRESULT SendMessage(HWND h, UINT msg, WPARAM wp, LPARAM lp) { return call_proc(h, msg, wp, lp); }

LRESULT CallWindowProcA(void *proc, HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    WNDPROC p = proc_from((uintptr_t)proc);
    return p ? p(h, msg, wp, lp) : 0;
}

static void set_text(WND *w, const char *s)
{
    w32_lock();
    free(w->text);
    w->text = strdup(s ? s : "");
    w32_unlock();
}

/* for controls*.c: a control's state, its text (a copy, freed by the caller) */
void *w32_ctl(HWND h) { WND *w = wnd(h); return w ? w->ctl : NULL; }
void w32_set_ctl(HWND h, void *c) { WND *w = wnd(h); if (w) w->ctl = c; }
void *w32_bars(HWND h) { WND *w = wnd(h); if (w && !w->bars) w->bars = calloc(2, 8 * sizeof(int)); return w ? w->bars : NULL; }
char *w32_get_text(HWND h)
{
    WND *w = wnd(h);
    w32_lock();
    char *t = strdup(w && w->text ? w->text : "");
    w32_unlock();
    return t;
}
void w32_put_text(HWND h, const char *s) { WND *w = wnd(h); if (w) set_text(w, s); }

LRESULT DefWindowProcA(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    WND *w = wnd(h);
    if (!w) return 0;
    switch (msg) {
    case WM_NCCREATE:
        if (lp) set_text(w, ((CREATESTRUCTA *)LP2PTR(lp))->lpszName);
        return 1;
    case WM_SETTEXT:
        set_text(w, LP2PTR(lp));
        return 1;
    case WM_GETTEXT: {
        if (!wp || !lp) return 0;
        w32_lock();
        const char *t = w->text ? w->text : "";
        size_t n = strlen(t);
        if (n > wp - 1) n = wp - 1;
        memcpy(LP2PTR(lp), t, n);
        ((char *)LP2PTR(lp))[n] = 0;
        w32_unlock();
        return (LRESULT)n;
    }
    case WM_GETTEXTLENGTH:
        return w->text ? (LRESULT)strlen(w->text) : 0;
    case WM_CLOSE:
        DestroyWindow(h);
        return 0;
    case 0x0205: {                                 /* WM_RBUTTONUP: WM_CONTEXTMENU at the screen point */
        POINT p = { (short)(lp & 0xFFFF), (short)((DWORD)lp >> 16) };
        ClientToScreen(h, &p);
        call_proc(h, 0x007B, (WPARAM)PTR2LP(h), (LPARAM)((p.x & 0xFFFF) | (p.y << 16)));
        return 0;
    }
    case 0x0101: case 0x0105:                      /* the menu key, Shift+F10: WM_CONTEXTMENU from the keyboard */
        if (wp == 0x5D || (wp == 0x79 && (GetKeyState(0x10) & 0x8000))) call_proc(h, 0x007B, (WPARAM)PTR2LP(h), -1);
        return 0;
    case 0x0112:                                   /* WM_SYSCOMMAND: close, minimize, maximize, restore */
        switch (wp & 0xFFF0) {
        case 0xF060: call_proc(h, WM_CLOSE, 0, 0); break;
        case 0xF020: ShowWindow(h, 6); break;
        case 0xF030: ShowWindow(h, 3); break;
        case 0xF120: ShowWindow(h, 9); break;
        }
        return 0;
    case 0x0104:                                   /* WM_SYSKEYDOWN: Alt+F4 closes the top-level window */
        if (wp == 0x73) { HWND t = h; while (wnd(t) && (wnd(t)->style & 0x40000000)) t = wnd(t)->parent; call_proc(t, 0x0112, 0xF060, 0); }
        return 0;
    case 0x007B:                                   /* WM_CONTEXTMENU: a child's goes on to its parent */
        if ((w->style & 0x40000000) && w->parent && w->parent != hdesktop) return call_proc(w->parent, msg, wp, lp);
        return 0;
    }
    return 0;
}

LRESULT DefFrameProcA(HWND h, HWND client, UINT msg, WPARAM wp, LPARAM lp) { return DefWindowProcA(h, msg, wp, lp); }
LRESULT DefMDIChildProcA(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    WND *w = wnd(h), *c = w ? wnd(w->parent) : NULL;   /* WM_CLOSE: the MDI client destroys the child (WM_MDIDESTROY) */
    if (msg == WM_CLOSE && c && !strcasecmp(c->cls->name, "MDICLIENT")) return SendMessageA(c->self, 0x0221, PTR2LP(h), 0);
    return DefWindowProcA(h, msg, wp, lp);
}

HWND GetParent(HWND h)
{
    WND *w = wnd(h);
    if (!w) return NULL;
    return (w->style & 0x40000000) ? w->parent : w->owner;
}

HWND CreateWindowExA(DWORD ex, const char *cls, const char *name, DWORD style, int x, int y, int cx, int cy,
                     HWND parent, HMENU menu, HINSTANCE inst, void *param)
{
    init_classes();
    WCLASS *c = find_class(cls);
    if (!c) return NULL;
    WND *w = calloc(1, sizeof *w);
    w->cls = c; w->proc = c->proc; w->style = style; w->exstyle = ex; w->tid = tid_now();
    if ((int)x == (int)0x80000000) { x = 0; y = 0; }
    if ((int)cx == (int)0x80000000) { cx = 640; cy = 480; }
    w->rc.left = x; w->rc.top = y; w->rc.right = x + cx; w->rc.bottom = y + cy;
    if (style & 0x40000000) { w->parent = parent ? parent : hdesktop; w->id = (LONG)(intptr_t)menu; }
    else { w->parent = hdesktop; w->owner = parent; }
    w->nextra = c->cbWndExtra;
    w->extra = calloc(1, w->nextra + 4);
    w->text = strdup("");
    HWND h = w->self = w32_handle_new(H_WND, w);
    /* CREATESTRUCT and its strings in low memory: its address travels in the 32-bit LPARAM */
    size_t ln = name && (uintptr_t)name >= 0x10000 ? strlen(name) + 1 : 1, lc = strlen(c->name) + 1;
    size_t sz = sizeof(CREATESTRUCTA) + ln + lc;
    CREATESTRUCTA *cs = w32_lowalloc(sz);
    char *sn = (char *)(cs + 1), *sc = sn + ln;
    if (ln > 1) memcpy(sn, name, ln); else *sn = 0;
    memcpy(sc, c->name, lc);
    cs->lpCreateParams = param; cs->hInstance = inst; cs->hMenu = menu; cs->hwndParent = parent;
    cs->x = x; cs->y = y; cs->cx = cx; cs->cy = cy; cs->style = style; cs->lpszName = sn; cs->lpszClass = sc; cs->dwExStyle = ex;
    int ok = call_proc(h, WM_NCCREATE, 0, PTR2LP(cs)) && call_proc(h, WM_CREATE, 0, PTR2LP(cs)) != -1;
    w32_lowfree(cs, sz);
    if (!ok) { DestroyWindow(h); return NULL; }
    call_proc(h, WM_SIZE, 0, (LPARAM)((cx & 0xFFFF) | (cy << 16)));
    call_proc(h, WM_MOVE, 0, (LPARAM)((x & 0xFFFF) | (y << 16)));
    if ((w->shown = (style & 0x10000000) != 0)) call_proc(h, WM_SHOWWINDOW, 1, 0);
    return h;
}

HWND CreateWindowA(const char *cls, const char *name, DWORD style, int x, int y, int cx, int cy,
                   HWND parent, HMENU menu, HINSTANCE inst, void *param)
{
    return CreateWindowExA(0, cls, name, style, x, y, cx, cy, parent, menu, inst, param);
}

BOOL IsWindow(HWND h) { return wnd(h) != NULL; }

/* children of p in creation order */
static int children(HWND p, HWND *out, int max)
{
    int n = 0;
    w32_lock();
    for (size_t i = 0; i < ntab; i++)
        if (tab[i].type == H_WND && ((WND *)tab[i].obj)->parent == p && ((WND *)tab[i].obj)->self != p) {
            if (n < max) out[n] = ((WND *)tab[i].obj)->self;
            n++;
        }
    w32_unlock();
    return n;
}

BOOL DestroyWindow(HWND h)
{
    WND *w = wnd(h);
    if (!w || h == hdesktop) return 0;
    call_proc(h, WM_DESTROY, 0, 0);
    HWND kids[256];
    int n = children(h, kids, 256);
    for (int i = 0; i < n && i < 256; i++) DestroyWindow(kids[i]);
    HWND owned[256];                               /* owned windows go too */
    int nowned = 0;
    w32_lock();
    for (size_t i = 0; i < ntab && nowned < 256; i++)
        if (tab[i].type == H_WND && ((WND *)tab[i].obj)->owner == h) owned[nowned++] = (HWND)(intptr_t)(HBASE + i * 4);
    w32_unlock();
    for (int i = 0; i < nowned; i++) DestroyWindow(owned[i]);
    call_proc(h, WM_NCDESTROY, 0, 0);
    w32_lock();
    if (hfocus == h) hfocus = NULL;
    if (hactive == h) hactive = NULL;
    if (hcapture == h) hcapture = NULL;
    w32_handle_free(h);
    w32_unlock();
    if (w->tid != tid_now()) post(w->tid, NULL, 0, 0, 0);   /* wakes a loop of the window's thread waiting for its end */
    return 1;
}

BOOL IsChild(HWND p, HWND h)
{
    for (WND *w = wnd(h); w && (w->style & 0x40000000); w = wnd(w->parent))
        if (w->parent == p) return 1;
    return 0;
}

HWND SetParent(HWND h, HWND p)
{
    WND *w = wnd(h);
    if (!w) return NULL;
    HWND old = w->parent;
    w->parent = p ? p : hdesktop;
    return old;
}

HWND GetWindow(HWND h, UINT cmd)
{
    WND *w = wnd(h);
    if (!w) return NULL;
    HWND sib[1024];
    if (cmd == 4) return w->owner;                 /* GW_OWNER */
    if (cmd == 5) { int n = children(h, sib, 1); return n ? sib[0] : NULL; }   /* GW_CHILD */
    int n = children(w->parent, sib, 1024), i;
    if (n > 1024) n = 1024;
    for (i = 0; i < n && sib[i] != h; i++) ;
    switch (cmd) {
    case 0: return n ? sib[0] : NULL;              /* GW_HWNDFIRST */
    case 1: return n ? sib[n - 1] : NULL;          /* GW_HWNDLAST */
    case 2: return i + 1 < n ? sib[i + 1] : NULL;  /* GW_HWNDNEXT */
    case 3: return i > 0 && i < n ? sib[i - 1] : NULL; /* GW_HWNDPREV */
    }
    return NULL;
}

HWND GetDlgItem(HWND h, int id)
{
    HWND kids[1024];
    int n = children(h, kids, 1024);
    for (int i = 0; i < n && i < 1024; i++) { WND *k = wnd(kids[i]); if (k && k->id == id) return kids[i]; }
    return NULL;
}

int GetDlgCtrlID(HWND h) { WND *w = wnd(h); return w ? w->id : 0; }

typedef BOOL (*WNDENUMPROC)(HWND, LPARAM);
BOOL EnumChildWindows(HWND p, WNDENUMPROC f, LPARAM lp)
{
    HWND kids[1024];
    int n = children(p, kids, 1024);
    for (int i = 0; i < n && i < 1024; i++) if (!f(kids[i], lp) || !EnumChildWindows(kids[i], f, lp)) return 0;
    return 1;
}

BOOL EnumThreadWindows(DWORD tid, WNDENUMPROC f, LPARAM lp)
{
    HWND tops[1024];
    int n = children(hdesktop, tops, 1024);
    for (int i = 0; i < n && i < 1024; i++) { WND *w = wnd(tops[i]); if (w && (DWORD)w->tid == tid && !f(tops[i], lp)) return 0; }
    return 1;
}

DWORD GetWindowThreadProcessId(HWND h, DWORD *pid)
{
    WND *w = wnd(h);
    if (pid) *pid = (DWORD)getpid();
    return w ? (DWORD)w->tid : 0;
}

/* ---- window words, text, properties ---- */
LONG GetWindowLongA(HWND h, int i)
{
    WND *w = wnd(h);
    if (!w) return 0;
    switch (i) {
    case -4: return PTR2LP(proc_handle(w->proc));  /* GWL_WNDPROC */
    case -8: return PTR2LP(w->owner);              /* GWL_HWNDPARENT */
    case -12: return w->id;                        /* GWL_ID */
    case -16: return (LONG)w->style;
    case -20: return (LONG)w->exstyle;
    case -21: return w->userdata;                  /* GWL_USERDATA */
    }
    if (w->isdialog && i == 0) return w->msgresult;    /* DWL_MSGRESULT */
    if (w->isdialog && i == 8) return w->dlguser;      /* DWL_USER */
    if (i < 0 || i + 4 > w->nextra) return 0;
    LONG v;
    memcpy(&v, w->extra + i, 4);
    return v;
}

LONG SetWindowLongA(HWND h, int i, LONG v)
{
    WND *w = wnd(h);
    if (!w) return 0;
    LONG old = GetWindowLongA(h, i);
    switch (i) {
    case -4: w->proc = proc_from((uint32_t)v); return old;
    case -8: w->owner = LP2PTR(v); return old;
    case -12: w->id = v; return old;
    case -16: w->style = (DWORD)v; return old;
    case -20: w->exstyle = (DWORD)v; return old;
    case -21: w->userdata = v; return old;
    }
    if (w->isdialog && i == 0) { w->msgresult = v; return old; }
    if (w->isdialog && i == 8) { w->dlguser = v; return old; }
    if (i >= 0 && i + 4 <= w->nextra) memcpy(w->extra + i, &v, 4);
    return old;
}

LONG GetWindowLong(HWND h, int i) { return GetWindowLongA(h, i); }
LONG SetWindowLong(HWND h, int i, LONG v) { return SetWindowLongA(h, i, v); }

BOOL SetWindowTextA(HWND h, const char *s)
{
    if (!wnd(h)) return 0;
    size_t n = strlen(s ? s : "") + 1;
    char *low = w32_lowalloc(n);
    memcpy(low, s ? s : "", n);
    LRESULT r = call_proc(h, WM_SETTEXT, 0, PTR2LP(low));
    w32_lowfree(low, n);
    return r != 0;
}

BOOL SetWindowTextW(HWND h, const uint16_t *s)
{
    char buf[4096];
    size_t o = 0;
    for (; s && *s && o + 4 < sizeof buf; s++) {        /* UTF-16 (BMP) to UTF-8 */
        unsigned c = *s;
        if (c < 0x80) buf[o++] = (char)c;
        else if (c < 0x800) { buf[o++] = (char)(0xC0 | c >> 6); buf[o++] = (char)(0x80 | (c & 0x3F)); }
        else { buf[o++] = (char)(0xE0 | c >> 12); buf[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); buf[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    buf[o] = 0;
    return SetWindowTextA(h, buf);
}

int GetWindowTextA(HWND h, char *buf, int n)
{
    if (!wnd(h) || n <= 0) return 0;
    char *low = w32_lowalloc(n);
    LRESULT r = call_proc(h, WM_GETTEXT, (WPARAM)n, PTR2LP(low));
    memcpy(buf, low, n);
    buf[n - 1] = 0;
    w32_lowfree(low, n);
    return (int)r;
}

int GetWindowTextLengthA(HWND h) { return wnd(h) ? call_proc(h, WM_GETTEXTLENGTH, 0, 0) : 0; }
BOOL SetDlgItemTextA(HWND h, int id, const char *s) { return SetWindowTextA(GetDlgItem(h, id), s); }
UINT GetDlgItemTextA(HWND h, int id, char *s, int n) { return (UINT)GetWindowTextA(GetDlgItem(h, id), s, n); }
LRESULT SendDlgItemMessageA(HWND h, int id, UINT m, WPARAM wp, LPARAM lp) { return call_proc(GetDlgItem(h, id), m, wp, lp); }

static PROP **find_prop(WND *w, const char *name)
{
    for (PROP **p = &w->props; *p; p = &(*p)->next) {
        if ((uintptr_t)name < 0x10000 ? (*p)->atom == (uintptr_t)name : ((*p)->name && !strcmp((*p)->name, name)))
            return p;
    }
    return NULL;
}

BOOL SetPropA(HWND h, const char *name, HANDLE v)
{
    WND *w = wnd(h);
    if (!w) return 0;
    w32_lock();
    PROP **p = find_prop(w, name);
    if (p) (*p)->value = v;
    else {
        PROP *n = calloc(1, sizeof *n);
        if ((uintptr_t)name < 0x10000) n->atom = (uintptr_t)name; else n->name = strdup(name);
        n->value = v; n->next = w->props; w->props = n;
    }
    w32_unlock();
    return 1;
}

HANDLE GetPropA(HWND h, const char *name)
{
    WND *w = wnd(h);
    if (!w) return NULL;
    w32_lock();
    PROP **p = find_prop(w, name);
    HANDLE v = p ? (*p)->value : NULL;
    w32_unlock();
    return v;
}

HANDLE RemovePropA(HWND h, const char *name)
{
    WND *w = wnd(h);
    if (!w) return NULL;
    w32_lock();
    PROP **p = find_prop(w, name), *d;
    HANDLE v = NULL;
    if (p) { d = *p; v = d->value; *p = d->next; free(d->name); free(d); }
    w32_unlock();
    return v;
}

/* ---- rectangles, visibility, focus ---- */
static POINT origin(HWND h)                        /* screen position of a window's client area */
{
    POINT o = { 0, 0 };
    for (WND *w = wnd(h); w && w->self != hdesktop; w = wnd(w->parent)) { o.x += w->rc.left; o.y += w->rc.top; }
    return o;
}

BOOL GetClientRect(HWND h, RECT *r)
{
    WND *w = wnd(h);
    if (!w || !r) return 0;
    r->left = r->top = 0; r->right = w->rc.right - w->rc.left; r->bottom = w->rc.bottom - w->rc.top;
    return 1;
}

BOOL GetWindowRect(HWND h, RECT *r)
{
    WND *w = wnd(h);
    if (!w || !r) return 0;
    POINT o = origin(h);
    r->left = o.x; r->top = o.y; r->right = o.x + w->rc.right - w->rc.left; r->bottom = o.y + w->rc.bottom - w->rc.top;
    return 1;
}

BOOL ClientToScreen(HWND h, POINT *p) { POINT o = origin(h); p->x += o.x; p->y += o.y; return wnd(h) != NULL; }
BOOL ScreenToClient(HWND h, POINT *p) { POINT o = origin(h); p->x -= o.x; p->y -= o.y; return wnd(h) != NULL; }

int MapWindowPoints(HWND from, HWND to, POINT *p, UINT n)
{
    POINT a = origin(from), b = origin(to);
    for (UINT i = 0; i < n; i++) { p[i].x += a.x - b.x; p[i].y += a.y - b.y; }
    return (int)(((a.y - b.y) & 0xFFFF) << 16 | ((a.x - b.x) & 0xFFFF));
}

BOOL SetWindowPos(HWND h, HWND after, int x, int y, int cx, int cy, UINT f)
{
    WND *w = wnd(h);
    if (!w) return 0;
    if (f & 2) { x = w->rc.left; y = w->rc.top; }          /* SWP_NOMOVE */
    if (f & 1) { cx = w->rc.right - w->rc.left; cy = w->rc.bottom - w->rc.top; } /* SWP_NOSIZE */
    int moved = x != w->rc.left || y != w->rc.top, sized = cx != w->rc.right - w->rc.left || cy != w->rc.bottom - w->rc.top;
    w->rc.left = x; w->rc.top = y; w->rc.right = x + cx; w->rc.bottom = y + cy;
    if (f & 0x40) w->style |= 0x10000000;                   /* SWP_SHOWWINDOW */
    if (f & 0x80) w->style &= ~0x10000000u;                 /* SWP_HIDEWINDOW */
    if (sized) call_proc(h, WM_SIZE, 0, (LPARAM)((cx & 0xFFFF) | (cy << 16)));
    if (moved) call_proc(h, WM_MOVE, 0, (LPARAM)((x & 0xFFFF) | (y << 16)));
    return 1;
}

BOOL MoveWindow(HWND h, int x, int y, int cx, int cy, BOOL repaint) { return SetWindowPos(h, NULL, x, y, cx, cy, 4); }

BOOL ShowWindow(HWND h, int cmd)
{
    WND *w = wnd(h);
    if (!w) return 0;
    BOOL was = (w->style & 0x10000000) != 0;
    w->style &= ~(0x20000000u | 0x01000000u);
    if (cmd == 0) w->style &= ~0x10000000u;
    else {
        w->style |= 0x10000000;
        if (cmd == 2 || cmd == 6 || cmd == 7) w->style |= 0x20000000;   /* minimized */
        if (cmd == 3) w->style |= 0x01000000;                           /* maximized */
    }
    if (was != (cmd != 0)) call_proc(h, WM_SHOWWINDOW, cmd != 0, 0);
    if (cmd != 0 && !w->shown) {                   /* shown the first time: WM_SIZE and WM_MOVE, as Windows sends them */
        w->shown = 1;
        call_proc(h, WM_SIZE, 0, (LPARAM)(((w->rc.right - w->rc.left) & 0xFFFF) | ((w->rc.bottom - w->rc.top) << 16)));
        call_proc(h, WM_MOVE, 0, (LPARAM)((w->rc.left & 0xFFFF) | (w->rc.top << 16)));
    }
    return was;
}

BOOL IsWindowVisible(HWND h)
{
    for (WND *w = wnd(h); w; w = (w->style & 0x40000000) ? wnd(w->parent) : NULL)
        if (!(w->style & 0x10000000)) return 0;
    return wnd(h) != NULL;
}

BOOL IsIconic(HWND h) { WND *w = wnd(h); return w && (w->style & 0x20000000); }
BOOL IsZoomed(HWND h) { WND *w = wnd(h); return w && (w->style & 0x01000000); }
BOOL IsWindowEnabled(HWND h) { WND *w = wnd(h); return w && !(w->style & 0x08000000); }

BOOL EnableWindow(HWND h, BOOL on)
{
    WND *w = wnd(h);
    if (!w) return 0;
    BOOL wasdisabled = (w->style & 0x08000000) != 0;
    if (on) w->style &= ~0x08000000u; else w->style |= 0x08000000;
    if (wasdisabled == !!on) call_proc(h, WM_ENABLE, on != 0, 0);
    return wasdisabled;
}

BOOL UpdateWindow(HWND h) { return wnd(h) != NULL; }
BOOL InvalidateRect(HWND h, const RECT *r, BOOL erase) { return 1; }
BOOL ValidateRect(HWND h, const RECT *r) { return 1; }
BOOL RedrawWindow(HWND h, const RECT *r, HANDLE rgn, UINT f) { return 1; }
BOOL AdjustWindowRect(RECT *r, DWORD style, BOOL menu) { return 1; }
BOOL AdjustWindowRectEx(RECT *r, DWORD style, BOOL menu, DWORD ex) { return 1; }
HWND GetDesktopWindow(void) { init_classes(); return hdesktop; }

HWND GetFocus(void) { return hfocus; }
HWND SetFocus(HWND h)
{
    HWND old = hfocus;
    if (h && !wnd(h)) return NULL;
    if (old == h) return old;
    hfocus = h;
    if (old) call_proc(old, WM_KILLFOCUS, (WPARAM)PTR2LP(h), 0);
    if (h) call_proc(h, WM_SETFOCUS, (WPARAM)PTR2LP(old), 0);
    return old;
}
HWND GetActiveWindow(void) { return hactive; }
HWND SetActiveWindow(HWND h) { HWND o = hactive; hactive = h; return o; }
HWND GetForegroundWindow(void) { return hactive; }
BOOL SetForegroundWindow(HWND h) { if (!wnd(h)) return 0; hactive = h; return 1; }
BOOL BringWindowToTop(HWND h) { return wnd(h) != NULL; }
HWND GetCapture(void) { return hcapture; }
HWND SetCapture(HWND h) { HWND o = hcapture; hcapture = h; return o; }
BOOL ReleaseCapture(void) { hcapture = NULL; return 1; }

/* ---- message queues ---- */
typedef struct QMSG { MSG m; struct QMSG *next; } QMSG;
typedef struct TIMER { HWND hwnd; uintptr_t id; UINT ms; long long due; void *proc; struct TIMER *next; } TIMER;
typedef struct QUEUE { int tid; QMSG *head, *tail; int quit, quitcode; pthread_cond_t cv; TIMER *timers; struct QUEUE *next; } QUEUE;
#define queues (S->queues)

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (long long)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

static QUEUE *queue_of(int tid)                    /* called locked */
{
    for (QUEUE *q = queues; q; q = q->next) if (q->tid == tid) return q;
    QUEUE *q = calloc(1, sizeof *q);
    q->tid = tid;
    pthread_condattr_t a;
    pthread_condattr_init(&a);
    pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
    pthread_cond_init(&q->cv, &a);
    q->next = queues; queues = q;
    return q;
}

static BOOL post(int tid, HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    QMSG *e = calloc(1, sizeof *e);
    e->m.hwnd = h; e->m.message = msg; e->m.wParam = wp; e->m.lParam = lp;
    e->m.time = (DWORD)now_ms(); e->m.pt = cursorpos;
    w32_lock();
    QUEUE *q = queue_of(tid);
    if (q->tail) q->tail->next = e; else q->head = e;
    q->tail = e;
    pthread_cond_broadcast(&q->cv);
    w32_unlock();
    return 1;
}

BOOL PostMessageA(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    if (!h) return post(tid_now(), NULL, msg, wp, lp);
    WND *w = wnd(h);
    return w ? post(w->tid, h, msg, wp, lp) : 0;
}
BOOL PostMessage(HWND h, UINT msg, WPARAM wp, LPARAM lp) { return PostMessageA(h, msg, wp, lp); }
BOOL PostThreadMessageA(DWORD tid, UINT msg, WPARAM wp, LPARAM lp) { return post((int)tid, NULL, msg, wp, lp); }

void PostQuitMessage(int code)
{
    w32_lock();
    QUEUE *q = queue_of(tid_now());
    q->quit = 1; q->quitcode = code;
    pthread_cond_broadcast(&q->cv);
    w32_unlock();
}

static int matches(const MSG *m, HWND h, UINT lo, UINT hi)
{
    if (h == (HWND)(intptr_t)-1) { if (m->hwnd) return 0; }
    else if (h && m->hwnd != h && !IsChild(h, m->hwnd)) return 0;
    return (lo == 0 && hi == 0) || (m->message >= lo && m->message <= hi);
}

/* the keyboard's and mouse buttons' state follows the input messages as they are taken from the queue */
static void key_state(const MSG *m)
{
    UINT msg = m->message, k = m->wParam & 0xFF;
    if (msg == 0x100 || msg == 0x104) { if (!(S->keys[k] & 0x80)) S->keys[k] ^= 1; S->keys[k] |= 0x80; }   /* WM_(SYS)KEYDOWN */
    else if (msg == 0x101 || msg == 0x105) S->keys[k] &= ~0x80;                                           /* WM_(SYS)KEYUP */
    else if (msg >= 0x201 && msg <= 0x209) {                                                              /* mouse buttons */
        static const BYTE vk[] = { 1, 2, 4 };                                                             /* VK_LBUTTON, RBUTTON, MBUTTON */
        BYTE *b = &S->keys[vk[(msg - 0x201) / 3]];
        if ((msg - 0x201) % 3 == 1) *b &= ~0x80; else *b |= 0x80;
    }
}

/* takes the next message of this thread's queue; wait: block until one comes. Called locked. */
static int take(QUEUE *q, MSG *out, HWND h, UINT lo, UINT hi, int remove, int wait)
{
    for (;;) {
        for (QMSG **p = &q->head, *prev = NULL; *p; prev = *p, p = &(*p)->next) {
            if (!matches(&(*p)->m, h, lo, hi)) continue;
            QMSG *e = *p;
            *out = e->m;
            if (remove) {
                key_state(&e->m);
                *p = e->next;
                if (q->tail == e) q->tail = prev;
                free(e);
            }
            return 1;
        }
        if (q->quit) {
            memset(out, 0, sizeof *out);
            out->message = WM_QUIT; out->wParam = (WPARAM)q->quitcode;
            if (remove) q->quit = 0;
            return 1;
        }
        long long t = now_ms(), next = -1;
        for (TIMER *k = q->timers; k; k = k->next) {
            if (k->due <= t && (!h || k->hwnd == h)) {
                memset(out, 0, sizeof *out);
                out->hwnd = k->hwnd; out->message = WM_TIMER; out->wParam = (WPARAM)k->id; out->time = (DWORD)t;
                if (remove) k->due = t + k->ms;
                return 1;
            }
            if (next < 0 || k->due < next) next = k->due;
        }
        if (!wait) return 0;
        if (next < 0) pthread_cond_wait(&q->cv, &g_lock);
        else {
            struct timespec ts = { next / 1000, (next % 1000) * 1000000 };
            pthread_cond_timedwait(&q->cv, &g_lock, &ts);
        }
    }
}

BOOL GetMessageA(MSG *m, HWND h, UINT lo, UINT hi)
{
    w32_lock();
    take(queue_of(tid_now()), m, h, lo, hi, 1, 1);
    w32_unlock();
    return m->message != WM_QUIT;
}

BOOL PeekMessageA(MSG *m, HWND h, UINT lo, UINT hi, UINT flags)
{
    w32_lock();
    int r = take(queue_of(tid_now()), m, h, lo, hi, flags & 1, 0);
    w32_unlock();
    return r;
}

BOOL WaitMessage(void)
{
    MSG m;
    w32_lock();
    take(queue_of(tid_now()), &m, NULL, 0, 0, 0, 1);
    w32_unlock();
    return 1;
}

/* a key that types a character also posts its WM_CHAR, as the US keyboard types it with the shift and
   caps lock state of the moment; Ctrl with a letter types its control character */
BOOL TranslateMessage(const MSG *m)
{
    if (!m || m->message != 0x100) return 0;           /* WM_KEYDOWN */
    UINT k = m->wParam, c = 0;
    int shift = (S->keys[0x10] & 0x80) != 0, ctrl = (S->keys[0x11] & 0x80) != 0, caps = S->keys[0x14] & 1;
    static const char digits[] = ")!@#$%^&*(", oem[] = ";=,-./`", oem_s[] = ":+<_>?~", oem2[] = "[\\]'", oem2_s[] = "{|}\"";
    if (k >= 'A' && k <= 'Z') c = ctrl ? k - 'A' + 1 : (shift != caps) ? k : k + 32;
    else if (ctrl) c = 0;
    else if (k >= '0' && k <= '9') c = shift ? (UINT)digits[k - '0'] : k;
    else if (k == ' ' || k == 8 || k == 9 || k == 13 || k == 27) c = k;
    else if (k >= 0x60 && k <= 0x69) c = '0' + k - 0x60;   /* numeric keypad */
    else if (k >= 0x6A && k <= 0x6F && k != 0x6C) c = "*+ -./"[k - 0x6A];
    else if (k >= 0xBA && k <= 0xC0) c = (UINT)(unsigned char)(shift ? oem_s : oem)[k - 0xBA];
    else if (k >= 0xDB && k <= 0xDE) c = (UINT)(unsigned char)(shift ? oem2_s : oem2)[k - 0xDB];
    if (!c) return 0;
    WND *w = wnd(m->hwnd);
    if (!w) return 0;
    /* first in the queue: a user's keys are input, which comes after posted messages such as this one */
    QMSG *e = calloc(1, sizeof *e);
    e->m = *m;
    e->m.message = 0x102; e->m.wParam = c;
    w32_lock();
    QUEUE *q = queue_of(w->tid);
    e->next = q->head; q->head = e;
    if (!q->tail) q->tail = e;
    pthread_cond_broadcast(&q->cv);
    w32_unlock();
    return 1;
}

LRESULT DispatchMessageA(const MSG *m)
{
    if (m->message == WM_TIMER) {
        void *proc = NULL;
        w32_lock();
        for (TIMER *k = queue_of(tid_now())->timers; k; k = k->next)
            if (k->hwnd == m->hwnd && k->id == m->wParam) proc = k->proc;
        w32_unlock();
        if (proc) { ((void (*)(HWND, UINT, uintptr_t, DWORD))proc)(m->hwnd, WM_TIMER, m->wParam, m->time); return 0; }
    }
    return m->hwnd ? call_proc(m->hwnd, m->message, m->wParam, m->lParam) : 0;
}

uintptr_t SetTimer(HWND h, uintptr_t id, UINT ms, void *proc)
{
    WND *w = wnd(h);
    if (h && !w) return 0;
    w32_lock();
    QUEUE *q = queue_of(w ? w->tid : tid_now());
    TIMER *k;
    for (k = q->timers; k && !(k->hwnd == h && k->id == id); k = k->next) ;
    if (!k) { k = calloc(1, sizeof *k); k->next = q->timers; q->timers = k; }
    if (!h && !id) id = (uintptr_t)k & 0x7FFFFFFF;
    k->hwnd = h; k->id = id; k->ms = ms; k->proc = proc; k->due = now_ms() + ms;
    pthread_cond_broadcast(&q->cv);
    w32_unlock();
    return id;
}

BOOL KillTimer(HWND h, uintptr_t id)
{
    WND *w = wnd(h);
    w32_lock();
    QUEUE *q = queue_of(w ? w->tid : tid_now());
    for (TIMER **p = &q->timers; *p; p = &(*p)->next)
        if ((*p)->hwnd == h && (*p)->id == id) { TIMER *k = *p; *p = k->next; free(k); w32_unlock(); return 1; }
    w32_unlock();
    return 0;
}

UINT RegisterWindowMessageA(const char *name)
{
    char **names = S->msgnames;
    int n = S->nmsgnames;
    w32_lock();
    for (int i = 0; i < n; i++) if (!strcmp(names[i], name)) { w32_unlock(); return 0xC000 + i; }
    if (n < 256) names[n] = strdup(name);
    UINT r = 0xC000 + n++;
    S->nmsgnames = n;
    w32_unlock();
    return r;
}

/* ---- dialogs built from code (there are no dialog templates here) ---- */
typedef LRESULT (*DLGPROC)(HWND, UINT, WPARAM, LPARAM);

static LRESULT dlg_wndproc(HWND h, UINT msg, WPARAM wp, LPARAM lp)
{
    WND *w = wnd(h);
    DLGPROC p = w ? (DLGPROC)w->dlgproc : NULL;
    LRESULT r = p ? p(h, msg, wp, lp) : 0;
    if (!r) {
        if (msg == WM_CLOSE) { if (w && w->isdialog) { w->ended = 1; w->endresult = IDCANCEL; post(w->tid, h, 0, 0, 0); } return 0; }
        return DefWindowProcA(h, msg, wp, lp);
    }
    if (msg == WM_INITDIALOG || (msg >= 0x132 && msg <= 0x138) || msg == 0x2B || msg == 0x2E || msg == 0x2F || msg == 0x37 || msg == 0x39)
        return r;
    return (w = wnd(h)) ? w->msgresult : r;
}

HWND CreateDialogIndirectParamA(HINSTANCE inst, const void *tmpl, HWND parent, void *proc, LPARAM init)
{
    init_classes();
    HWND h = CreateWindowExA(0, "#32770", "", 0x80C80000, 0, 0, 320, 240, parent, NULL, inst, NULL);
    WND *w = wnd(h);
    if (!w) return NULL;
    w->isdialog = 1; w->dlgproc = (WNDPROC)proc;
    if (call_proc(h, WM_INITDIALOG, 0, init)) SetFocus(h);
    return h;
}

HWND CreateDialogParamA(HINSTANCE inst, const char *name, HWND parent, void *proc, LPARAM init)
{
    return CreateDialogIndirectParamA(inst, name, parent, proc, init);
}

BOOL EndDialog(HWND h, int result)
{
    WND *w = wnd(h);
    if (!w) return 0;
    w->ended = 1; w->endresult = result;
    w->style &= ~0x10000000u;
    post(w->tid, h, 0, 0, 0);                      /* wakes the modal loop */
    return 1;
}

/* the dialog keyboard: Tab moves to the next WS_TABSTOP control, the arrows move within a group, Enter
   is the default button's click (WM_COMMAND to the dialog), Escape is IDCANCEL's; unless the control
   asks for the key (WM_GETDLGCODE, whose lParam is the message). The rest is translated and dispatched. */
short GetKeyState(int);
static LRESULT dlg_code(HWND ctl, const MSG *m)
{
    MSG *low = w32_lowalloc(sizeof(MSG));
    *low = *m;
    LRESULT r = call_proc(ctl, 0x0087, m->wParam, PTR2LP(low));
    w32_lowfree(low, sizeof(MSG));
    return r;
}

static int dlg_can_focus(HWND c, DWORD need)
{
    WND *w = wnd(c);
    return w && (w->style & 0x10000000) && !(w->style & 0x08000000) && (w->style & need) == need;
}

/* the next control (back: the previous) from ctl among the dialog's own children: with WS_TABSTOP, or
   within ctl's group (WS_GROUP starts one) */
static HWND dlg_next(HWND dlg, HWND ctl, int back, int group)
{
    HWND kids[1024];
    int n = children(dlg, kids, 1024), i;
    if (n > 1024) n = 1024;
    while (ctl && ctl != dlg && GetParent(ctl) != dlg) ctl = GetParent(ctl);
    for (i = 0; i < n && kids[i] != ctl; i++) ;
    if (i == n) return NULL;
    int first = 0, last = n - 1;
    if (group) {
        for (first = i; first > 0 && !(wnd(kids[first])->style & 0x20000); first--) ;
        for (last = i + 1; last < n && !(wnd(kids[last])->style & 0x20000); last++) ;
        last--;
    }
    int len = last - first + 1;
    for (int k = 1; k < len; k++) {
        HWND c = kids[first + ((i - first) + (back ? len - k : k)) % len];
        if (dlg_can_focus(c, group ? 0 : 0x10000)) return c;
    }
    return NULL;
}

static void dlg_click(HWND dlg, int id)
{
    HWND b = GetDlgItem(dlg, id);
    if (!b || IsWindowEnabled(b)) call_proc(dlg, WM_COMMAND, (WPARAM)(id & 0xFFFF), PTR2LP(b));   /* BN_CLICKED */
}

BOOL IsDialogMessageA(HWND h, MSG *m)
{
    if (!wnd(h) || !m->hwnd || (m->hwnd != h && !IsChild(h, m->hwnd))) return 0;
    UINT k = m->wParam;
    if ((m->message == 0x100 || m->message == 0x102) && (k == 9 || k == 13 || k == 27 || (m->message == 0x100 && k >= 0x25 && k <= 0x28))) {
        LRESULT code = dlg_code(m->hwnd, m);
        int wanted = (code & 4) || (k == 9 && (code & 2)) || (k >= 0x25 && k <= 0x28 && (code & 1));   /* WANTALLKEYS, WANTTAB, WANTARROWS */
        if (!wanted && m->message == 0x102) return 1;                  /* the character of a key the dialog took */
        if (!wanted) {
            HWND to;
            if (k == 9) {
                if ((to = dlg_next(h, m->hwnd, GetKeyState(0x10) < 0, 0))) {
                    SetFocus(to);
                    if (dlg_code(to, m) & 8) call_proc(to, 0xB1, 0, -1);  /* DLGC_HASSETSEL: all selected */
                }
            } else if (k == 13) {
                int id = 0;
                if (code & 0x30) id = GetDlgCtrlID(m->hwnd);           /* a push button has the focus */
                else {
                    LRESULT d = call_proc(h, 0x0400, 0, 0);            /* DM_GETDEFID */
                    if (((DWORD)d >> 16) == 0x534B) id = d & 0xFFFF;
                    HWND kids[1024];
                    int n = children(h, kids, 1024);
                    for (int i = 0; !id && i < n && i < 1024; i++) {
                        WND *c = wnd(kids[i]);
                        if (c && !strcasecmp(c->cls->name, "BUTTON") && (c->style & 0xF) == 1) id = c->id;   /* BS_DEFPUSHBUTTON */
                    }
                    if (!id) id = IDOK;
                }
                dlg_click(h, id);
            } else if (k == 27) dlg_click(h, IDCANCEL);
            else if ((to = dlg_next(h, m->hwnd, k == 0x25 || k == 0x26, 1))) {
                SetFocus(to);
                WND *c = wnd(to);
                if (c && (dlg_code(to, m) & 0x40) && (c->style & 0xF) == 9) call_proc(to, 0xF5, 0, 0);   /* an automatic radio button: BM_CLICK */
            }
            return 1;
        }
    }
    TranslateMessage(m);
    DispatchMessageA(m);
    return 1;
}

intptr_t DialogBoxIndirectParamA(HINSTANCE inst, const void *tmpl, HWND parent, void *proc, LPARAM init)
{
    HWND h = CreateDialogIndirectParamA(inst, tmpl, parent, proc, init);
    if (!h) return -1;
    WND *w = wnd(h);
    if (!w->ended) ShowWindow(h, 5);
    int reenable = parent && IsWindowEnabled(parent);
    if (reenable) EnableWindow(parent, 0);
    MSG m;
    while ((w = wnd(h)) && !w->ended) {
        if (!GetMessageA(&m, NULL, 0, 0)) { PostQuitMessage((int)m.wParam); break; }
        if (!IsDialogMessageA(h, &m)) DispatchMessageA(&m);
    }
    intptr_t r = (w = wnd(h)) && w->ended ? w->endresult : -1;
    if (reenable) EnableWindow(parent, 1);
    DestroyWindow(h);
    return r;
}

intptr_t DialogBoxParamA(HINSTANCE inst, const char *name, HWND parent, void *proc, LPARAM init)
{
    return DialogBoxIndirectParamA(inst, name, parent, proc, init);
}

LRESULT DefDlgProcA(HWND h, UINT msg, WPARAM wp, LPARAM lp) { return DefWindowProcA(h, msg, wp, lp); }

/* ---- the rest of the desktop: message boxes, metrics, cursors, keyboard ---- */
int MessageBoxA(HWND h, const char *text, const char *caption, UINT type)
{
    static const int first[] = { 1, 1, 3, 6, 6, 4, 2 }, second[] = { 1, 2, 4, 7, 7, 2, 10 }, third[] = { 1, 2, 5, 2, 7, 2, 11 };
    unsigned kind = type & 0xF;
    if (kind > 6) kind = 0;
    fprintf(stderr, "[MessageBox] %s: %s\n", caption ? caption : "", text ? text : "");
    const char *s = getenv("WIN32STUB_MESSAGEBOX");                /* the ID of the button the user presses */
    int b = s ? atoi(s) : 0;
    if (b && (b == first[kind] || b == second[kind] || b == third[kind])) return b;
    return (type & 0x100) ? second[kind] : first[kind];   /* the default button is pressed */
}

BOOL MessageBeep(UINT t) { return 1; }
BOOL WinHelpA(HWND h, const char *file, UINT cmd, uintptr_t data) { return 0; }
BOOL ExitWindowsEx(UINT f, DWORD reason) { return 0; }
LRESULT CallNextHookEx(HANDLE hk, int code, WPARAM wp, LPARAM lp) { return 0; }
BOOL DrawMenuBar(HWND h) { return wnd(h) != NULL; }
BOOL TranslateMDISysAccel(HWND h, MSG *m) { return 0; }

int GetSystemMetrics(int i)
{
    switch (i) {
    case 0: return 1024;  case 1: return 768;      /* SM_CXSCREEN, SM_CYSCREEN */
    case 2: case 3: case 20: case 21: return 17;   /* scroll bar sizes */
    case 4: return 19;                             /* SM_CYCAPTION */
    case 5: case 6: return 1;                      /* borders */
    case 7: case 8: return 3;                      /* dialog frames */
    case 11: case 12: return 32;                   /* icons */
    case 13: case 14: return 32;                   /* cursors */
    case 15: return 19;                            /* SM_CYMENU */
    case 16: return 1024; case 17: return 768 - 19; /* full screen client area */
    case 32: case 33: return 4;                    /* sizing frames */
    case 49: case 50: return 16;                   /* small icons */
    }
    return 0;
}

DWORD GetSysColor(int i)
{
    static const DWORD c[31] = { 0xC8C8C8, 0x000000, 0xD1B499, 0xDBCDBF, 0xF0F0F0, 0xFFFFFF, 0x646464, 0x000000,
        0x000000, 0x000000, 0xB4B4B4, 0xFCF7F4, 0xABABAB, 0xFF9933, 0xFFFFFF, 0xF0F0F0, 0xA0A0A0, 0x6D6D6D,
        0x000000, 0x000000, 0xFFFFFF, 0x696969, 0xE3E3E3, 0x000000, 0xE1FFFF, 0x000000, 0xCC6600, 0xEAD1B9,
        0xF2E4D7, 0xFF9933, 0xF0F0F0 };
    return i >= 0 && i < 31 ? c[i] : 0;
}

short GetAsyncKeyState(int k) { return k >= 0 && k < 256 && (S->keys[k] & 0x80) ? (short)0x8000 : 0; }
short GetKeyState(int k)
{
    if (k < 0 || k > 255) return 0;
    BYTE v = S->keys[k];
    if (k >= 0xA0 && k <= 0xA5) v |= S->keys[0x10 + (k - 0xA0) / 2] & 0x80;   /* VK_LSHIFT ... VK_RMENU */
    return (short)((v & 0x80 ? 0xFF80 : 0) | (v & 1));
}
BOOL GetCursorPos(POINT *p) { if (p) *p = cursorpos; return 1; }
BOOL SetCursorPos(int x, int y) { cursorpos.x = x; cursorpos.y = y; return 1; }

HCURSOR LoadCursorA(HINSTANCE inst, const char *name) { return w32_handle_new(H_CURSOR, NULL); }
HCURSOR LoadIconA(HINSTANCE inst, const char *name) { return w32_handle_new(H_CURSOR, NULL); }
HANDLE LoadImageA(HINSTANCE inst, const char *name, UINT type, int cx, int cy, UINT f)
{
    return w32_handle_new(type == 0 ? H_BITMAP : H_CURSOR, NULL);
}
HCURSOR CopyIcon(HCURSOR h) { return w32_handle_type(h) == H_CURSOR ? w32_handle_new(H_CURSOR, NULL) : NULL; }
BOOL DestroyIcon(HCURSOR h) { if (w32_handle_type(h) != H_CURSOR) return 0; w32_handle_free(h); return 1; }
BOOL DestroyCursor(HCURSOR h) { return DestroyIcon(h); }
HCURSOR SetCursor(HCURSOR h) { HCURSOR o = curcursor; curcursor = h; return o; }
int ShowCursor(BOOL show) { return show ? ++cursorcount : --cursorcount; }

int LoadStringA(HINSTANCE inst, UINT id, char *buf, int n) { if (buf && n > 0) *buf = 0; return 0; }
int LoadStringW(HINSTANCE inst, UINT id, uint16_t *buf, int n) { if (buf && n > 0) *buf = 0; return 0; }
BOOL CharToOemBuffA(const char *s, char *d, DWORD n) { memmove(d, s, n); return 1; }
BOOL OemToCharBuffA(const char *s, char *d, DWORD n) { memmove(d, s, n); return 1; }

/* ---- menus: items with their command, state and submenu ---- */
typedef struct MITEM { UINT id, flags; HMENU sub; char *text; } MITEM;
typedef struct MENU { MITEM *items; int n; } MENU;

static MENU *menu(HMENU h) { return w32_handle_get(h, H_MENU); }
HMENU CreateMenu(void) { return w32_handle_new(H_MENU, calloc(1, sizeof(MENU))); }
HMENU CreatePopupMenu(void) { return CreateMenu(); }

BOOL DestroyMenu(HMENU h)
{
    MENU *m = menu(h);
    if (!m) return 0;
    for (int i = 0; i < m->n; i++) { if (m->items[i].sub) DestroyMenu(m->items[i].sub); free(m->items[i].text); }
    free(m->items); free(m);
    w32_handle_free(h);
    return 1;
}

BOOL AppendMenuA(HMENU h, UINT flags, uintptr_t id, const char *text)
{
    MENU *m = menu(h);
    if (!m) return 0;
    m->items = realloc(m->items, (m->n + 1) * sizeof(MITEM));
    MITEM *it = &m->items[m->n++];
    memset(it, 0, sizeof *it);
    it->flags = flags & ~0x10u;
    if (flags & 0x10) it->sub = (HMENU)id; else it->id = (UINT)id;     /* MF_POPUP */
    if (!(flags & 0x800) && text && (uintptr_t)text >= 0x10000) it->text = strdup(text);
    return 1;
}

/* the item by position (MF_BYPOSITION) or by command, also in submenus */
static MITEM *find_item(HMENU h, UINT which, UINT flags)
{
    MENU *m = menu(h);
    if (!m) return NULL;
    if (flags & 0x400) return which < (UINT)m->n ? &m->items[which] : NULL;
    for (int i = 0; i < m->n; i++) {
        if (!m->items[i].sub && m->items[i].id == which) return &m->items[i];
        MITEM *s = m->items[i].sub ? find_item(m->items[i].sub, which, flags) : NULL;
        if (s) return s;
    }
    return NULL;
}

int GetMenuItemCount(HMENU h) { MENU *m = menu(h); return m ? m->n : -1; }
UINT GetMenuItemID(HMENU h, int pos) { MENU *m = menu(h); return m && pos >= 0 && pos < m->n && !m->items[pos].sub ? m->items[pos].id : 0xFFFFFFFF; }
HMENU GetSubMenu(HMENU h, int pos) { MENU *m = menu(h); return m && pos >= 0 && pos < m->n ? m->items[pos].sub : NULL; }

UINT GetMenuState(HMENU h, UINT which, UINT flags)
{
    MITEM *it = find_item(h, which, flags);
    if (!it) return 0xFFFFFFFF;
    if (it->sub) { MENU *s = menu(it->sub); return (it->flags & 0xFF) | 0x10 | ((s ? s->n : 0) << 8); }
    return it->flags & 0xFFFF;
}

int EnableMenuItem(HMENU h, UINT which, UINT flags)
{
    MITEM *it = find_item(h, which, flags);
    if (!it) return -1;
    int old = (int)(it->flags & 3);
    it->flags = (it->flags & ~3u) | (flags & 3);                         /* MF_GRAYED, MF_DISABLED */
    return old;
}

DWORD CheckMenuItem(HMENU h, UINT which, UINT flags)
{
    MITEM *it = find_item(h, which, flags);
    if (!it) return 0xFFFFFFFF;
    DWORD old = it->flags & 8;
    it->flags = (it->flags & ~8u) | (flags & 8);                         /* MF_CHECKED */
    return old;
}

BOOL CheckMenuRadioItem(HMENU h, UINT first, UINT last, UINT check, UINT flags)
{
    int found = 0;
    for (UINT i = first; i <= last; i++) {
        MITEM *it = find_item(h, i, flags);
        if (!it) continue;
        if (i == check) { it->flags |= 8 | 0x200; found = 1; } else it->flags &= ~8u;   /* MFT_RADIOCHECK */
    }
    return found;
}

BOOL SetMenu(HWND h, HMENU m) { WND *w = wnd(h); if (!w || (w->style & 0x40000000)) return 0; w->id = PTR2LP(m); return 1; }
HMENU GetMenu(HWND h) { WND *w = wnd(h); return w && !(w->style & 0x40000000) ? LP2PTR(w->id) : NULL; }
