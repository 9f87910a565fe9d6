/* Stand-in for comctl32.dll: image lists count their images; the common control classes are the window
   procedures of controls2.c and controls3.c, which user32.c registers. */
#include "win32gui.h"
#include <stdlib.h>
#include <string.h>

typedef struct { int cx, cy, count; } IMAGELIST;

void InitCommonControls(void) { }
BOOL InitCommonControlsEx(const void *icc) { return 1; }

/* DLLVERSIONINFO: cbSize, major, minor, build, platform */
int32_t DllGetVersion(DWORD *info)
{
    if (!info || info[0] < 20) return (int32_t)0x80070057;    /* E_INVALIDARG */
    info[1] = 6; info[2] = 0; info[3] = 0; info[4] = 2;
    return 0;
}

static IMAGELIST *il(HANDLE h) { return w32_handle_get(h, H_IMAGELIST); }

HANDLE ImageList_Create(int cx, int cy, UINT flags, int initial, int grow)
{
    IMAGELIST *l = calloc(1, sizeof *l);
    l->cx = cx; l->cy = cy;
    return w32_handle_new(H_IMAGELIST, l);
}

BOOL ImageList_Destroy(HANDLE h) { IMAGELIST *l = il(h); if (!l) return 0; w32_handle_free(h); free(l); return 1; }
int ImageList_GetImageCount(HANDLE h) { IMAGELIST *l = il(h); return l ? l->count : 0; }
BOOL ImageList_GetIconSize(HANDLE h, int *cx, int *cy) { IMAGELIST *l = il(h); if (!l) return 0; *cx = l->cx; *cy = l->cy; return 1; }
int ImageList_Add(HANDLE h, HANDLE bmp, HANDLE mask) { IMAGELIST *l = il(h); return l ? l->count++ : -1; }
int ImageList_AddMasked(HANDLE h, HANDLE bmp, COLORREF mask) { return ImageList_Add(h, bmp, NULL); }

int ImageList_ReplaceIcon(HANDLE h, int i, HANDLE icon)
{
    IMAGELIST *l = il(h);
    if (!l || i >= l->count) return -1;
    return i < 0 ? l->count++ : i;
}

BOOL ImageList_Remove(HANDLE h, int i)
{
    IMAGELIST *l = il(h);
    if (!l || i >= l->count) return 0;
    if (i < 0) l->count = 0; else l->count--;
    return 1;
}

HANDLE ImageList_GetIcon(HANDLE h, int i, UINT flags)
{
    IMAGELIST *l = il(h);
    return l && i >= 0 && i < l->count ? w32_handle_new(H_CURSOR, NULL) : NULL;
}

HANDLE ImageList_LoadImageA(HINSTANCE inst, const char *name, int cx, int grow, COLORREF mask, UINT type, UINT flags)
{
    HANDLE h = ImageList_Create(cx, cx, 0, 1, grow);
    ImageList_Add(h, NULL, NULL);
    return h;
}

BOOL ImageList_Draw(HANDLE h, int i, HDC dc, int x, int y, UINT style) { IMAGELIST *l = il(h); return l && i >= 0 && i < l->count; }
COLORREF ImageList_SetBkColor(HANDLE h, COLORREF c) { return 0xFFFFFFFF; }
