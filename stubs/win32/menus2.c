/* Stand-in for the accelerator tables and popup menus of user32.dll: an accelerator table keeps its
   entries; TranslateAcceleratorA turns a key message that matches one into the WM_COMMAND that Windows
   sends (HIWORD(wParam) 1), keeping the state of Shift, Ctrl and Alt from the key messages it sees
   (GetKeyState is asked too). TrackPopupMenu shows nothing: it answers as a user who picks nothing,
   unless the environment variable WIN32STUB_POPUPMENU names the command of an item of the menu, which
   is then chosen (returned with TPM_RETURNCMD, otherwise sent to the owner as WM_COMMAND). */
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>

#define H_ACCEL 141
#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101
#define WM_CHAR 0x0102
#define WM_SYSKEYDOWN 0x0104
#define WM_SYSKEYUP 0x0105
#define WM_SYSCHAR 0x0106

typedef struct { BYTE fVirt; WORD key, cmd; } ACCEL;           /* 6 bytes, as in the SDK */
typedef struct { int n; ACCEL *a; } ACCTABLE;

LRESULT SendMessageA(HWND h, UINT msg, WPARAM wp, LPARAM lp);
short GetKeyState(int k);
UINT GetMenuState(HANDLE h, UINT which, UINT flags);

HANDLE CreateAcceleratorTableA(const ACCEL *a, int n)
{
    if (!a || n <= 0) return NULL;
    ACCTABLE *t = calloc(1, sizeof *t);
    t->a = malloc(n * sizeof(ACCEL));
    memcpy(t->a, a, n * sizeof(ACCEL));
    t->n = n;
    return w32_handle_new(H_ACCEL, t);
}

BOOL DestroyAcceleratorTable(HANDLE h)
{
    ACCTABLE *t = w32_handle_get(h, H_ACCEL);
    if (!t) return 0;
    w32_handle_free(h);
    free(t->a); free(t);
    return 1;
}

static __thread int mods;                                   /* FSHIFT 4, FCONTROL 8, FALT 0x10 held down */

static int modbit(WPARAM vk) { return vk == 0x10 ? 4 : vk == 0x11 ? 8 : vk == 0x12 ? 0x10 : 0; }

int TranslateAcceleratorA(HWND h, HANDLE acc, const MSG *m)
{
    if (!m) return 0;
    UINT msg = m->message;
    if (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN) mods |= modbit(m->wParam);
    else if (msg == WM_KEYUP || msg == WM_SYSKEYUP) { mods &= ~modbit(m->wParam); return 0; }
    ACCTABLE *t = w32_handle_get(acc, H_ACCEL);
    if (!t || !h) return 0;
    int held = mods | ((GetKeyState(0x10) & 0x8000) ? 4 : 0) | ((GetKeyState(0x11) & 0x8000) ? 8 : 0)
             | ((GetKeyState(0x12) & 0x8000) ? 0x10 : 0) | (msg == WM_SYSKEYDOWN || msg == WM_SYSCHAR ? 0x10 : 0);
    for (int i = 0; i < t->n; i++) {
        ACCEL *a = &t->a[i];
        int hit;
        if (a->fVirt & 1)                                            /* FVIRTKEY: a key with its modifiers */
            hit = (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN) && a->key == (WORD)m->wParam && (a->fVirt & 0x1C) == held;
        else                                                         /* a character */
            hit = (msg == WM_CHAR || msg == WM_SYSCHAR) && a->key == (WORD)m->wParam;
        if (hit) {
            SendMessageA(h, 0x0111, (WPARAM)a->cmd | (1u << 16), 0);  /* WM_COMMAND from an accelerator */
            return 1;
        }
    }
    return 0;
}

int TrackPopupMenu(HANDLE hmenu, UINT flags, int x, int y, int reserved, HWND owner, const RECT *r)
{
    const char *s = getenv("WIN32STUB_POPUPMENU");
    if (!s || !*s) return 0;
    UINT id = (UINT)strtoul(s, NULL, 10);
    if (GetMenuState(hmenu, id, 0) == 0xFFFFFFFF) return 0;
    if (flags & 0x0100) return (int)id;                              /* TPM_RETURNCMD */
    if (!(flags & 0x0080)) SendMessageA(owner, 0x0111, id, 0);       /* unless TPM_NONOTIFY */
    return 1;
}
