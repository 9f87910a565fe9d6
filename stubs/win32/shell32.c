/* Stand-in for shell32.dll: dropped files (an HDROP is a handle of this library naming the list of
   files, which W32StubDropFiles makes as the shell does when a user drops files on a window), and the
   folder browser, which answers as a user who cancels. */
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

#define H_DROP 130                                 /* an HDROP: the dropped files and the drop point */
typedef struct { POINT pt; int n; char **file; } DROP;

/* The shell's part of a drop: files separated by '\n', dropped at (x, y) of the window's client area.
   Posts WM_DROPFILES (wParam: the HDROP) to the window, as the shell does; returns the HDROP. */
HANDLE W32StubDropFiles(HWND h, const char *files, int x, int y)
{
    extern BOOL PostMessageA(HWND, UINT, WPARAM, LPARAM);
    DROP *d = calloc(1, sizeof *d);
    const char *s = files ? files : "";
    d->pt.x = x;
    d->pt.y = y;
    while (*s) {
        const char *e = strchr(s, '\n');
        size_t k = e ? (size_t)(e - s) : strlen(s);
        if (k) {
            d->file = realloc(d->file, sizeof(char *) * (d->n + 1));
            d->file[d->n++] = strndup(s, k);
        }
        s += k + (e ? 1 : 0);
    }
    HANDLE hd = w32_handle_new(H_DROP, d);
    if (h) PostMessageA(h, 0x0233 /* WM_DROPFILES */, (WPARAM)(uintptr_t)hd, 0);
    return hd;
}

/* 0xFFFFFFFF: the number of files; else copies file i (cut to n - 1 characters) and returns its
   length, or with no buffer the length it needs (without the null). */
UINT DragQueryFileA(HANDLE hd, UINT i, char *buf, UINT n)
{
    DROP *d = w32_handle_get(hd, H_DROP);
    if (!d) return 0;
    if (i == 0xFFFFFFFF) return (UINT)d->n;
    if (i >= (UINT)d->n) return 0;
    size_t k = strlen(d->file[i]);
    if (!buf) return (UINT)k;
    if (!n) return 0;
    if (k >= n) k = n - 1;
    memcpy(buf, d->file[i], k);
    buf[k] = 0;
    return (UINT)k;
}

BOOL DragQueryPoint(HANDLE hd, POINT *pt)
{
    DROP *d = w32_handle_get(hd, H_DROP);
    if (!d || !pt) return 0;
    *pt = d->pt;
    return 1;
}

void DragFinish(HANDLE hd)
{
    DROP *d = w32_handle_get(hd, H_DROP);
    if (!d) return;
    for (int i = 0; i < d->n; i++) free(d->file[i]);
    free(d->file);
    free(d);
    w32_handle_free(hd);
}

/* The user cancels the folder browser: no item list. */
void *SHBrowseForFolderA(void *bi) { return NULL; }

BOOL SHGetPathFromIDListA(const void *pidl, char *path)
{
    if (path) *path = 0;
    return 0;
}
