/* Stand-in for the image parts of user32/gdi32/comctl32: bitmaps and icons made from the images the GUI
   library reads (BMP files, the images of ICO files), named bitmap resources, and an image list's drag.
   Bitmaps are gdi32.c's bitmaps (their size kept, their pixels dropped, as everything drawn is).
   A named bitmap resource is the file <name>.bmp in the folder that the setting (environment variable)
   WIN32STUB_RESOURCES names; a resource that no file holds is a blank 16 x 16 placeholder. */
#define _GNU_SOURCE
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <dirent.h>

HGDIOBJ CreateCompatibleBitmap(HDC h, int w, int hgt);
int ImageList_GetImageCount(HANDLE h);

/* width and height of a BMP file's bitmap (BITMAPINFOHEADER or BITMAPCOREHEADER); 0 if it is none */
static int bmp_file_size(const char *path, LONG *w, LONG *h)
{
    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    unsigned char b[26];
    size_t n = fread(b, 1, sizeof b, f);
    fclose(f);
    if (n < 26 || b[0] != 'B' || b[1] != 'M') return 0;
    DWORD hs; memcpy(&hs, b + 14, 4);
    if (hs == 12) { WORD cx, cy; memcpy(&cx, b + 18, 2); memcpy(&cy, b + 20, 2); *w = cx; *h = cy; }
    else if (hs >= 40) { memcpy(w, b + 18, 4); memcpy(h, b + 22, 4); if (*h < 0) *h = -*h; }
    else return 0;
    return *w > 0 && *h > 0;
}

/* the file of a named resource: <name><ext> in WIN32STUB_RESOURCES, the name in any case;
   a numbered resource (MAKEINTRESOURCE) is looked for as #<number><ext> */
static int resource_file(const char *name, const char *ext, char *path, size_t n)
{
    const char *dir = getenv("WIN32STUB_RESOURCES");
    if (!dir || !*dir || !name) return 0;
    char want[300];
    if ((uintptr_t)name < 0x10000) snprintf(want, sizeof want, "#%u%s", (unsigned)(uintptr_t)name, ext);
    else snprintf(want, sizeof want, "%s%s", name, ext);
    DIR *d = opendir(dir);
    if (!d) return 0;
    int found = 0;
    for (struct dirent *e; !found && (e = readdir(d)); )
        if (!strcasecmp(e->d_name, want)) { snprintf(path, n, "%s/%s", dir, e->d_name); found = 1; }
    closedir(d);
    return found;
}

HGDIOBJ LoadBitmapA(HINSTANCE inst, const char *name)
{
    char path[4096];
    LONG w = 16, h = 16;
    if (resource_file(name, ".bmp", path, sizeof path) && !bmp_file_size(path, &w, &h)) { w = 16; h = 16; }
    return CreateCompatibleBitmap(NULL, (int)w, (int)h);
}

/* a device-dependent bitmap of the size that the BITMAPINFOHEADER gives */
HGDIOBJ CreateDIBitmap(HDC hdc, const void *bih, DWORD init, const void *bits, const void *bmi, UINT usage)
{
    if (!bih) return NULL;
    LONG w, h;
    memcpy(&w, (const char *)bih + 4, 4);
    memcpy(&h, (const char *)bih + 8, 4);
    if (h < 0) h = -h;
    if (w <= 0 || h <= 0) return NULL;
    return CreateCompatibleBitmap(hdc, (int)w, (int)h);
}

/* an icon from the image of an icon resource (or of an ICO file): a BITMAPINFOHEADER of twice the icon's
   height (colours and mask) or a PNG image */
HCURSOR CreateIconFromResourceEx(const BYTE *bits, DWORD size, BOOL icon, DWORD ver, int cx, int cy, UINT flags)
{
    static const BYTE png[8] = { 0x89, 'P', 'N', 'G', '\r', '\n', 0x1A, '\n' };
    if (!bits || size < 8) return NULL;
    if (memcmp(bits, png, 8)) {
        DWORD hs; LONG w, h;
        if (size < 40) return NULL;
        memcpy(&hs, bits, 4); memcpy(&w, bits + 4, 4); memcpy(&h, bits + 8, 4);
        if (hs < 40 || w <= 0 || h <= 0) return NULL;
    }
    return w32_handle_new(H_CURSOR, NULL);
}

/* ---- the drag of an image list's image (ImageList_BeginDrag ... ImageList_EndDrag) ---- */
static struct { HANDLE il; int index, hotx, hoty, x, y, shown; HWND lock; } drag;

BOOL ImageList_BeginDrag(HANDLE il, int i, int dx, int dy)
{
    if (w32_handle_type(il) != H_IMAGELIST || i < 0 || i >= ImageList_GetImageCount(il)) return 0;
    memset(&drag, 0, sizeof drag);
    drag.il = il; drag.index = i; drag.hotx = dx; drag.hoty = dy;
    return 1;
}
BOOL ImageList_DragEnter(HWND lock, int x, int y)
{
    if (!drag.il) return 0;
    drag.lock = lock; drag.x = x; drag.y = y; drag.shown = 1;
    return 1;
}
BOOL ImageList_DragMove(int x, int y) { if (!drag.il) return 0; drag.x = x; drag.y = y; return 1; }
BOOL ImageList_DragLeave(HWND lock) { if (!drag.il) return 0; drag.shown = 0; return 1; }
void ImageList_EndDrag(void) { memset(&drag, 0, sizeof drag); }
